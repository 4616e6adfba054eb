/*
 * Builds the SQL text and Oracle connection strings that OraConnection uses. Insert and update
 * statements are assembled by concatenation from a table name and a ValuesList of name/value
 * pairs, and ConvertValueToStatement turns each value into an SQL literal. It writes null, raw
 * expressions, quoted strings, fixed-decimal floats, integers, date-only to_date calls and
 * booleans as 1 or 0. The connection helpers wrap host, port and SID in a TCP connect descriptor
 * with a dedicated server, either through the driver's connection-string builder or by plain
 * concatenation.
 */
using System;
using System.Text;
using System.Data.Common;
using System.Globalization;
using ObvaRo.Tools.SqlBase;
using Oracle.ManagedDataAccess.Client;

namespace ObvaRo.Tools.Oracle
{
    public class OraHelper 
    {

        #region Constructors


        public OraHelper()
        {
        }
		#endregion

        #region Static methods
        /// <summary>
        /// Field names go in verbatim. Example: fields A = 5 and B = "it's" on table T give "insert
        /// into T ( A, B )  values ( 5, 'it''s' ) ". Throws ArgumentException for an empty table
        /// name or an empty list.
        /// </summary>
        public static string CreateInsertString(string cTable, ValuesList oFieldValues)
        {
            if (string.IsNullOrEmpty(cTable)) { throw new ArgumentException("no table name was given"); }
            if (oFieldValues.Count == 0) { throw new ArgumentException(string.Format("no field values for table {0}", cTable)); }
            NamedValue oValue;
            String cFormat = string.Format("insert into {0} ( ", cTable);
            StringBuilder oResult = new StringBuilder(cFormat, 512);
            StringBuilder oValues = new StringBuilder(512);
            int nLastField = oFieldValues.Count - 1;
            for (int nLoop = 0; nLoop <= nLastField; nLoop++)
            {
                oValue = oFieldValues[nLoop];
                String cValue = ConvertValueToStatement(oValue.Value);
                // The last field closes both lists with a parenthesis instead of a comma.
                if (nLoop < nLastField)
                {
                    oResult.AppendFormat("{0}, ", oValue.Name);
                    oValues.AppendFormat("{0}, ", cValue);
                }
                else
                {
                    oResult.AppendFormat("{0} ) ", oValue.Name);
                    oValues.AppendFormat("{0} ) ", cValue);
                }
            }
            oResult.Append(" values ( ");
            oResult.Append(oValues);
            cFormat = oResult.ToString();
            return cFormat;
        }

        public static string CreateUpdateString(string cTable, ValuesList oFieldValues, string cWhere)
        {
            if (string.IsNullOrEmpty(cTable)) { throw new ArgumentException("no table name was given"); }
            if (oFieldValues.Count == 0) { throw new ArgumentException(string.Format("no field values for table {0}", cTable)); }
            // cWhere is appended verbatim after one space, so it must carry its own where keyword;
            // fields A = 1 and B = "x" with "where ID = 3" give "update T set A = 1, B = 'x' where
            // ID = 3".
            if (string.IsNullOrEmpty(cWhere)) { throw new ArgumentException(string.Format("no where condition was given for update on table {0}", cTable)); }
            NamedValue oValue;
            String cFormat = string.Format("update {0} set ", cTable);
            StringBuilder oResult = new StringBuilder(cFormat, 512);
            int nLastField = oFieldValues.Count - 1;
            int nLoop;
            string cValue = "";
            for (nLoop = 0; nLoop <= nLastField; nLoop++)
            {
                oValue = oFieldValues[nLoop];
                cValue = ConvertValueToStatement(oValue.Value);
                if (nLoop < nLastField)
                {
                    oResult.AppendFormat("{0} = {1}, ", oValue.Name, cValue);
                }
                else
                {
                    oResult.AppendFormat("{0} = {1}", oValue.Name, cValue);
                }
            }
            oResult.AppendFormat(" {0}", cWhere);
            cFormat = oResult.ToString();
            return cFormat;
        }
        /// <summary>
        /// Uses four decimals for floating-point values.
        /// </summary>
        public static string ConvertValueToStatement(object oValue)
        {
            String cResult = ConvertValueToStatement(oValue, 4);
            return cResult;
        }
        /// <summary>
        /// The checks run in order, so a string starting with "expression:" is written raw and is
        /// never quoted or escaped.
        /// </summary>
        public static string ConvertValueToStatement(object oValue, int nDecimals)
        {
            String cResult = "";
            if (oValue == null || oValue == DBNull.Value)
            {
                cResult = "null";
            }
            else if (Utility.IsString(oValue) && ((string)oValue).StartsWith("expression:"))
            {
                // Substring(11) cuts exactly the "expression:" prefix; the remainder is padded
                // with one space on each side.
                cResult = " " + ((string)oValue).Substring(11) + " ";
            }

            else if (Utility.IsString(oValue))
            {
                cResult = string.Format("'{0}'", FixSQL(oValue));
            }
            else
            {
                if (Utility.IsFloat(oValue))
                {
                    // Builds a format such as "{0:F4}" for nDecimals 4; with the invariant
                    // culture, 3.14159 becomes "3.1416" with a dot whatever the current culture.
                    StringBuilder oFormat = new StringBuilder("{0:F");
                    oFormat.AppendFormat("{0:D}", nDecimals);
                    oFormat.Append("}");
                    cResult = string.Format(CultureInfo.InvariantCulture, oFormat.ToString(), oValue);
                }
                else if (Utility.IsInteger(oValue))
                {
                    cResult = String.Format("{0:D}", oValue);
                }
                else if (Utility.IsDateTime(oValue))
                {
                    DateTime dValue = (DateTime)oValue;
                    // Only the date is written; any time of day is dropped.
                    cResult = "to_date('" + dValue.ToString("yyyyMMdd") + "','YYYYMMDD')";
                }
                else if (Utility.IsLogic(oValue))
                {
                    if ((Boolean)oValue)
                    {
                        cResult = "1";
                    }
                    else
                    {
                        cResult = "0";
                    }
                }
                else
                {
                    // Other types fall back to ToString, which follows the current culture.
                    cResult = oValue.ToString();
                }
            }

            return cResult;
        }
        /// <summary>
        /// Produces the same to_date text as the DateTime branch of ConvertValueToStatement.
        /// </summary>
        public static string DateToString(DateTime oDateTime)
        {
            String cResult = "to_date('" + oDateTime.ToString("yyyyMMdd") + "','YYYYMMDD')";
            return cResult;
        }


