/*
 * Wraps a single MySqlConnection and reports failures through LastError and the ErrorSys handler
 * instead of throwing, except in ExecuteStatement. A connection string is built through MyHelper
 * and handed to Connect, which drops any earlier connection, opens a new one and sets the utf8
 * character set. The table queries fill DataTables through GetDataTable, using Schema or, when
 * that is null, the connected database.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using ObvaRo.Tools.SqlBase;

namespace ObvaRo.Tools.MySQL
{
	public class MyConnection : ISQLConnection , IDisposable
	{
	#region fields
	protected MySqlConnection _oConnection ;
	/// <summary>
	/// Set only by Connect and Close, so it records the last known state, not a live check; use
	/// IsConnectionOpen for the actual state.
	/// </summary>
	protected bool            _lConnected ;
	protected string          _cLastError ;
	protected string          _cSchema ;
	protected string          _cConnString ;
	#endregion

	public MyConnection(string cServer , string cDatabaseName , string cUser , string cPassword)
		{
		OpenConnection(cServer , cDatabaseName , cUser , cPassword) ;
		// Runs after opening, so the schema always starts as null and table lookups use the
		// connection's database.
		Initialize() ;

		return ;
		}
	public MyConnection()
		{
		Initialize() ;

		return ;
		}

	public MySqlConnection Connection
		{
		get { return(_oConnection) ; }
		}
	public bool Connected
		{
		get { return(_lConnected) ; }
		}
	public string LastError
		{
		get { return(_cLastError) ; }
		}
	public string Schema
		{
		get { return(_cSchema) ; }
		set { _cSchema = value ; }
		}
	public string ConnString
		{
		get { return(_cConnString) ; }
		}
	public void Dispose()
		{
		Close() ;
		}
	public string BuildConnectionString(string cServer , string cDatabaseName , string cUser , string cPassword , string cRole)
		{
		_cConnString = MyHelper.BuildConnectionString(cServer , cDatabaseName , cUser , cPassword , cRole) ;

		return(_cConnString) ;
		}

	public bool Connect(string cConnString)
		{
		try
			{
			_cConnString = cConnString ;

			// Releases any earlier connection first; Close also resets _lConnected before the new
			// open is attempted.
			Close() ;
			_oConnection                  = new MySqlConnection() ;
			_oConnection.ConnectionString = cConnString ;

			_oConnection.Open() ;
			_lConnected = this.IsConnectionOpen() ;
			if (_lConnected)
				{
				// If this statement throws, the catch marks the object as not connected even
				// though the connection itself was opened.
				ExecuteStatement("SET NAMES utf8;") ;
				}
			}
		catch (Exception e)
			{
			_lConnected = false ;
			_cLastError = e.Message ;
			System.Diagnostics.Debug.WriteLine(e.Message) ;
			ErrorSys.InvokeExceptionHandler(e , this.ConnString) ;
			}

		// Any failure gives false here, with the message in LastError.
		return(this._lConnected) ;
		}

	public bool IsConnectionOpen()
		{
		bool lOpen = false ;
		if (this._oConnection != null)
			{
			if (this._oConnection.State == ConnectionState.Open)
				{
				lOpen = true ;
				}
			}

		return(lOpen) ;
		}

	public int ExecuteStatement(string cStatement)
		{
		// Has no try block, so errors propagate to the caller; the result is the affected row
		// count from ExecuteNonQuery.
		using var cmd = new MySqlCommand(cStatement , this._oConnection) ;
		int nRecords = cmd.ExecuteNonQuery() ;

		return(nRecords) ;

		}

	public void Close()
		{
		if (this._oConnection != null)
			{
			if (this._oConnection.State != ConnectionState.Closed)
				{
				this._oConnection.Close() ;
				}
			// Nulling the field makes repeated Close calls harmless and makes IsConnectionOpen
			// report false.
			this._oConnection = null ;
			this._lConnected  = false ;
			}

		return ;
		}


	public DataTable GetDataTable(string cSelect)
		{
		DataTable t = null ;
		try
			{


			using MySqlDataAdapter da = new MySqlDataAdapter(cSelect , this.Connection) ;
			var              ds = new DataSet() ;
			da.Fill(ds) ;
			// Only the first result set is kept; a statement returning no result set throws here
			// and is caught, so null comes back.
			t  = ds.Tables[0] ;
			ds = null ;

			}
		catch (Exception e)
			{
			_cLastError = e.Message ;
			System.Diagnostics.Debug.WriteLine(e.Message) ;
			ErrorSys.InvokeExceptionHandler(e , cSelect) ;
			}
		return(t) ;
		}

	public bool OpenConnection(string cServer , string cDatabaseName , string cUser , string cPassword)
		{
		this._cConnString = this.BuildConnectionString(cServer , cDatabaseName , cUser , cPassword , "") ;
		bool lOpen = this.Connect(this._cConnString) ;

		return(lOpen) ;

		}

	public bool OpenConnection(string cServer , string cDatabaseName , string cUser , string cPassword , string cRole)
		{
		this._cConnString = this.BuildConnectionString(cServer , cDatabaseName , cUser , cPassword , cRole) ;
		bool lOpen = this.Connect(this._cConnString) ;

		return(lOpen) ;

		}


	public bool Initialize()
		{
		this._cSchema     = null ;

		return(true) ;
		}


	public bool ExistsTable(string cTableName)
		{
		bool lExists    = false ;
		string         cSql ;
		DataRow        o ;
		// Table name is placeholder 0 and schema is placeholder 1; the schema falls back from
		// Schema to the connection's database to an empty string, and both values pass through
		// FixSQL, which doubles quotes and backslashes.
		cSql        = string.Format("select count( * ) as tablecount from information_schema.tables where table_schema = '{1}' and table_name = '{0}'" , MyHelper.FixSQL(cTableName ?? "") , MyHelper.FixSQL(_cSchema ?? this._oConnection?.Database ?? "")) ;
		Debug.WriteLine(cSql) ;
		DataTable t = this.GetDataTable(cSql) ;
		if ((t != null) && (t.Rows.Count > 0))
			{
			o         = t.Rows[0] ;
			int iCount = o.GetInt("tablecount") ;
			// A count of 1 for a matching information_schema row means the table exists; a null
			// table from a failed query yields false.
			if (iCount > 0)
				{
				lExists = true ;
				}
			}

		if (t != null)
			{
			t.Clear() ;
			}

		return(lExists) ;
		}

	public List<string> GetUserTables()
		{
		List<string> ret ;
		DataTable    dt ;
		// Uses the same schema fallback as ExistsTable, so a null Schema lists the connected
		// database's tables.
		string       cSql = string.Format("select distinct table_name as tablename from information_schema.tables where table_schema = '{0}' order by table_name" , MyHelper.FixSQL(this._cSchema ?? this._oConnection?.Database ?? "")) ;

		dt  = GetDataTable(cSql) ;
		ret = new List<string>() ;
		// A failed query returns an empty list rather than null.
		if (dt != null)
			{
			foreach (DataRow dr in dt.Rows)
				{
				ret.Add((string)dr["tablename"]) ;
				}
			dt.Clear() ;
			}

		return(ret) ;
		}

	} // end class

}
