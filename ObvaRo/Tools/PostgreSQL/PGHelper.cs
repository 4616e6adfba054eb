/*
 * Builds PostgreSQL SQL text by formatting values as literals rather than by binding parameters.
 * ConvertValueToStatement turns each .NET value into a literal, and CreateInsertString and
 * CreateUpdateString join those literals with field names from a ValuesList. BuildConnectionString
 * produces the Npgsql connection string that PGConnection opens. Two static flags, shared by every
 * caller in the process, decide how booleans are written.
 */
using System;
using System.Text;
using Npgsql; 
using ObvaRo.Tools.SqlBase;
using System.Globalization;

namespace ObvaRo.Tools.PostgreSQL
{
    public static class PGHelper
    {

        #region fields
        /// <summary>
        /// Process-wide settings read by ConvertValueToStatement; LogicAsBit is checked first, so
        /// LogicAsNumeric only matters when LogicAsBit is false.
        /// </summary>
        static public bool _lLogicAsNumeric;
        static public bool _lLogicAsBit;
        #endregion

        static PGHelper()
        {
            // With both flags true by default, booleans come out as the quoted strings '1' and
            // '0'.
            _lLogicAsNumeric = true;
            _lLogicAsBit = true;
        }

        #region createSQL

        /// <summary>
        /// The table and field names are inserted verbatim; only values pass through
        /// ConvertValueToStatement. A null ValuesList throws NullReferenceException at the Count
        /// check.
        /// </summary>
        static public string CreateInsertString(String cTable, ValuesList oFieldValues)
        {
            if (String.IsNullOrEmpty(cTable))
            {
                throw new ArgumentException("no table name was given");
            }
            if (oFieldValues.Count == 0)
            {
                throw new ArgumentException(String.Format("no field values for table {0}", cTable));
            }

            NamedValue nvItem;

            String cSql = String.Format("insert into {0} ( ", cTable);

            StringBuilder sSql = new StringBuilder(cSql, 512);
            StringBuilder sVal = new StringBuilder(512);

            int nLast = oFieldValues.Count - 1;
            // Example: fields a=1 and b="x" on table t give "insert into t ( a, b )  values ( 1,
            // 'x' ) ", because the last item closes both lists with " ) ".
            for (int i = 0; i <= nLast; i++)
            {
                nvItem = oFieldValues[i];
                String sValue = PGHelper.ConvertValueToStatement(nvItem.Value);

                if (i < nLast)
                {
                    sSql.AppendFormat("{0}, ", nvItem.Name);
                    sVal.AppendFormat("{0}, ", sValue);
                }
                else
                {
                    sSql.AppendFormat("{0} ) ", nvItem.Name);
                    sVal.AppendFormat("{0} ) ", sValue);
                }
            }

            sSql.Append(" values ( ");
            sSql.Append(sVal);

            cSql = sSql.ToString();

            return cSql;
        }

        /// <summary>
        /// Refuses to build an update without a where clause, so an accidental whole-table update
        /// is not possible through this method.
        /// </summary>
        static public string CreateUpdateString(string cTable, ValuesList oFieldValues, string cWhere)
        {

            if (string.IsNullOrEmpty(cTable))
            {
                throw new ArgumentException("no table name was given");
            }

            if (oFieldValues.Count == 0)
            {
                throw new ArgumentException(string.Format("no field values for table {0}", cTable));
            }

            if (string.IsNullOrEmpty(cWhere))
            {
                throw new ArgumentException(string.Format("no where condition was given for update on table {0}", cTable));
            }

            NamedValue nvItem;

            String cSql = String.Format("update {0} set ", cTable);

            StringBuilder sSql = new StringBuilder(cSql, 512);

            int nLast = oFieldValues.Count - 1;
            string sValue = "";
            for (int i = 0; i <= nLast; i++)
            {

                nvItem = oFieldValues[i];

                sValue = PGHelper.ConvertValueToStatement(nvItem.Value);

                if (i < nLast)
                {
                    sSql.AppendFormat("{0} = {1}, ", nvItem.Name, sValue);
                }
                else
                {
                    sSql.AppendFormat("{0} = {1}", nvItem.Name, sValue);
                }
            }

            // The where text is appended verbatim after a space, so it must include the where
            // keyword itself, e.g. "where id = 5".
            sSql.AppendFormat(" {0}", cWhere);

            cSql = sSql.ToString();

            return cSql;
        }
        #endregion

        #region helper_functions

