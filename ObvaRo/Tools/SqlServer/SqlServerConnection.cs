#pragma warning disable 1591

using System;
using System.Data.Common;
using System.Data;
using System.Diagnostics;
using ObvaRo.Tools.SqlBase;
using System.Data.SqlClient;

namespace ObvaRo.Tools.SqlServer
{
    /// <summary>
    /// This clas provides ADO.NET calls for SqlServer Connections
    /// </summary>
    public class SqlServerConnection: ISQLConnection, IDisposable
    {

        #region fields
        /// <summary>
        /// Connection Object

        /// </summary>
#if !SILVERLIGHT
		protected SqlConnection _oConnection;
#endif
		/// <summary>
		/// Value of the last opertion

		/// </summary>
		protected bool _lConnected;
        /// <summary>
        /// Last Error Message

        /// </summary>
        protected string _cLastError;
        /// <summary>
        /// Last Exception

        /// </summary>
        protected Exception _oException;
        #endregion

        /// <summary>
        /// New connection

        /// </summary>
        /// <param name="cServer">Server Name</param>
        /// <param name="cDatabaseName">Database name</param>
        /// <param name="cUser">Username</param>
        /// <param name="cPassword">Password</param>
        public SqlServerConnection(string cServer, string cDatabaseName, string cUser, string cPassword)
        {
            OpenConnection(cServer, cDatabaseName, cUser, cPassword);
        }
        /// <summary>
        /// new Empty Connection

        /// </summary>
        public SqlServerConnection()
        {

        }
        #region Properties
        /// <summary>
        /// Access internal connection Object

        /// </summary>
        public SqlConnection Connection
        {
            get { return _oConnection; }
        }
        /// <summary>
        /// Check if Database connection exists

        /// </summary>
        public bool Connected
        {
            get { return _lConnected; }
        }
        /// <summary>
        /// Last Message of internal error Handling

        /// </summary>
        public string LastError
        {
            get { return _cLastError; }
        }
        /// <summary>
        /// Last Exception of internal error Handling

        /// </summary>

        public System.Exception Exception
        {
            get { return _oException; }
        } 
        #endregion

        /// <summary>
        /// Cleanup internal resources

        /// </summary>
        public void  Dispose()
        {
            this.Close();
        }
        /// <summary>
        /// Create ADO.NET ConnectionString

        /// </summary>
        /// <param name="cServer">Server Name</param>
        /// <param name="cDatabaseName">Database</param>
        /// <param name="cUser">User</param>
        /// <param name="cPassword">Password</param>
        /// <param name="cRole">Vulcan Role (unused)</param>
        /// <returns>ADO.NET ConnectionString</returns>
        public string BuildConnectionString(string cServer, string cDatabaseName, string cUser, string cPassword, string cRole)
        {
            string cConnectionString;
            cConnectionString = SqlServerHelper.BuildConnectionString(cServer, cDatabaseName, cUser, cPassword, cRole);
            return cConnectionString;
        }
        /// <summary>
        /// Connect to Database based on ADO.NET Connectionstring

        /// </summary>
        public bool Connect(string ConnString)
        {
            try
            {
                this.Close();
                this._oConnection = new SqlConnection();
                this._oConnection.ConnectionString = ConnString;
                this._oConnection.Open();
                this._lConnected = this.IsConnectionOpen();
            }
            catch (Exception oEX)
            {
                // set connected to false
                this._lConnected = false;
                // save the last error
                this._cLastError = oEX.Message;
                this._oException = oEX;
                System.Diagnostics.Debug.WriteLine(oEX.Message);
                ErrorSys.InvokeExceptionHandler(oEX, ConnString);
            }
            return _lConnected;
        }



        /// <summary>
        /// Check if connection to Database is opened

        /// </summary>
        public bool IsConnectionOpen()
        {
            bool lOpen = false;
            if (this._oConnection != null)
            {
                if (this._oConnection.State == System.Data.ConnectionState.Open)
                {
                    lOpen = true;
                }
            }
            return lOpen;
        }
        /// <summary>
        /// Execute SQL Update, Delete, Insert Strings

        /// </summary>
        /// <param name="cStatement">SQL </param>
        /// <returns>Number of Rows affected</returns>
        public int ExecuteStatement(string cStatement)
        {
            int affectedRows = -1;
            try
            {
                using SqlCommand oCommand = new SqlCommand(cStatement,this._oConnection);
                affectedRows = oCommand.ExecuteNonQuery();
            }
            catch (Exception oEx)
            {
                this._cLastError = oEx.Message;
                System.Diagnostics.Debug.WriteLine(oEx.Message);
                this._oException = oEx;
                ErrorSys.InvokeExceptionHandler(oEx, cStatement);
                
            }
            return affectedRows;
        }
        /// <summary>
        /// Close connection to Database.

        /// </summary>
        public void Close()
        {
            if (this._oConnection != null)
            {
                if (this._oConnection.State != ConnectionState.Closed)
                {
                    this._oConnection.Close();
                }
                this._oConnection = null;
                this._lConnected = false;
            }
        }
        /// <summary>
        /// Create DataTable based on SQL Select Command

        /// </summary>
        /// <param name="cSelect">SQL Select</param>
        /// <returns>DataTable with Values from Select</returns>
        public System.Data.DataTable GetDataTable(string cSelect)
        {
            System.Data.DataSet oDataSet;
            System.Data.DataTable oResult = null;
            try
            {
                using SqlDataAdapter oAdapter = new SqlDataAdapter(cSelect, this.Connection);
                oDataSet = new DataSet();
                oAdapter.Fill(oDataSet);
                oResult = oDataSet.Tables[0];
                oDataSet = null;
            }
            catch (Exception oEx)
            {
                this._cLastError = oEx.Message;
                System.Diagnostics.Debug.WriteLine(oEx.Message);
                this._oException = oEx;
                ErrorSys.InvokeExceptionHandler(oEx, cSelect);
            }
            return oResult;
        }


        public bool OpenConnection(string cServer, string cDatabaseName, string cUser, string cPassword)
        {
            string cConnectionString;
            bool lReturn;
            cConnectionString = this.BuildConnectionString(cServer, cDatabaseName, cUser, cPassword, "");
            lReturn = this.Connect(cConnectionString);
            return lReturn;
        }

        public bool OpenConnection(string cServer, string cDatabaseName, string cUser, string cPassword, string cRole)
        {
            string cConnectionString;
            bool lReturn;
            cConnectionString = this.BuildConnectionString(cServer, cDatabaseName, cUser, cPassword, cRole);
            lReturn = this.Connect(cConnectionString);
            return lReturn;
        }








    }




}
#pragma warning restore 1591
