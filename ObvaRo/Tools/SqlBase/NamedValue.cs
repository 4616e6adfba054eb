using System;

namespace ObvaRo.Tools.SqlBase
{
    /// <summary>
    /// A field name with its value, as the helpers' CreateInsertString and CreateUpdateString take
    /// them.
    /// </summary>
    public class NamedValue
    {
        public NamedValue(string cName, object oValue)
        {
            Name = cName;
            Value = oValue;
        }

        public string Name { get; }

        public object Value { get; }
    }
}
