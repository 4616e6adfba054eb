/*
 * Wraps a System.Data.SQLite connection so callers can open a database file, run statements and
 * read query results into DataTables. OpenConnection builds a connection string through
 * SQLiteHelper and passes it to Connect, which keeps the live connection in _oConnection and the
 * outcome in _lConnected. Connect and GetDataTable catch failures, store the message in
 * _cLastError and hand the exception to ErrorSys, while ExecuteStatement lets exceptions
 * propagate. ExistsTable and GetUserTables query sqlite_master through GetDataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using ObvaRo.Tools.SqlBase;

namespace ObvaRo.Tools.SQLite
{
	public class SQLiteConn : ObvaRo.Tools.SqlBase.ISQLConnection, IDisposable
	{
		/// <summary>
		/// Null until Connect runs and null again after Close; every command and adapter uses it as
		/// it stands.
		/// </summary>
		protected SQLiteConnection _oConnection;

		protected bool _lConnected;
		protected string _cLastError;

        /// <summary>
        /// Connect catches open failures, so check Connected or LastError after this constructor
        /// instead of expecting an exception.
        /// </summary>
        public SQLiteConn(string cServer, string cDatabaseName, string cUser, string cPassword)
		{
			OpenConnection(cServer, cDatabaseName, cUser, cPassword);
		}

        public SQLiteConn()
		{
		}

		public SQLiteConnection Connection { get { return _oConnection; } }
		public bool Connected { get { return _lConnected; } }
		public string LastError { get { return _cLastError; } }

		public void Dispose()
		{
			this.Close();
		}

		/// <summary>
		/// Only cDatabaseName reaches the result, because SQLiteHelper sets it as the DataSource
		/// and does not use the other arguments.
		/// </summary>
		public string BuildConnectionString(string cServer, string cDatabaseName, string cUser, string cPassword, string cRole)
		{
            string cConnString = SQLiteHelper.BuildConnectionString(cServer, cDatabaseName, cUser, cPassword, cRole);
			return cConnString;

		}
		/// <summary>
		/// Each call closes the previous connection before it opens the new one.
		/// </summary>
		public bool Connect(string ConnString)
		{
			try
			{
                // Closing first means a failed reconnect never leaves the previous connection
                // open.
                Close();
                _oConnection = new SQLiteConnection();
                _oConnection.ConnectionString = ConnString;
                _oConnection.Open();
				// Connection to database established
				_lConnected = this.IsConnectionOpen();
			}
			catch (Exception e)
			{
				_lConnected = false;
				// Connection to database not possible
				_cLastError = e.Message;
				System.Diagnostics.Debug.WriteLine(e.Message);
				ErrorSys.InvokeExceptionHandler(e, ConnString);
			}
			return _lConnected;
		}
		public bool IsConnectionOpen()
		{
			bool lRetCode = false;

			if (_oConnection != null)
			{
				if (_oConnection.State == System.Data.ConnectionState.Open)
				{
					lRetCode = true;
				}
			}
			return lRetCode;
		}
		/// <summary>
		/// Unlike GetDataTable, this method has no catch, so SQL errors reach the caller and
		/// LastError is not updated; the result is the affected-row count from ExecuteNonQuery.
		/// </summary>
		public int ExecuteStatement(string cStatement)
		{
			using SQLiteCommand oCmd = new SQLiteCommand(cStatement, _oConnection);
			int nResult = oCmd.ExecuteNonQuery();
			return nResult;
		}
		public void Close()
		{
			if (_oConnection != null)
			{
				if (_oConnection.State != System.Data.ConnectionState.Closed)
				{
					_oConnection.Close();
				}
				// Dropping the reference makes IsConnectionOpen return false and lets Connect
				// start fresh; a never-connected instance skips this block, so Close can be called
				// repeatedly.
				_oConnection = null;
				_lConnected = false;
			}
		}
		/// <summary>
		/// Returns null on any failure, so callers must check the result before using it.
		/// </summary>
		public DataTable GetDataTable(string cSelect)
		{
			DataSet oDataSet;
			DataTable oDataTable = null;

			try
			{
				using SQLiteDataAdapter oAdapter = new SQLiteDataAdapter(cSelect, this.Connection);
				oDataSet = new DataSet();
				oAdapter.Fill(oDataSet);

				// first table
				oDataTable = oDataSet.Tables[0];
				oDataSet = null;
			}
			catch(Exception e)
			{
				this._cLastError = e.Message;
				System.Diagnostics.Debug.WriteLine(e.Message);
				ErrorSys.InvokeExceptionHandler(e, cSelect);
			}
			return oDataTable;
		}
		public bool OpenConnection(string cServer, string cDatabaseName, string cUser, string cPassword)
		{
			string cConnString = BuildConnectionString(cServer, cDatabaseName, cUser, cPassword, "");
			bool lResult = this.Connect(cConnString);
			return lResult;
		}
		public bool OpenConnection(string cServer, string cDatabaseName, string cUser, string cPassword, string cRole)
		{
			string cConnString = BuildConnectionString(cServer, cDatabaseName, cUser, cPassword, cRole);
			bool lResult = this.Connect(cConnString);
			return lResult;
		}
		public bool ExistsTable(string cTableName)
		{
			DataTable oTable;
			string cSql;
			DataRow oRow;
			bool lExists = false;

			// Quotes in the name are doubled, so a'b becomes a''b, and count(distinct) yields 0 or
			// 1.
			cSql = string.Format("select count( distinct tbl_name ) as tablecount from sqlite_master where type = 'table' and tbl_name = '{0}'", SQLiteHelper.EscapeStringParameter(cTableName ?? ""));
			oTable = this.GetDataTable(cSql);

			// get value of the first row, if rows where exists
			if (oTable != null && oTable.Rows.Count > 0)
			{
				oRow = oTable.Rows[0];
                int nValue = oRow.GetInt("tablecount");

                if(nValue > 0)
                {
                    lExists = true;
                }
			}
            if (oTable != null)
            {
                // Empties the rows once the count has been read, because this table was built only
                // for this check.
                oTable.Clear();
            }
			return lExists;
		}

        public List<string> GetUserTables()
        {
            List<string> aTables;
			string cSql;
            DataTable oTable;
            

            cSql = "select distinct tbl_name as tablename from sqlite_master where type = 'table' order by tbl_name";
            oTable = this.GetDataTable(cSql);

            aTables = new List<string>();
            if (oTable != null)
            {
                foreach (DataRow oRow in oTable.Rows)
                {
                    // Names arrive already sorted by the order by clause; if the query fails, the
                    // list stays empty.
                    aTables.Add((string)oRow["tablename"]);
                }
            }
            if (oTable != null)
            {
                oTable.Clear();
            }
            return aTables;
        }

	}
}
