using System;
using MySql.Data.MySqlClient;
using System.Text;
using System.Globalization;
using ObvaRo.Tools.SqlBase;

namespace ObvaRo.Tools.MySQL
{
	public class MyHelper
	{
	public MyHelper()
		{
		}

	public static string BuildConnectionString(string cServer , string cDatabaseName , string cUser , string cPassword , string cRole)
		{
		string cString ;

		MySqlConnectionStringBuilder oBuilder = new MySqlConnectionStringBuilder() ;
		oBuilder.Server     = cServer ;
		oBuilder.Database   = cDatabaseName ;
		oBuilder.UserID     = cUser ;
		oBuilder.Password   = cPassword ;
		oBuilder.ConnectionTimeout = 10 ;
		// This lets statements use @variables without the connector treating them as parameters.
		oBuilder.AllowUserVariables = true ;
		cString             = oBuilder.ToString() ;

		return(cString) ;
		}



	// INSERT INTO [Database.]"table" [(col1[, col2, ...])] {IN database | VALUES (value1[, value2, ...])}
	public static string CreateInsertString(string cTable , ValuesList oFieldValues)
		{
		if (string.IsNullOrEmpty(cTable))
			{
			throw new ArgumentException("no table name was given") ;
			}

		if (oFieldValues.Count == 0)
			{
			throw new ArgumentException(string.Format("no field values for table {0}" , cTable)) ;
			}

		NamedValue    oValue ;
		StringBuilder oFields ;
		StringBuilder oValues ;
		string        cInsert = string.Format("insert into {0} ( " , cTable) ;

		oFields = new StringBuilder(cInsert , 512) ;
		oValues = new StringBuilder(512) ;

		int  nLastField = oFieldValues.Count - 1 ;

		for (int i = 0 ; i <= nLastField ; i++)
			{
			oValue = oFieldValues[i] ;

			string cValue = ConvertValueToStatement(oValue.Value) ;

			// Names and values are written in the same order, and the last pair closes both lists,
			// so a=1, b="x" gives "insert into t ( a, b )  values ( 1, 'x' ) ".
			if (i < nLastField)
				{
				oFields.AppendFormat("{0}, " , oValue.Name) ;
				oValues.AppendFormat("{0}, " , cValue) ;
				}
			else
				{
				oFields.AppendFormat("{0} ) " , oValue.Name) ;
				oValues.AppendFormat("{0} ) " , cValue) ;
				}
			}

		oFields.Append(" values ( ") ;
		oFields.Append(oValues) ;

		cInsert = oFields.ToString() ;

		return(cInsert) ;

		}

	// UPDATE tablename SET column1 = value1, column2 = value2 ...., columnN = valueN WHERE [condition];

	public static string CreateUpdateString(string cTable , ValuesList oFieldValues , string cWhere)
		{
		if (string.IsNullOrEmpty(cTable))
			{
			throw new ArgumentException("no table name was given") ;
			}

		if (oFieldValues.Count == 0)
			{
			throw new ArgumentException(string.Format("no field values for table {0}" , cTable)) ;
			}

		if (string.IsNullOrEmpty(cWhere))
			{
			throw new ArgumentException(string.Format("no where condition was given for update on table {0}" , cTable)) ;
			}

		NamedValue    oValue ;
		StringBuilder oFields ;
		string        cUpdate = string.Format("update {0} set " , cTable) ;

		oFields = new StringBuilder(cUpdate , 512) ;


		int    nLastField = oFieldValues.Count - 1 ;
		string cValue     = "" ;

		for (int i = 0 ; i <= nLastField ; i++)
			{
			oValue = oFieldValues[i] ;
			cValue = ConvertValueToStatement(oValue.Value) ;
			if (i < nLastField)
				{
				oFields.AppendFormat("{0} = {1}, " , oValue.Name , cValue) ;
				}
			else
				{
				oFields.AppendFormat("{0} = {1}" , oValue.Name , cValue) ;
				}
			}

		// The condition is appended verbatim after a space, so the caller must include the "where"
		// keyword.
		oFields.AppendFormat(" {0}" , cWhere) ;

		cUpdate = oFields.ToString() ;

		return(cUpdate) ;

		}



