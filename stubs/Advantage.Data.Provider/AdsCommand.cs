// Stand-in for the Advantage .NET data provider, which no registry serves: it hands the SQL on to
// SQLite. Only the members that ObvaRo.Tools.AdsSQL calls are here.
using System;
using System.Data.SQLite;

namespace Advantage.Data.Provider
{
    public class AdsCommand : IDisposable
    {
        private readonly AdsConnection _oConnection;
        private SQLiteCommand _oCommand;

        public AdsCommand(string cCommandText, AdsConnection oConnection)
        {
            CommandText = cCommandText;
            _oConnection = oConnection;
        }

        public string CommandText { get; set; }

        public int ExecuteNonQuery()
        {
            return CreateSQLiteCommand().ExecuteNonQuery();
        }

        public AdsDataReader ExecuteReader()
        {
            return new AdsDataReader(CreateSQLiteCommand().ExecuteReader());
        }

        public void Dispose()
        {
            if (_oCommand != null)
            {
                _oCommand.Dispose();
                _oCommand = null;
            }
        }

        private SQLiteCommand CreateSQLiteCommand()
        {
            Dispose();
            _oCommand = new SQLiteCommand(CommandText, _oConnection.SQLiteConnection);
            return _oCommand;
        }
    }
}
