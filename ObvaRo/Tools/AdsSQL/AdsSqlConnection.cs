using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using Advantage.Data.Provider;
using ObvaRo.Tools.SqlBase;

namespace  ObvaRo.Tools.AdsSQL
{
    public class AdsSqlConnection : ISQLConnection, IDisposable
    {
        protected AdsConnection _oConnection;

        protected bool _lConnected;
        protected string _cLastError;
        protected string _cTableType;
        protected string _cCharType;
        protected bool _lTrimTrailingSpaces;
        protected Exception _oException;
        protected string _cConnString;


        public AdsSqlConnection(string cServer, string cDatabaseName, string cUser, string cPassword)
        {
            Initialize();

            // A failed open does not throw out of the constructor; check Connected or LastError
            // afterwards.
            OpenConnection(cServer, cDatabaseName, cUser, cPassword);
        }
        public AdsSqlConnection(string cPath)
        {
            Initialize();
            // Only a path starting with drive C: is opened with a local server; any other path,
            // including other drive letters and UNC paths, goes remote. A path shorter than two
            // characters throws here.
            if (cPath.Substring(0, 2).ToUpper() == "C:")
            {
                // This string is only stored; no connection is opened until Connect() is called.
                _cConnString = string.Format("data source={0}; ServerType=local; TableType=CDX; TrimTrailingSpaces=true; CharType=OEM", cPath);
            }
            else
            {
                _cConnString = string.Format("data source={0}; ServerType=remote; TableType=CDX; TrimTrailingSpaces=true; CharType=OEM", cPath);
            }
        }

        /// <summary>
        /// Leaves the connection string unset, so use Connect(string) or an OpenConnection overload
        /// rather than Connect().
        /// </summary>
        public AdsSqlConnection()
        {
            Initialize();
        }

        /// <summary>
        /// Sets the defaults that BuildConnectionString reads, so it must run before any connection
        /// string is built from the properties.
        /// </summary>
        public bool Initialize()
        {
            _cTableType = "CDX";
            _cCharType = "OEM";
            _lTrimTrailingSpaces = true;
            return true;
        }

        #region Properties
        public AdsConnection Connection => _oConnection;

        public bool Connected => _lConnected;

        public string ConnString => _cConnString;

        public string LastError => _cLastError;

        public string TableType
        {
            get => _cTableType;
            set => _cTableType = value;

        }
        public string CharType
        {
            get => _cCharType;
            set => _cCharType = value;

        }

        public bool TrimTrailingSpaces
        {
            get => _lTrimTrailingSpaces;
            set => _lTrimTrailingSpaces = value;
        }

        public Exception Exception => _oException;
        #endregion

        #region ISqlConnection interface members
        public void Dispose()
        {
            // Closes only an open connection; a broken or never opened connection is left as it
            // is.
            if (IsConnectionOpen())
            {
                Close();
            }
        }

        /// <summary>
        /// Shortcut method to build a connection string
        /// </summary>
        /// <param name="cServer">Data source</param>
        /// <param name="cDatabaseName">Database Name (not used)</param>
        /// <param name="cUser">User ID (not used)</param>
        /// <param name="cPassword">Password (not used)</param>
        /// <param name="cRole">Role (not used)</param>
        /// <returns>(string) the connection string</returns>
        public string BuildConnectionString(string cServer, string cDatabaseName, string cUser, string cPassword,
            string cRole )
        {
            // Only the server and the TableType, CharType and TrimTrailingSpaces properties go
            // into the string; the other arguments are ignored.
            var cConn = AdsSqlHelper.BuildConnectionString(cServer, TableType, CharType, TrimTrailingSpaces);
            return cConn;
        }

        /// <summary>
        /// Public function to initiate a connection to an ADSSQL database Server 
        /// </summary>
        /// <returns>(boolean)true (.T.) if connection is successful, otherwise false (.F.)</returns>
        public bool Connect()
        {
            return Connect(_cConnString);
        }

        /// <summary>
        /// Public function to initiate a connection to an SQL database Server 
        /// </summary>
        /// <param name="cConnString"></param>
        /// <returns>(boolean)true (.T.) if connection is successful, otherwise false (.F.)</returns>
        public  bool Connect(string cConnString)
        {
            try
            {
                // An earlier connection is closed before the new AdsConnection replaces it.
                Close();
                _oConnection = new AdsConnection();
                _oConnection.ConnectionString = cConnString;

                _oConnection.Open();
                // Read from the actual connection state rather than set to true, so Connected
                // reflects what Open() left behind.
                _lConnected = IsConnectionOpen();

            }
            catch (Exception ex)
            {
                _lConnected = false;
                _cLastError = ex.Message;
                _oException = ex;
                Debug.WriteLine(ex.Message);
                // Failures are recorded and passed to the shared handler instead of thrown;
                // callers see only the false result.
                SqlBase.ErrorSys.InvokeExceptionHandler(ex, cConnString);
            }
            return _lConnected;
        }

