using System;
using System.Data;
using System.Text;

namespace ObvaRo.Tools.SqlBase
{
    /// <summary>
    /// Type checks and conversions that the SQL helpers and connection classes use.
    /// </summary>
    public static class Utility
    {
        private static readonly Encoding _oAnsi;

        static Utility()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // Code page 1252 with '?' for every character that it cannot hold.
            _oAnsi = Encoding.GetEncoding(1252, new EncoderReplacementFallback("?"), new DecoderReplacementFallback("?"));
        }

        public static bool IsString(this object oValue)
        {
            return oValue is string;
        }

        /// <summary>
        /// currency and decimal value
        /// </summary>
        public static bool IsFloat(this object oValue)
        {
            return oValue is float || oValue is double || oValue is decimal;
        }

        /// <summary>
        /// The integral types, the only ones that the format "{0:D}" is valid for.
        /// </summary>
        public static bool IsInteger(this object oValue)
        {
            return oValue is sbyte || oValue is byte || oValue is short || oValue is ushort
                || oValue is int || oValue is uint || oValue is long || oValue is ulong;
        }

        public static bool IsDateTime(this object oValue)
        {
            return oValue is DateTime;
        }

        public static bool IsLogic(this object oValue)
        {
            return oValue is bool;
        }

        /// <summary>
        /// Converts the text to ANSI (code page 1252); a character that it cannot hold becomes '?'.
        /// </summary>
        public static string FixUTF2Ansi(this string cValue)
        {
            return _oAnsi.GetString(_oAnsi.GetBytes(cValue));
        }

        /// <summary>
        /// The column's value as an int, whatever integral type the provider delivers.
        /// </summary>
        public static int GetInt(this DataRow oRow, string cColumn)
        {
            return Convert.ToInt32(oRow[cColumn]);
        }
    }
}
