// Stand-in for the Advantage .NET data provider, which no registry serves: it hands the SQL on to
// SQLite. Only the members that ObvaRo.Tools.AdsSQL calls are here.
using System;
using System.Data.Common;

namespace Advantage.Data.Provider
{
    public class AdsConnectionStringBuilder : DbConnectionStringBuilder
    {
        public string DataSource
        {
            get { return Convert.ToString(this["Data Source"]); }
            set { this["Data Source"] = value; }
        }

        public string TableType
        {
            set { this["TableType"] = value; }
        }

        public string CharType
        {
            set { this["CharType"] = value; }
        }

        public bool TrimTrailingSpaces
        {
            set { this["TrimTrailingSpaces"] = value; }
        }
    }
}