        static public string BuildConnectionString(string cServer, string cDatabaseName, string cUser, string cPassword, string cRole)
        {
            String cConnString;

            NpgsqlConnectionStringBuilder sb = new NpgsqlConnectionStringBuilder();

            sb.Host = cServer;
            sb.Database = cDatabaseName;
            sb.Username = cUser;
            sb.Password = cPassword;
            // Zero turns off Npgsql's automatic statement preparation.
            sb.MaxAutoPrepare = 0;
            if (!String.IsNullOrEmpty(cRole))
            {
                // Sent as a startup option, so the session runs under this role from the moment it
                // connects.
                sb.Options = "-c role=" + cRole;
            }

            // Commands time out after 300 seconds unless a command overrides it.
            sb.CommandTimeout = 300;
            cConnString = sb.ToString();

            return cConnString;

        }

        static public string ConvertValueToStatement(object oValue)
        {
            string cValue = ConvertValueToStatement(oValue, 4);
            return cValue;
        }

        /// <summary>
        /// The checks run in a fixed order. Null and DBNull come first, then "expression:" strings,
        /// other strings, floats, integers, dates and booleans; anything else falls back to
        /// ToString().
        /// </summary>
        static public string ConvertValueToStatement(object oValue, int nDecimals)
        {

            string cValue = "";

            if (oValue == null || oValue == DBNull.Value)
            {
                cValue = "null";
            }
            else
                if (oValue.IsString() && ((string)oValue).StartsWith("expression:"))
                {
                    // Strips the 11-character "expression:" prefix and emits the rest unquoted as
                    // raw SQL, e.g. "expression:now()" becomes " now() ".
                    cValue = " " + ((string)oValue).Substring(11) + " ";
                }
                else
                    if (oValue.IsString())
                    {
                        cValue = String.Format("'{0}'", FixSQL(oValue));

                    }
                    else
                        if (oValue.IsFloat())
                        {
                            // Builds the format string "{0:F" + nDecimals + "}"; with the default
                            // 4 it is "{0:F4}", so 3.14159 becomes 3.1416 with a dot separator
                            // because of the invariant culture.
                            StringBuilder sb = new StringBuilder("{0:F");
                            sb.AppendFormat("{0:D}", nDecimals);
                            sb.Append("}");

                            cValue = String.Format(CultureInfo.InvariantCulture, sb.ToString(), oValue);
                        }
                        else
                            if (oValue.IsInteger())
                            {
                                cValue = String.Format("{0:D}", oValue);
                            }
                            else
                                if (oValue.IsDateTime())
                                {
                                    DateTime dt = (DateTime)oValue;
                                    // Only the date part is kept; the time of day is dropped by
                                    // the yyyyMMdd format.
                                    cValue = "to_date('" + dt.ToString("yyyyMMdd") + "','YYYYMMDD')";
                                }
                                else
                                    if (oValue.IsLogic())
                                    {

                                        if (_lLogicAsBit)
                                        {
                                            if ((bool)oValue)
                                            {
                                                cValue = "'1'";
                                            }
                                            else
                                            {
                                                cValue = "'0'";
                                            }
                                        }
                                        else if (_lLogicAsNumeric)
                                        {
                                            if ((bool)oValue)
                                            {
                                                cValue = "1";
                                            }
                                            else
                                            {
                                                cValue = "0";
                                            }
                                        }
                                        else
                                        {
                                            if ((bool)oValue)
                                            {
                                                cValue = "true";
                                            }
                                            else
                                            {
                                                cValue = "false";
                                            }
                                        }

                                    }
                                    else
                                    {
                                        cValue = oValue.ToString();
                                    }

            return cValue;
        }

        public static string DateToString(DateTime oDateTime)
        {
            string cValue = "to_date('" + oDateTime.ToString("yyyyMMdd") + "','YYYYMMDD')";
            return cValue;
        }
        /// <summary>
        /// escape sql parameters for postgresql
        /// </summary> 
        static public string EscapeStringParameter(string cParameter)
        {
            string cReturn;

            // Only single quotes are doubled, e.g. O'Brien becomes O''Brien; a null argument
            // throws at Contains, which is why callers pass "" in its place.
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
        /// escape string content for sql statements
        /// </summary>
        static public string FixSQL(object oValue)
        {
            string cReturn;

            // Works on any object through ToString(). It doubles single quotes and turns CRLF line
            // breaks into LF, so stored text uses LF only.
            StringBuilder sBuilder = new StringBuilder(oValue.ToString());
            sBuilder.Replace("'", "''");
            sBuilder.Replace("\r\n", "\n");

            cReturn = sBuilder.ToString();

            return cReturn;
        }
        #endregion

        #region properties
        static public bool LogicAsNumeric
        {
            get { return _lLogicAsNumeric; }
            set { _lLogicAsNumeric = value; }
        }

        /// <summary>
        /// Setting this true makes booleans quoted '1'/'0' no matter what LogicAsNumeric says.
        /// </summary>
        static public bool LogicAsBit
        {
            get { return _lLogicAsBit; }
            set { _lLogicAsBit = value; }
        }
        #endregion
    }
}
