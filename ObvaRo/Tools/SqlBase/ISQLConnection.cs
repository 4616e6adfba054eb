using System;
using System.Data;

namespace ObvaRo.Tools.SqlBase
{
    /// <summary>
    /// What every connection class (Advantage, MySQL, Oracle, PostgreSQL, SQLite, SQL Server) has
    /// in common, so that callers can work with any of them.
    /// </summary>
    public interface ISQLConnection
    {
        bool Connected { get; }

        string LastError { get; }

        string BuildConnectionString(string cServer, string cDatabaseName, string cUser, string cPassword, string cRole);

        bool Connect(string cConnString);

        bool IsConnectionOpen();

        int ExecuteStatement(string cStatement);

        void Close();

        DataTable GetDataTable(string cSelect);

        bool OpenConnection(string cServer, string cDatabaseName, string cUser, string cPassword);

        bool OpenConnection(string cServer, string cDatabaseName, string cUser, string cPassword, string cRole);
    }
}