        /// <summary>
        /// Doubles single quotes only, with no surrounding quotes and no newline changes; a null
        /// argument throws NullReferenceException.
        /// </summary>
        public static string EscapeStringParameter(string cParameter)
        {
            string cResult;
            if (cParameter.Contains("'"))
            {
                cResult = cParameter.Replace("'", "''");
            }
            else
            {
                cResult = cParameter;
            }
            return cResult;
        }
        /// <summary>
        /// Doubles single quotes so the text can sit inside a quoted literal, and turns CRLF into
        /// LF; oValue must not be null since ToString is called on it.
        /// </summary>
        public static string FixSQL(object oValue)
        {
            string cResult;
            StringBuilder oBuilder = new StringBuilder(oValue.ToString());
            oBuilder.Replace("'", "''");
            oBuilder.Replace("\r\n", "\n");
            cResult = oBuilder.ToString();
            return cResult;
        }

        public static String BuildConnectionString(string cServer, string cDatabaseName, string cUser, string cPassword, string cRole)
        {
            String cResult;
            OracleConnectionStringBuilder oBuilder = new OracleConnectionStringBuilder();
            // The descriptor text is itself "Data Source=...;", so parsing it with a second
            // builder and reading DataSource extracts just the parenthesised descriptor.
            oBuilder.DataSource = new OracleConnectionStringBuilder(OraHelper.BuildConnectDescriptor(cServer, 1521, cDatabaseName)).DataSource;
            oBuilder.UserID = cUser;
            oBuilder.Password = cPassword;
            // Caps the driver's connection pool for this string at 20 connections.
            oBuilder.MaxPoolSize = 20;
            cResult = oBuilder.ToString();
            return cResult;

        }

        public static String BuildConnectionStringMan(string cHost, int nPort, string cSID, string cUser, string cPassword)
        {
            // A port of 0 means the default Oracle listener port 1521.
            if (nPort == 0)
            {
                nPort = 1521;
            }
            // Unlike BuildConnectionString, no builder is involved; the result is the descriptor
            // followed by User Id and Password pairs, each ending in a semicolon.
            String cResult = OraHelper.BuildConnectDescriptor(cHost, nPort, cSID) +
                string.Format("User Id={0};Password={1};", cUser, cPassword);
            return cResult;
        }

        public static String BuildConnectDescriptor(string cHost, int nPort, string cSID)
        {
            // Host, port and SID are inserted as given, with the port written as a plain number.
            String cResult = string.Format("Data Source=(DESCRIPTION=(CID=GTU_APP)(ADDRESS_LIST=(ADDRESS=(PROTOCOL=TCP)(HOST={0})(PORT={1})))(CONNECT_DATA=(SID={2})(SERVER=DEDICATED)));", cHost, nPort.ToString(), cSID);
            return cResult;
        }
        #endregion
    }
}
