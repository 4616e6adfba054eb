/*
 * Turns .NET values into SQL Server literal text and assembles insert and update statements from a
 * ValuesList, plus an ADO.NET connection string. CreateInsertString and CreateUpdateString check
 * their inputs, then walk the list in index order and pass each NamedValue.Value to
 * ConvertValueToStatement. That method picks a literal form from the value's runtime type and
 * escapes strings through FixSQL. Values are written into the SQL text itself, not sent as command
 * parameters. Every member is static and keeps no state, so calls can come in any order.
 */
#pragma warning disable 1591
using System;
using System.Text;
using System.Data.SqlClient;
using System.Globalization;
using ObvaRo.Tools.SqlBase;


namespace ObvaRo.Tools.SqlServer
{
    public class SqlServerHelper
    {

        public SqlServerHelper()
        {
        }


        /// <summary>
        /// Field names and values go into two builders in step, and the values part is appended
        /// after " values ( ". Example: table T with (A, 5) and (B, "x") gives "insert into T ( A,
        /// B )  values ( 5, 'x' ) ". Names and the table are inserted as given, without quoting.
        /// </summary>
        public static string CreateInsertString(string cTable, ObvaRo.Tools.SqlBase.ValuesList oFieldValues)
        {
            ObvaRo.Tools.SqlBase.NamedValue oNamedValue;
            StringBuilder oSb;
            StringBuilder oValueSB;
            string cSql;
            string cParameter;
            int nLastParameter = 0;
            int nCountPars;
            if (string.IsNullOrEmpty(cTable))
            {
                throw new System.ArgumentException("no table name was given");
            }
            if (oFieldValues.Count == 0)
            {
                throw new System.ArgumentException(string.Format("no field values for table {0}", cTable));
            }
            cSql = string.Format("insert into {0} ( ", cTable);
            oSb = new StringBuilder(cSql, 512);
            oValueSB = new StringBuilder(512); // for the values part of the statement
            // Index of the last entry: it is closed with " ) " instead of ", ", which keeps both
            // lists balanced.
            nLastParameter = oFieldValues.Count - 1;

            // add the field names to the statement now

            for (nCountPars = 0; nCountPars <= nLastParameter; nCountPars++)
            {
                oNamedValue = oFieldValues[nCountPars];
                cParameter = ConvertValueToStatement(oNamedValue.Value);
                // format the statement depending by the number of
                // parameters that should be added
                //    ( F1, F2, F3 ) values ( V1, V2, V3 )
                if ((nCountPars < nLastParameter))
                {
                    oSb.AppendFormat("{0}, ", oNamedValue.Name);
                    oValueSB.AppendFormat("{0}, ", cParameter);
                }
                else
                {
                    oSb.AppendFormat("{0} ) ", oNamedValue.Name);
                    oValueSB.AppendFormat("{0} ) ", cParameter);
                }
            }

            // add the statement tokens for  values
            oSb.Append(" values ( ");

            // and now add the values stor=red in the other stringbuilder
            oSb.Append(oValueSB);
            cSql = oSb.ToString();
            return cSql;

        }

        /// <summary>
        /// Each column is written as table."name" = literal, with commas between entries. cWhere is
        /// appended after one space exactly as given, so it has to carry its own where keyword.
        /// Example: T, (A, 1) and "where id=3" give update T set T."A" = 1 where id=3.
        /// </summary>
        public static string CreateUpdateString(string cTable, ObvaRo.Tools.SqlBase.ValuesList oFieldValues, string cWhere)
        {
            ObvaRo.Tools.SqlBase.NamedValue oNamedValue;
            StringBuilder oSb;
            string cSql;
            string cParameter = "";
            int nLastParameter = 0;
            int nCountPars;
            if (string.IsNullOrEmpty(cTable))
            {
                throw new System.ArgumentException("no table name was given");
            }
            if (oFieldValues.Count == 0)
            {
                throw new System.ArgumentException(string.Format("no field values for table {0}", cTable));
            }
            // An empty condition is rejected, so this method never builds an update without a
            // where part.
            if (string.IsNullOrEmpty(cWhere))
            {
                throw new System.ArgumentException(string.Format("no where condition was given for update on table {0}", cTable));
            }
            cSql = string.Format("update {0} set ", cTable);
            oSb = new StringBuilder(cSql, 512);
            nLastParameter = oFieldValues.Count - 1;

            // add the field names to the statement now

            for (nCountPars = 0; nCountPars <= nLastParameter; nCountPars++)
            {
                oNamedValue = oFieldValues[nCountPars];
                cParameter = ConvertValueToStatement(oNamedValue.Value);
                if ((nCountPars < nLastParameter))
                {
                    oSb.AppendFormat("{0}.\"{1}\" = {2}, ", cTable, oNamedValue.Name, cParameter);
                }
                else
                {
                    oSb.AppendFormat("{0}.\"{1}\" = {2}", cTable, oNamedValue.Name, cParameter);
                }
            }

            oSb.AppendFormat(" {0}", cWhere);
            cSql = oSb.ToString();
            return cSql;

        }

