using System;
using System.Text;
using System.Data.SQLite;
using ObvaRo.Tools.SqlBase;
using System.Globalization;

namespace ObvaRo.Tools.SQLite
{
    /// <summary>
    /// Builds SQL text by inlining values, not parameters; table names, field names and where
    /// clauses go in unescaped.
    /// </summary>
    public class SQLiteHelper
    {
        public SQLiteHelper()
        {
        }

        /// <summary>
        /// creates a insert command string from fieldvariables
        /// </summary>
        /// <param name="cTable">table name</param>
        /// <param name="oFieldValues">fieldvariables</param>
        public static string CreateInsertString(string cTable, ValuesList oFieldValues)
        {
            if (string.IsNullOrEmpty(cTable))
            {
                throw new ArgumentException("no table name was given");
            }

            // oFieldValues must not be null; the count check would throw on null before the
            // argument checks help.
            if (oFieldValues.Count == 0)
            {
                throw new ArgumentException(string.Format("no field values for table {0}", cTable));
            }

            NamedValue variable;
            StringBuilder oBuilderFieldNames;
            StringBuilder oBuilderValues;

			string cSql = string.Format("insert into {0} ( ", cTable);
            oBuilderFieldNames = new StringBuilder(cSql, 512);
            oBuilderValues = new StringBuilder(512);
            // The last field closes both lists with ")" instead of a comma; for fields a, b:
            // "insert into t ( a, b )  values ( 'x', 2 ) ".
            int nLastField = oFieldValues.Count -1;
            for (int nI = 0; nI <= nLastField; nI++)
            {
                variable = oFieldValues[nI];
                string cValue = ConvertValueToStatement(variable.Value);
                if (nI < nLastField)
                {
                    oBuilderFieldNames.AppendFormat("{0}, ", variable.Name);
                    oBuilderValues.AppendFormat("{0}, ", cValue);
                }
                else
                {
                    oBuilderFieldNames.AppendFormat("{0} ) ", variable.Name);
                    oBuilderValues.AppendFormat("{0} ) ", cValue);
                }
            }
            // The field name builder already holds "insert into t ( ... )", so the values list is
            // appended after it.
            oBuilderFieldNames.Append(" values ( ");
            oBuilderFieldNames.Append(oBuilderValues);

			cSql = oBuilderFieldNames.ToString();
			return cSql;
		}

        /// <summary>
        /// create a UPDATE statement 
        /// </summary>
        /// <param name="cTable">tablename</param>
        /// <param name="oFieldValues">fieldvalues</param>
        /// <param name="cWhere">condition as where expression</param>
        /// <returns>updatestatement as string</returns>
        public static string CreateUpdateString(string cTable, ValuesList oFieldValues, string cWhere)
        {
            if (string.IsNullOrEmpty(cTable))
            {
                throw new ArgumentException("no table name was given");
            }

            if (oFieldValues.Count == 0)
            {
                throw new ArgumentException(string.Format("no field values for table {0}", cTable));
            }

            // An empty where is refused so that an update can never touch every row by accident.
            if (string.IsNullOrEmpty(cWhere))
            {
                throw new ArgumentException(string.Format("no where condition was given for update on table {0}", cTable));
            }

            NamedValue variable;
            StringBuilder oBuilderUpdate;

            string cSql = string.Format("update {0} set ", cTable);
            oBuilderUpdate = new StringBuilder(cSql, 512);
            int nLastField = oFieldValues.Count - 1;
            string cValue = "";
            for (int nI = 0; nI <= nLastField; nI++)
            {
                variable = oFieldValues[nI];
                cValue = ConvertValueToStatement(variable.Value);
                if (nI < nLastField)
                {
                    oBuilderUpdate.AppendFormat("{0} = {1}, ", variable.Name, cValue);
                }
                else
                {  // last item
                    oBuilderUpdate.AppendFormat("{0} = {1} ", variable.Name, cValue);
                }
            }
            // cWhere is appended verbatim, so it must include the "where" keyword itself, e.g.
            // "where id = 5".
            oBuilderUpdate.AppendFormat(" {0}", cWhere);

            cSql = oBuilderUpdate.ToString();
            return cSql;
        }


        /// <summary>
        /// Standard conversion of value to SQL Statement value
        /// numbers have 4 decimal digits
        /// </summary>
        /// <param name="oValue">variable</param>
        public static string ConvertValueToStatement(object oValue)
        {
            string cValue = ConvertValueToStatement(oValue, 4);
            return cValue;
        }

