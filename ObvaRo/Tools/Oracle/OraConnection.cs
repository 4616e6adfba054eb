/*
 * Wraps one Oracle managed-driver connection behind the ISQLConnection interface. Callers open it
 * from server, database, user and password, then run non-query statements or fill DataTables over
 * the same live connection. OraHelper turns the parts into a connection string, Connect replaces
 * any earlier connection with a new one, and Close drops it again. Failures do not reach the
 * caller: each operation catches the exception, stores its message in LastError, tags it with the
 * text that failed and hands it to ErrorSys, then returns false, -1 or null.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using System.Diagnostics;
using ObvaRo.Tools.SqlBase;

namespace ObvaRo.Tools.Oracle
{
    public class OraConnection : ISQLConnection, IDisposable
    {
        /// <summary>
        /// Replaced on every Connect and set to null by Close, so it is null before the first
        /// connect and after closing.
        /// </summary>
        protected OracleConnection _oConnection;
        /// <summary>
        /// Mirrors whether the last Connect left the connection open; Close and a failed Connect
        /// reset it to false.
        /// </summary>
        protected Boolean _lConnected;
        protected String _cLastError;
        protected String _cSchema;

        #region Constructors and Destructors

        /// <summary>
        /// Connection errors do not escape this constructor, so check Connected or LastError
        /// afterwards.
        /// </summary>
        public OraConnection(string cServer,string cDatabaseName,string cUser,string cPassword)
        {
            OpenConnection(cServer,cDatabaseName, cUser, cPassword);
            this.Initialize();
        }


        public OraConnection()
        {
            this.Initialize();
        }

        public Boolean Initialize()
        {
            return true;
        }


        #endregion

        #region Public methods


        public OracleConnection Connection
        {
            get { return _oConnection;
            }
        }

        public Boolean Connected
        {
            get
            {
                return _lConnected;
            }
        }

        public String LastError
        {
            get { return _cLastError; }
        }

        public String Schema
        {
            get { return _cSchema; }
            set { _cSchema = value; }
        }

        /// <summary>
        /// Calling it again has no further effect, because Close does nothing once _oConnection is
        /// null.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }

        public string BuildConnectionString(string cServer, string cDatabaseName, string cUser, string cPassword,string cRole)
        {
            var cConnString = OraHelper.BuildConnectionString(cServer, cDatabaseName, cUser, cPassword,cRole);
            return cConnString;
        }

        public Boolean Connect(string cConnString)
        {
            try
            {
                // Closes and drops any earlier connection first, so one instance never holds two.
                Close();
                _oConnection = new OracleConnection();
                _oConnection.ConnectionString = cConnString;
                _oConnection.Open();
                // Reads the actual state after Open rather than assuming success.
                _lConnected = this.IsConnectionOpen();
            }
            catch (Exception e)
            {
                _lConnected = false;
                _cLastError = e.Message;
                // The password is stripped before the connection string is attached to the
                // exception or passed on, so the reported text keeps only server and user details.
                string cSafeConnString = RemovePassword(cConnString);
                e.Data.Add("ConnectionString", cSafeConnString);
                System.Diagnostics.Debug.WriteLine(e.Message);
                ErrorSys.InvokeExceptionHandler(e, cSafeConnString);
            }
            return _lConnected;
        }

        /// <summary>
        /// Parses the string with the driver's builder and removes the Password key; if the string
        /// cannot be parsed it returns an empty string rather than the raw text.
        /// </summary>
        private static string RemovePassword(string cConnString)
        {
            try
            {
                OracleConnectionStringBuilder oBuilder = new OracleConnectionStringBuilder(cConnString);
                oBuilder.Remove("Password");
                return oBuilder.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }


        public Boolean IsConnectionOpen()
        {
            Boolean lOpen = false;
            if (_oConnection != null)
            {
                if (_oConnection.State == ConnectionState.Open)
                {
                    lOpen = true;
                }
            }
            return lOpen;
        }

        public int ExecuteStatement(string cStatement)
        {
            // Stays -1 when the statement throws, so callers can tell failure apart from a count
            // of affected rows.
            int i = -1;
            try
            {
                using OracleCommand command = new OracleCommand(cStatement, _oConnection);
                i = command.ExecuteNonQuery();
            }
            catch(Exception e)
            {
                e.Data.Add("Statement", cStatement);
                // Unlike the other handlers, LastError here also holds the statement text after a
                // line break.
                _cLastError = e.Message + "\r\n" + cStatement;
                System.Diagnostics.Debug.WriteLine(e.Message);
                ErrorSys.InvokeExceptionHandler(e, cStatement);
            }
            return i;
        }

        public void Close()
        {
            if (_oConnection != null)
            {
                if (_oConnection.State != ConnectionState.Closed)
                {
                    _oConnection.Close();
                }
                // Because the field is nulled after closing, Connection returns null until the
                // next Connect.
                _oConnection = null;
                _lConnected = false;
            }
        }

        /// <summary>
        /// Returns the first table filled by the query, or null if anything throws.
        /// </summary>
        public DataTable GetDataTable(String cSelect)
        {
            DataSet ds;
            DataTable dt = null;

            try
            {

                using OracleDataAdapter daCommand = new OracleDataAdapter(cSelect, this.Connection);
                ds = new DataSet();
                daCommand.Fill(ds);
                dt = ds.Tables[0];
                ds = null;

            }
            catch (Exception e)
            {
                _cLastError = e.Message;
                e.Data.Add("Select", cSelect);
                System.Diagnostics.Debug.WriteLine(e.Message);
                 ErrorSys.InvokeExceptionHandler(e, cSelect);
            }
            return dt;
        }

        public Boolean OpenConnection(string cServer,string cDatabaseName,string cUser,string cPassword)
        {
            String cConnString = BuildConnectionString(cServer, cDatabaseName, cUser, cPassword,"");
            Boolean lOk = Connect(cConnString);
            return lOk;
        }
        public Boolean OpenConnection(string cServer, string cDatabaseName, string cUser, string cPassword,string cRole)
        {
            String cConnString = BuildConnectionString(cServer, cDatabaseName, cUser, cPassword, cRole);
            Boolean lOk = Connect(cConnString);
            return lOk;
        }

        #endregion
    }
}
