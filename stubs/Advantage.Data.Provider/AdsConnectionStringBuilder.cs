// Stand-in for the Advantage .NET data provider, which no registry serves: it hands the SQL on to
// SQLite. Only the members that 002_AdsSQL calls are here.
using System;
using System.Data.Common;

namespace Advantage.Data.Provider
{
    public class AdsConnectionStringBuilder : DbConnectionStringBuilder
    {
        public string DataSource
        {
            get { return GetString("Data Source"); }
            set { this["Data Source"] = value; }
        }

        public string TableType
        {
            get { return GetString("TableType"); }
            set { this["TableType"] = value; }
        }

        public string CharType
        {
            get { return GetString("CharType"); }
            set { this["CharType"] = value; }
        }

        public bool TrimTrailingSpaces
        {
            get { return Convert.ToBoolean(GetString("TrimTrailingSpaces") ?? "false"); }
            set { this["TrimTrailingSpaces"] = value; }
        }

        private string GetString(string cKey)
        {
            object oValue;
            return TryGetValue(cKey, out oValue) ? Convert.ToString(oValue) : null;
        }
    }
}