        /// <summary>
        /// convert values in string that is useable inside a SQL statement
        /// </summary>
        /// <param name="oValue">values to convert</param>
        /// <param name="nDecimals">number of decimals to use for float values</param>
        /// <returns>string useable in a statement</returns>
        public static string ConvertValueToStatement(object oValue, int nDecimals)
        {
            string cValue = "";

            // Both null and DBNull become the SQL keyword null, unquoted.
            if(oValue == null || oValue == DBNull.Value)
            {
                cValue = "null";
            }
            else if (Utility.IsString(oValue))
            {
                cValue = string.Format("'{0}'", ObvaRo.Tools.SQLite.SQLiteHelper.FixSQL(oValue));
            }
            else 
            {
                if (Utility.IsFloat(oValue))
                {
                    // Builds the format "{0:F4}" for nDecimals 4; invariant culture keeps "." as
                    // the separator, so 1.5 becomes "1.5000" rather than "1,5000".
                    StringBuilder oFormat = new StringBuilder("{0:F");
                    oFormat.AppendFormat("{0:D}", nDecimals);
                    oFormat.Append("}");
                    cValue = string.Format(CultureInfo.InvariantCulture, oFormat.ToString(), oValue);
                }
                else if (Utility.IsInteger(oValue))
                {
                    // "D" is valid only for integral types, so this branch must stay behind the
                    // IsInteger check.
                    cValue = string.Format("{0:D}", oValue);
                }
                else if (Utility.IsDateTime(oValue))
                {
                    DateTime dValue = (DateTime)oValue;
                    // Only the date part is written; the time of day is lost, so 14:30 on a day
                    // stores just that day.
                    cValue = string.Format("'{0}'", dValue.ToString("yyyy-MM-dd"));
                }
                else if (Utility.IsLogic(oValue))
                {
					// Booleans are stored as 1 and 0.
					if ((bool)oValue)
						cValue = "1";
					else
						cValue = "0";
                }
                else
                {
					// The fallback is not quoted or escaped, so types not matched above must
					// already render as valid SQL.
					cValue = oValue.ToString();
                }
            }
            return cValue;
        }

        /// <summary>
        /// convert DateTime object to SQLite Date string
        /// </summary>
        /// <param name="oDateTime">datetimeobject</param>
        /// <returns>SQLite date as "yyyy-MM-dd"</returns>
        public static string DateToString(DateTime oDateTime)
        {
            string cString = oDateTime.ToString("yyyy-MM-dd");
            return cString;
        }

		/// <summary>
		/// escape letter to make it possible to send it as parameter
		/// </summary>
		/// <param name="cParameter">parameter to escape</param>
		/// <returns>escaped string</returns>
		public static string EscapeStringParameter(string cParameter)
		{
			string cReturn;
			// Doubling single quotes is the SQL rule for a quote inside a string literal: O'Brien
			// becomes O''Brien. Null input throws.
			if (cParameter.Contains("'"))
			{
				cReturn = cParameter.Replace("'", "''");
			}
			else
			{
				cReturn = cParameter;
			}
			return cReturn;
		}

        /// <summary>
        /// escapes single quotes in a value
        /// </summary>
        /// <param name="oValue">values to fix</param>
        /// <returns>fixed string value</returns>
        public static string FixSQL(object oValue)
        {
            string cFixed = "";
            // oValue.ToString() is used, so a null oValue throws here.
            StringBuilder oStrBuilder = new StringBuilder(oValue.ToString());
            oStrBuilder.Replace("'","''");
            cFixed = oStrBuilder.ToString();
            return cFixed;
        }

        /// <summary>
        /// builds connection string
        /// </summary>
        /// <param name="cServer">servername for SQLite</param>
        /// <param name="cDatabaseName">database name to connect</param>
        /// <param name="cUser">username for SQLite</param>
        /// <param name="cPassword">password for SQLite</param>
        public static string BuildConnectionString(string cServer, string cDatabaseName, string cUser, string cPassword, string cRole)
        {
            string cConnString;
            SQLiteConnectionStringBuilder oBuilder = new SQLiteConnectionStringBuilder();
            oBuilder.DataSource = cDatabaseName;
            cConnString = oBuilder.ToString();

            return cConnString;
        }

    }
}
