// Stand-in for the Advantage .NET data provider, which no registry serves: it hands the SQL on to
// SQLite. Only the members that ObvaRo.Tools.AdsSQL calls are here.
using System;
using System.Data;
using System.Data.SQLite;

namespace Advantage.Data.Provider
{
    public class AdsConnection
    {
        private SQLiteConnection _oConnection;

        public string ConnectionString { get; set; }

        public ConnectionState State
        {
            get { return _oConnection == null ? ConnectionState.Closed : _oConnection.State; }
        }

        internal SQLiteConnection SQLiteConnection
        {
            get { return _oConnection; }
        }

        /// <summary>
        /// Opens the SQLite database file that the data source names; the other keys (ServerType,
        /// TableType, CharType, TrimTrailingSpaces) are accepted and left alone.
        /// </summary>
        public void Open()
        {
            var oBuilder = new AdsConnectionStringBuilder();
            oBuilder.ConnectionString = ConnectionString;
            var oSQLiteBuilder = new SQLiteConnectionStringBuilder();
            oSQLiteBuilder.DataSource = oBuilder.DataSource;
            _oConnection = new SQLiteConnection(oSQLiteBuilder.ConnectionString);
            _oConnection.Open();
        }

        public void Close()
        {
            if (_oConnection != null)
            {
                _oConnection.Close();
                _oConnection = null;
            }
        }

        public AdsCommand CreateCommand()
        {
            return new AdsCommand("", this);
        }
    }
}