	/// <summary>
	/// Converts the specified value to the data representation used in a SQL statement.
	/// </summary>
	/// <param name="oValue">The value.</param>
	public static string ConvertValueToStatement(object oValue)
		{
		// Floats get four decimals by default.
		string cValue = ConvertValueToStatement(oValue , 4) ;

		return(cValue) ;
		}


	/// <summary>
	/// Converts the specified value to the data representation used in a SQL statement.
	/// </summary>
	/// <param name="oValue">The value.</param>
	/// <param name="nDecimals">The number of decimals.</param>
	public static string ConvertValueToStatement(object oValue , int nDecimals)
		{
		string cValue = "" ;

		// Both a null reference and DBNull become an unquoted SQL null.
		if ((oValue == null) || (oValue == DBNull.Value))
			{
			cValue = "null" ;
			}
		else if (Utility.IsString(oValue))
			{
			// hack for setting an expression
			if (((string)oValue).StartsWith("expression:"))
				{
				// The text after the 11-character "expression:" prefix goes in raw, unquoted and
				// space-padded, so "expression:now()" becomes " now() ".
				cValue = " " + ((string)oValue).Substring(11) + " " ;
				}
			else
				{
				cValue = string.Format("'{0}'" , FixSQL(oValue)) ;
				}
			}
		else
			{
			if (Utility.IsFloat(oValue))
				{
				StringBuilder oSB = new StringBuilder("{0:F") ;
				oSB.AppendFormat("{0:D}" , nDecimals) ;
				oSB.Append("}") ;
				// The format string is "{0:F4}" by default, and invariant culture always gives a
				// '.' decimal point, so 2.5 becomes "2.5000".
				cValue = string.Format(CultureInfo.InvariantCulture , oSB.ToString() , oValue) ;
				}
			else
				{
				if (Utility.IsInteger(oValue))
					{
					cValue = string.Format("{0:D}" , oValue) ;
					}
				else
					{
					if (Utility.IsDateTime(oValue))
						{
						DateTime oDate = (DateTime)oValue ;
						// Only the date is written, so any time of day is dropped.
						cValue = string.Format("'{0}'" , oDate.ToString("yyyy-MM-dd")) ;
						}
					else
						{
						if (Utility.IsLogic(oValue))
							{
							if ((bool)oValue)
								{
								cValue = "1" ;
								}
							else
								{
								cValue = "0" ;
								}
							}
						else
							{
							// Any other type falls back to ToString() and is not quoted.
							cValue = oValue.ToString() ;
							}
						}
					}
				}
			}

		return(cValue) ;
		}


	/// <summary>
	/// Converts the DateTime value to the data representation used in a SQL statement.
	/// This method converts it always to yyyy-MM-dd.
	/// </summary>
	/// <param name="oDateTime">The o date time.</param>
	public static string DateToString(DateTime oDateTime)
		{
		string cDate = oDateTime.ToString("yyyy-MM-dd") ;

		return(cDate) ;
		}



	/// <summary>
	/// Escapes single quotes in a string parameter by doubling them.
	/// </summary>
	/// <param name="cParameter">The parameter.</param>
	public static string EscapeStringParameter(string cParameter)
		{
		string cEscaped ;
		// Backslashes are left as they are here, unlike in FixSQL.
		if (cParameter.Contains("'"))
			{
			cEscaped = cParameter.Replace("'" , "''") ;
			}
		else
			{
			cEscaped = cParameter ;
			}

		return(cEscaped) ;
		}


	/// <summary>
	/// Fixes the SQL.
	/// </summary>
	/// <param name="oValue">The o value.</param>
	public static string FixSQL(object oValue)
		{
		string        cFixed ;
		StringBuilder sb     = new StringBuilder(oValue.ToString()) ;
		// Backslashes are doubled because MySQL reads them as escapes inside quoted literals.
		// Quotes are doubled as well, so "a\b'c" becomes "a\\b''c".
		sb.Replace("\\" , "\\\\") ;
		sb.Replace("'" , "''") ;
		cFixed = sb.ToString() ;
		return(cFixed) ;
		}
	}

}