        /// <summary>
        /// Public function to verify if a connection is open
        /// </summary>
        /// <returns>(boolean)true (.T.) if the connection is open, otherwise false (.F.)</returns>
        public bool IsConnectionOpen()
        {
            var lOpen = false;

            if (_oConnection != null)
            {
                if (_oConnection.State == ConnectionState.Open)
                {
                    lOpen = true;
                }
            }

            return lOpen;
        }


        /// <summary>
        /// Executes an SQL statement
        /// </summary>
        /// <param name="cStatement">(string) The SQL statement to be executed</param>
        /// <returns>(int) the number of rows affected</returns>
        public int ExecuteStatement(string cStatement)
        {
            // No error handling here, unlike GetDataTable: exceptions, including a null or closed
            // connection, reach the caller.
            using var oDbCommand = new AdsCommand(cStatement, _oConnection);
            int nRowsAffected;

            nRowsAffected = oDbCommand.ExecuteNonQuery();


            return nRowsAffected;
        }

        /// <summary>
        /// Closes the current ADS connection
        /// </summary>
        public void Close()
        {
            // Runs only when Connect succeeded, because _lConnected is false after a failed open.
            if (_oConnection != null && _lConnected)
            {
                // A broken connection is not closed, but the reference is still dropped below.
                if (_oConnection.State != ConnectionState.Closed && !(_oConnection.State == ConnectionState.Broken))
                {
                    try
                    {
                        _oConnection.Close();
                    }
                    catch (Exception ex)
                    {
                        _oException = ex;
                    }
                }

                // Dropping the reference makes IsConnectionOpen false and forces a new Connect
                // before further use.
                _oConnection = null;
                _lConnected = false;
            }
        }

        public DataTable GetDataTable(string cSelect)
        {
            DataTable oDataTable = null;

            try
            {
                // Throws inside the try when no connection exists, so the error goes to the
                // handler and null is returned.
                using AdsCommand oDbCommand = Connection.CreateCommand();


                oDbCommand.CommandText = cSelect;
                using AdsDataReader oReader = oDbCommand.ExecuteReader();
	            oDataTable = new DataTable();
		        oDataTable.Load(oReader);
            }
            catch (Exception ex)
            {
                _cLastError = ex.Message;
                Debug.WriteLine(ex.Message);
                _oException = ex;
                SqlBase.ErrorSys.InvokeExceptionHandler(ex, cSelect);
            }

            // Null means the query failed; an empty table means it ran and returned no rows.
            return oDataTable;
        }

        /// <summary>
        /// Opens a connection with specified parameters
        /// </summary>
        /// <param name="cServer">Data source</param>
        /// <param name="cDatabaseName">Database Name</param>
        /// <param name="cUser">User ID</param>
        /// <param name="cPassword">Password</param>
        /// <returns>true if connection was established, false on error</returns>
        public bool OpenConnection(string cServer, string cDatabaseName, string cUser,
            string cPassword)
        {
            // The role is passed as an empty string, and BuildConnectionString ignores it anyway.
            var cConnectionString = BuildConnectionString(cServer, cDatabaseName, cUser, cPassword, "");
            var lOk = Connect(cConnectionString);
            return lOk;
        }

        /// <summary>
        /// Opens a connection with specified parameters
        /// </summary>
        /// <param name="cServer">Data source</param>
        /// <param name="cDatabaseName">Database Name</param>
        /// <param name="cUser">User ID</param>
        /// <param name="cPassword">Password</param>
        /// <param name="cRole">Role Name</param>
        /// <returns>true if connection was established, false on error</returns>
        public bool OpenConnection(string cServer, string cDatabaseName, string cUser,
            string cPassword, string cRole)
        {
            var cConnectionString = BuildConnectionString(cServer, cDatabaseName, cUser, cPassword, cRole);
            var lOk = Connect(cConnectionString);
            return lOk;
        }

        public bool OpenConnection(string cConnString)
        {
            var lOk = Connect(cConnString);
            return lOk;
        }


        #endregion
    }
}
