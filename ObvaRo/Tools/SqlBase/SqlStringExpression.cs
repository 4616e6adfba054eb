using System;

namespace ObvaRo.Tools.SqlBase
{
    /// <summary>
    /// A value that goes into a statement as SQL text, unquoted and unescaped.
    /// </summary>
    public class SqlStringExpression
    {
        public SqlStringExpression(string cExpression)
        {
            Expression = cExpression;
        }

        public string Expression { get; }
    }
}
