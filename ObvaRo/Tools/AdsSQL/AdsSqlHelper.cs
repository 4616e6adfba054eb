using System;
using Advantage.Data.Provider;
using System.Text;
using System.Globalization;
using ObvaRo.Tools.SqlBase;

namespace ObvaRo.Tools.AdsSQL
{
    public class AdsSqlHelper
    {
        public AdsSqlHelper()
        {
        }


        /// <summary>
        /// Create a insert statement
        /// </summary>
        /// <param name="cTable"></param>
        /// <param name="oFieldValues"></param>
        /// <returns>(string)The insert statement</returns>
        static public string CreateInsertString(string cTable, ValuesList oFieldValues)
        {
            // Holds the column list first and, once the loop ends, the whole statement.
            StringBuilder oInsertBldr;
            StringBuilder oInsertValueBldr;
            NamedValue oNamedValue;
            string cStatement;
            String cValue;

            if (string.IsNullOrEmpty(cTable))
            {
                throw new ArgumentException(
                    "no table name was given");
            }
            // A null list throws NullReferenceException here, not ArgumentException.
            if (oFieldValues.Count == 0)
            {
                throw new ArgumentException(
                    string.Format("no field values for table {0}", cTable));
            }

            // Table and field names go in unquoted and unescaped, so they must already be valid
            // identifiers.
            cStatement = string.Format("insert into {0} ( ", cTable);
            oInsertBldr = new StringBuilder(cStatement, 512);
            oInsertValueBldr = new StringBuilder(512);
            var nLastField = oFieldValues.Count - 1;
            for (var nIndex = 0; nIndex <= nLastField; nIndex++)
            {
                oNamedValue = oFieldValues[nIndex];
                cValue = ConvertValueToStatement(oNamedValue.Value);

                // The last field closes both parentheses, so columns and values stay in the same
                // order and count. Example: fields a=1, b='x' give "insert into T ( a, b )  values
                // ( 1, 'x' ) ".
                if (nIndex < nLastField)
                {
                    oInsertBldr.AppendFormat("{0}, ", oNamedValue.Name);
                    oInsertValueBldr.AppendFormat("{0}, ", cValue);
                }
                else
                {
                    oInsertBldr.AppendFormat("{0} ) ", oNamedValue.Name);
                    oInsertValueBldr.AppendFormat("{0} ) ", cValue);
                }
            }

            // The values builder already ends with its own closing parenthesis.
            oInsertBldr.Append(" values ( ");
            oInsertBldr.Append(oInsertValueBldr);
            cStatement = oInsertBldr.ToString();
            return cStatement;
        }


        /// <summary>
        /// Builds an update string
        /// </summary>
        /// <param name="cTable">(string) the table name</param>
        /// <param name="oFieldValues">(ValueList) list of field name plus values</param>
        /// <param name="cWhere">(string) where clause, appended to the statement as given. Must not be empty.</param>
        /// <returns>(string) the update statement</returns>
        static public string CreateUpdateString(string cTable, ValuesList oFieldValues, string cWhere)
        {
            StringBuilder oUpdateBldr;
            NamedValue oNamedValue;
            string cStatement;
            string cValue;

            if (string.IsNullOrEmpty(cTable))
            {
                throw new ArgumentException(
                    "no table name was given");
            }

            if (oFieldValues.Count == 0)
            {
                throw new ArgumentException(
                    string.Format("no field values for table {0}", cTable));
            }
            // An empty where is refused so that an update never touches every row of the table.
            if (string.IsNullOrEmpty(cWhere))
            {
                throw new ArgumentException(
                    string.Format("no where condition was given for update on table {0}", cTable));
            }

            cStatement = string.Format("update {0} set ", cTable);
            oUpdateBldr = new StringBuilder(cStatement, 512);
            var nLastField = oFieldValues.Count - 1;
            for (var nIndex = 0; nIndex <= nLastField; nIndex++)
            {
                oNamedValue = oFieldValues[nIndex];
                cValue = ConvertValueToStatement(oNamedValue.Value);
                // qualify the field name with the table name
                if (nIndex < nLastField)
                {
                    // Field names are quoted and table-qualified; a name containing a double quote
                    // is not escaped. Example: T, a=1, b=2 gives T."a" = 1, T."b" = 2.
                    oUpdateBldr.AppendFormat("{0}.\"{1}\" = {2}, ", cTable, oNamedValue.Name, cValue);
                }
                else
                {
                    oUpdateBldr.AppendFormat("{0}.\"{1}\" = {2}", cTable, oNamedValue.Name, cValue);
                }
            }

            // The where text is added verbatim, so it must include the WHERE keyword itself.
            oUpdateBldr.AppendFormat(" {0}", cWhere);
            cStatement = oUpdateBldr.ToString();
            return cStatement;
        }

        /// <summary>
        /// Converts a value to a statement string
        /// </summary>
        /// <param name="oValue">(object)the value to be converted.</param>
        /// <returns>(string) the statement string representation of the value</returns>
        static public string ConvertValueToStatement(object oValue)
        {
            // Four decimals are the default, so 2.5 becomes 2.5000.
            var cString = ConvertValueToStatement(oValue, 4);
            return cString;
        }


