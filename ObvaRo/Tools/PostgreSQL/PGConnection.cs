/*
 * Wraps one Npgsql connection and runs SQL text against it, catching every exception in Connect,
 * ExecuteStatement and GetDataTable rather than rethrowing. Each of these methods first clears the
 * stored error state, then on failure records the message and exception and passes them to
 * ErrorSys. Callers detect failure from the return value (false, -1 or null) and read LastError or
 * Exception for details. Connection strings come from PGHelper. The metadata queries filter
 * information_schema by the Schema property, which Initialize sets to "public".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using Npgsql;

using ObvaRo.Tools.SqlBase;

namespace ObvaRo.Tools.PostgreSQL
{
    public class PGConnection : ISQLConnection, IDisposable
    {
        #region fields
        /// <summary>
        /// Null until Connect succeeds in creating it, and set back to null by Close.
        /// </summary>
        protected NpgsqlConnection _oConnection;

        /// <summary>
        /// Holds the exception from the most recent failed call; cleared by _ResetException at the
        /// start of each connect, statement or query.
        /// </summary>
        protected Exception _oException;
        protected bool _lConnected;
        protected string _cLastError;

        /// <summary>
        /// Schema name that ExistsTable and GetUserTables filter on.
        /// </summary>
        protected String _cSchema;
        #endregion

        #region constructors
        /// <summary>
        /// create connection object and connect to the postgres database
        /// </summary>
        public PGConnection(string cServer, string cDatabaseName, string cUser, string cPassword)
        {
            // Connect runs before Initialize, which is fine because connecting does not read the
            // schema; a failed connect leaves the object usable with LastError set.
            OpenConnection(cServer, cDatabaseName, cUser, cPassword);
            Initialize();
        }

        /// <summary>
        /// Leaves the object unconnected; a caller must call Connect or OpenConnection before
        /// running statements.
        /// </summary>
        public PGConnection()
        {
            Initialize();
        }
        #endregion

        public bool Initialize()
        {
            _cSchema = "public";
            return true;
        }

        #region Properties
        public NpgsqlConnection Connection
        {
            get { return _oConnection; }
        }

        public bool Connected
        {
            get { return _lConnected; }
        }

        public string LastError
        {
            get { return _cLastError; }
        }

        public String Schema
        {
            get { return _cSchema; }
            set { _cSchema = value; }
        }
        public Exception Exception
        {
            get { return _oException; }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Close();
        }
        #endregion

        #region method

        public string BuildConnectionString(string cServer, string cDatabaseName, string cUser, string cPassword, string cRole)
        {
            string cConnString = PGHelper.BuildConnectionString(cServer, cDatabaseName, cUser, cPassword, cRole);
            return cConnString;
        }


        public bool Connect(string cConnString)
        {

            // Clears the previous error first, so LastError and Exception always describe this
            // attempt only.
            _ResetException();

            try
            {
                // Any existing connection is closed and dropped before a new one is created, so
                // reconnecting never leaks the old one.
                Close();
                _oConnection = new NpgsqlConnection();
                _oConnection.ConnectionString = cConnString;

                _oConnection.Open();

                _lConnected = IsConnectionOpen();
            }
            catch (Exception ex)
            {
                _lConnected = false;
                _cLastError = ex.Message;

                _oException = ex;
                // The exception and the error handler receive the connection string with its
                // password replaced, never the raw string.
                string cSafeConnString = _MaskPassword(cConnString);
                ex.Data.Add("ConnectionString", cSafeConnString);
                Debug.WriteLine(ex.Message);
                ErrorSys.InvokeExceptionHandler(ex, cSafeConnString);
            }

            return _lConnected;
        }

        public bool IsConnectionOpen()
        {
            bool lOk = false;

            if (_oConnection != null)
            {
                if (_oConnection.State == System.Data.ConnectionState.Open)
                {
                    lOk = true;
                }
            }

            return lOk;
        }

        public int ExecuteStatement(string cStatement)
        {

            // Stays -1 on failure, but ADO.NET's ExecuteNonQuery can also return -1 for statements
            // that affect no rows, so check Exception to tell the two apart.
            int nRecords = -1;
            _ResetException();

            try
            {
                using var oCmd = new NpgsqlCommand(cStatement, _oConnection);
                nRecords = oCmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // The failing statement is attached to the exception data and appended to
                // LastError after a line break.
                ex.Data.Add("Statement", cStatement);
                _oException = ex;
                _cLastError = ex.Message + "\r\n" + cStatement;
                Debug.WriteLine(ex.Message);
                ErrorSys.InvokeExceptionHandler(ex, cStatement);
            }

            return nRecords;
        }

        /// <summary>
        /// Calling this repeatedly is harmless: after the first call the connection is null and
        /// nothing more happens.
        /// </summary>
        public void Close()
        {
            if (_oConnection != null)
            {
                if (_oConnection.State != ConnectionState.Closed)
                {
                    _oConnection.Close();
                }
                _oConnection = null;
                _lConnected = false;
            }
        }

        public DataTable GetDataTable(string cSelect)
        {
            DataTable oTable = null;

            _ResetException();

            try
            {
                using NpgsqlDataAdapter oAdapter = new NpgsqlDataAdapter(cSelect, Connection);
                DataSet oDataSet = new DataSet();

                oAdapter.Fill(oDataSet);
                // Only the first result set is returned; if the select produces several, the
                // others are discarded.
                oTable = oDataSet.Tables[0];

                oDataSet = null;
            }
            catch (Exception ex)
            {
                _cLastError = ex.Message;

                ex.Data.Add("Select", cSelect);
                _oException = ex;
                Debug.WriteLine(ex.Message);

                ErrorSys.InvokeExceptionHandler(ex, cSelect);
            }

            // Null when the query failed, so callers must check for null before reading rows.
            return oTable;
        }

        /// <summary>
        /// create and a connection 
        /// </summary>
        public bool OpenConnection(string cServer, string cDatabaseName, string cUser, string cPassword)
        {

            // An empty role makes PGHelper omit the role option, so this overload connects with
            // the login user's default role.
            String cConnString = BuildConnectionString(cServer, cDatabaseName, cUser, cPassword, "");
            bool lOk = Connect(cConnString);
            return lOk;

        }

        /// <summary>
        /// create and a connection 
        /// </summary>
        public bool OpenConnection(string cServer, string cDatabaseName, string cUser, string cPassword, string cRole)
        {

            String cConnString = BuildConnectionString(cServer, cDatabaseName, cUser, cPassword, cRole);
            bool lOk = Connect(cConnString);
            return lOk;

        }

        #region Metadat 

        public bool ExistsTable(string cTableName)
        {
            bool lExists = false;
            DataTable dt;
            string cSQL;
            DataRow dr;



            // Placeholder {1} takes the schema and {0} the table name; both are quote-doubled and
            // a null becomes an empty string, so the name is matched exactly and is case
            // sensitive.
            cSQL = string.Format("select count( * ) as tablecount from information_schema.tables where table_schema = '{1}' and table_name = '{0}'",
                PGHelper.EscapeStringParameter(cTableName ?? ""), PGHelper.EscapeStringParameter(_cSchema ?? ""));
            Debug.WriteLine(cSQL);
            dt = GetDataTable(cSQL);
            // A failed query yields null here, so an error reads as "table does not exist"; check
            // LastError to tell them apart.
            if (dt != null && dt.Rows.Count > 0)
            {
                dr = dt.Rows[0];

                int cnt = dr.GetInt("tablecount");
                if (cnt > 0)
                {
                    lExists = true;
                }
            }

            if (dt != null) dt.Clear();

            return lExists;
        }


        public List<string> GetUserTables()
        {
            List<string> lstTables;
            DataTable dt;
            string cSQL;

            // information_schema.tables also lists views, so their names appear in the result as
            // well.
            cSQL = string.Format("select distinct table_name as tablename from information_schema.tables where table_schema = '{0}' order by table_name",
                PGHelper.EscapeStringParameter(_cSchema ?? ""));
            dt = GetDataTable(cSQL);
            // The list is always returned non-null: empty when the query fails or the schema has
            // no tables.
            lstTables = new List<string>();

            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    lstTables.Add((String)dr["tablename"]);
                }
            }

            if (dt != null) dt.Clear();

            return lstTables;
        }
        #endregion

        /// <summary>
        /// reset internal field for errorhandling
        /// </summary>
        protected void _ResetException()
        {
            _oException = null;
            _cLastError = "";
        }

        /// <summary>
        /// connection string without the password, for error reporting
        /// </summary>
        protected static string _MaskPassword(string cConnString)
        {
            // Parsing happens through Npgsql's builder, so the keyword spelling or case used in
            // the input does not matter; an unparsable string yields an empty string rather than
            // an exception.
            try
            {
                NpgsqlConnectionStringBuilder oBuilder = new NpgsqlConnectionStringBuilder(cConnString);
                if (!string.IsNullOrEmpty(oBuilder.Password))
                {
                    oBuilder.Password = "*****";
                }
                return oBuilder.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        #endregion
    }
}
