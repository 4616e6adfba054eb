// Stand-in for the Advantage .NET data provider, which no registry serves: it hands the SQL on to
// SQLite. A DbDataReader over SQLite's reader, for DataTable.Load and Dispose().
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace Advantage.Data.Provider
{
    /// <summary>
    /// In this stub every member reads from SQLite's reader, so types and values follow SQLite: an
    /// integer column comes back as long and a date stored as text comes back as a string, whereas
    /// the real provider reads from an Advantage server.
    /// </summary>
    public class AdsDataReader : DbDataReader
    {
        private readonly SQLiteDataReader _oReader;

        internal AdsDataReader(SQLiteDataReader oReader)
        {
            _oReader = oReader;
        }

        public override int Depth => _oReader.Depth;
        public override int FieldCount => _oReader.FieldCount;
        public override bool HasRows => _oReader.HasRows;
        public override bool IsClosed => _oReader.IsClosed;
        public override int RecordsAffected => _oReader.RecordsAffected;
        public override object this[int nOrdinal] => _oReader[nOrdinal];
        public override object this[string cName] => _oReader[cName];

        public override bool GetBoolean(int nOrdinal) => _oReader.GetBoolean(nOrdinal);
        public override byte GetByte(int nOrdinal) => _oReader.GetByte(nOrdinal);
        public override long GetBytes(int nOrdinal, long nDataOffset, byte[] aBuffer, int nBufferOffset, int nLength) => _oReader.GetBytes(nOrdinal, nDataOffset, aBuffer, nBufferOffset, nLength);
        public override char GetChar(int nOrdinal) => _oReader.GetChar(nOrdinal);
        public override long GetChars(int nOrdinal, long nDataOffset, char[] aBuffer, int nBufferOffset, int nLength) => _oReader.GetChars(nOrdinal, nDataOffset, aBuffer, nBufferOffset, nLength);
        public override string GetDataTypeName(int nOrdinal) => _oReader.GetDataTypeName(nOrdinal);
        public override DateTime GetDateTime(int nOrdinal) => _oReader.GetDateTime(nOrdinal);
        public override decimal GetDecimal(int nOrdinal) => _oReader.GetDecimal(nOrdinal);
        public override double GetDouble(int nOrdinal) => _oReader.GetDouble(nOrdinal);
        public override IEnumerator GetEnumerator() => _oReader.GetEnumerator();
        public override Type GetFieldType(int nOrdinal) => _oReader.GetFieldType(nOrdinal);
        public override float GetFloat(int nOrdinal) => _oReader.GetFloat(nOrdinal);
        public override Guid GetGuid(int nOrdinal) => _oReader.GetGuid(nOrdinal);
        public override short GetInt16(int nOrdinal) => _oReader.GetInt16(nOrdinal);
        public override int GetInt32(int nOrdinal) => _oReader.GetInt32(nOrdinal);
        public override long GetInt64(int nOrdinal) => _oReader.GetInt64(nOrdinal);
        public override string GetName(int nOrdinal) => _oReader.GetName(nOrdinal);
        public override int GetOrdinal(string cName) => _oReader.GetOrdinal(cName);
        public override DataTable GetSchemaTable() => _oReader.GetSchemaTable();
        public override string GetString(int nOrdinal) => _oReader.GetString(nOrdinal);
        public override object GetValue(int nOrdinal) => _oReader.GetValue(nOrdinal);
        public override int GetValues(object[] aValues) => _oReader.GetValues(aValues);
        public override bool IsDBNull(int nOrdinal) => _oReader.IsDBNull(nOrdinal);
        public override bool NextResult() => _oReader.NextResult();
        public override bool Read() => _oReader.Read();
        public override void Close() => _oReader.Close();
    }
}