        /// <summary>
        /// Converts a value to a statement string
        /// </summary>
        /// <param name="oValue">(object)the value to be converted.</param>
        /// <param name="nDecimals">(int)the number of decimals used for numeric and double values</param>
        /// <returns>(string) the statement string representation of the value</returns>
        static public string ConvertValueToStatement(object oValue, int nDecimals)
        {
            string cStatement = "";
            // Null and DBNull both map to the SQL keyword null without quotes.
            if (oValue == null || oValue == DBNull.Value)
            {
                cStatement = "null";
            }
            else if (Utility.IsString(oValue))
            {
                //string
                cStatement = string.Format("'{0}'", FixSQL(oValue));
            }
            else if (Utility.IsFloat(oValue))
            {
                // currency and decimal value
                var oBldr = new StringBuilder("{0:F");
                // Builds a format such as {0:F4}, and invariant culture forces a dot as the
                // decimal separator whatever the machine locale is.
                oBldr.AppendFormat("{0:D}", nDecimals);
                oBldr.Append("}");
                cStatement = string.Format(CultureInfo.InvariantCulture, oBldr.ToString(), oValue);
            }
            else if (Utility.IsInteger(oValue))
            {
                // No culture is given, but the D format has no group or decimal separators, so the
                // digits are the same in any culture.
                cStatement = string.Format("{0:D}", oValue);
            }
            else if (Utility.IsDateTime(oValue))
            {
                var oDateValue = (DateTime) oValue;
                // Only the date part is written, so times are lost. Example: 2024-03-05 14:30
                // becomes '2024-03-05'.
                cStatement = "'" + oDateValue.ToString("yyyy-MM-dd") + "'";
            }
            else if (Utility.IsLogic(oValue))
            {
                // boolean
                if ((bool) oValue)
                {
                    // Booleans are written as 1 and 0 rather than true and false.
                    cStatement = "1";
                }
                else
                {
                    cStatement = "0";
                }
            }
            else
            {
                // default just convert to string
                cStatement = oValue.ToString();
            }
            return cStatement;
        }

        /// <summary>
        /// Converts a DateTime value to a statement compatible string
        /// </summary>
        /// <param name="oDateTime">DateTime value to convert</param>
        /// <returns>statement compatible string</returns>
        static public string DateToString(DateTime oDateTime)
        {
            // Same format as the DateTime branch of ConvertValueToStatement; keep the two in step.
            var cString = "'" + oDateTime.ToString("yyyy-MM-dd") + "'";
            return cString;
        }

        /// <summary>
        /// Escapes a SQL string parameter
        /// Single quotes are doubled
        /// </summary>
        /// <param name="cParameter">The unescaped parameter</param>
        /// <returns>The escaped parameter string</returns>
        static public string EscapeStringParameter(string cParameter)
        {
            string cString;
            // A null parameter throws NullReferenceException here.
            if (cParameter.Contains("'"))
            {
                cString = cParameter.Replace("'", "''");
            }
            else
            {
                cString = cParameter;
            }

            return cString;
        }

        /// <summary>
        /// Fix SQL: converts the value to ANSI and doubles single quotes
        /// </summary>
        /// <param name="oValue">a value, typically a string</param>
        /// <returns></returns>
        static public string FixSQL(object oValue)
        {
            // Unlike EscapeStringParameter, this also converts the text with FixUTF2Ansi before
            // doubling quotes. Example: O'Brien becomes O''Brien.
            var cString = oValue.ToString().FixUTF2Ansi().Replace("'", "''");
            return cString;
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
        static public string BuildConnectionString(string cServer, string cDatabaseName, string cUser, string cPassword,
            string cRole)
        {
            string cString;
            AdsConnectionStringBuilder oBuilder;

            oBuilder = new AdsConnectionStringBuilder();
            // Only the data source is set; every other argument is ignored and provider defaults
            // apply.
            oBuilder.DataSource = cServer;
            cString = oBuilder.ConnectionString;

            return cString;
        }

        /// <summary>
        /// Shortcut method to build a connection string
        /// </summary>
        /// <param name="cDataSource">Data source</param>
        /// <param name="cTableType">Table type</param>
        /// <param name="cCharType">Character type</param>
        /// <param name="lTrimTrailingSpaces">Whether trailing spaces are trimmed</param>
        /// <returns>(string) the connection string</returns>
        static public string BuildConnectionString(string cDataSource,
			string cTableType,
			string cCharType,
			bool lTrimTrailingSpaces)
        {
            string cString;
            AdsConnectionStringBuilder oBuilder;

            oBuilder = new AdsConnectionStringBuilder();
 
            oBuilder.DataSource = cDataSource;
 			// The table type is lowercased before it goes to the builder, so CDX becomes cdx.
 			oBuilder.TableType = cTableType.ToLower();
			oBuilder.CharType = cCharType;
			oBuilder.TrimTrailingSpaces = lTrimTrailingSpaces;
            cString = oBuilder.ConnectionString;

            return cString;
        }
    }
}