        public static string ConvertValueToStatement(object oValue)
        {
            return ConvertValueToStatement(oValue, 4);
        }

        /// <summary>
        /// The order of the checks matters. Null and DBNull come first. The "expression:" prefix is
        /// tested before the general string case, so its text is not quoted.
        /// </summary>
        public static string ConvertValueToStatement(object oValue, int nDecimals)
        {
            DateTime dToConvert;
            string cReturn = "";
            if (oValue == null || oValue == DBNull.Value)
            {
                cReturn = "null";
            }
            else if (Utility.IsString(oValue) && ((string)oValue).StartsWith("expression:"))
            {
                // Drops the 11-character prefix and inserts the rest raw, padded with spaces.
                cReturn = " " + ((string)oValue).Substring(11) + " ";
            }
            else if (Utility.IsString(oValue))
            {
                cReturn = string.Format("'{0}'", FixSQL(oValue));
            }
            else if (Utility.IsFloat(oValue))
            {
                // Builds a format such as "{0:F4}" from nDecimals. With invariant culture, 1.5
                // becomes "1.5000" and the decimal separator is always a point.
                System.Text.StringBuilder oFormat = new System.Text.StringBuilder("{0:F");
                oFormat.AppendFormat("{0:D}", nDecimals);
                oFormat.Append("}");
                cReturn = string.Format(CultureInfo.InvariantCulture, oFormat.ToString(), oValue);

            }
            else if (Utility.IsInteger(oValue))
            {
                // Integers use the D format, so they have no group separators.
                cReturn = string.Format("{0:D}", oValue);
            }
            else if (Utility.IsDateTime(oValue))
            {
                dToConvert = (DateTime)oValue;
                // Only the date part is kept, and the time of day is dropped. Style 112 reads the
                // yyyyMMdd text, so 3 Feb 2024 13:00 becomes convert(datetime,'20240203',112).
                cReturn = "convert(datetime,'" + dToConvert.ToString("yyyyMMdd") + "',112)";
            }
            else if (Utility.IsLogic(oValue))
            {
                if ((bool)oValue == true)
                {
                    cReturn = "1";
                }
                else
                {
                    cReturn = "0";
                }
            }
            else if (oValue is ObvaRo.Tools.SqlBase.SqlStringExpression)
            {
                ObvaRo.Tools.SqlBase.SqlStringExpression oExpr = (ObvaRo.Tools.SqlBase.SqlStringExpression)oValue;
                cReturn = oExpr.Expression;
            }
            else
            {
                // Any type not matched above falls back to its ToString result, unquoted.
                cReturn = oValue.ToString();
            }
            return cReturn;
        }

        public static string DateToString(DateTime oDateTime)
        {
            string cReturn;
            cReturn = "convert(datetime,'" + oDateTime.ToString("yyyyMMdd") + "',112)";
            return cReturn;
        }



        /// <summary>
        /// Same date format as the non-nullable overload, but a missing value gives the SQL keyword
        /// null.
        /// </summary>
        public static string DateToString(DateTime? oDateTime)
        {
            string cReturn;
            if (oDateTime == null)
            {
                cReturn = "null";
            }
            else
            {
                cReturn = "convert(datetime,'" + oDateTime.Value.ToString("yyyyMMdd") + "',112)";
            }
            return cReturn;
        }


        /// <summary>
        /// Doubles every single quote but adds no enclosing quotes. A null argument throws at
        /// Contains. The Contains test only avoids a Replace call, because the result is the same
        /// either way.
        /// </summary>
        public static string EscapeStringParameter(string cParameter)
        {
            string cReturn;
            if (cParameter.Contains("\'"))
            {
                cReturn = cParameter.Replace("\'", "\'\'");
            }
            else
            {
                cReturn = cParameter;
            }
            return cReturn;
        }

        /// <summary>
        /// Accepts any object, escapes its ToString text by doubling single quotes, and leaves the
        /// enclosing quotes to the caller, as ConvertValueToStatement does.
        /// </summary>
        public static string FixSQL(object oValue)
        {
            string cReturn;
            System.Text.StringBuilder oSb = new System.Text.StringBuilder(oValue.ToString());
            oSb.Replace("'", "''");
            cReturn = oSb.ToString();
            return cReturn;
        }

        /// <summary>
        /// Only server, database, user and password are set, and cRole is never read, so a role
        /// passed here has no effect on the connection.
        /// </summary>
        public static string BuildConnectionString(string cServer, string cDatabaseName, string cUser, string cPassword, string cRole)
        {
            string cConnectionString;
            SqlConnectionStringBuilder oBuilder;
            oBuilder = new SqlConnectionStringBuilder();
            oBuilder.DataSource = cServer;
            oBuilder.InitialCatalog = cDatabaseName;
            oBuilder.UserID = cUser;
            oBuilder.Password = cPassword;
            cConnectionString = oBuilder.ConnectionString;
            return cConnectionString;
        }
    }
}
#pragma warning restore 1591
