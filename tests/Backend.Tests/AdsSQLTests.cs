/*
 * Exercises the Advantage connection class and AdsSqlHelper over the SQLite-backed provider, using
 * a throwaway database file for each test. One test creates, fills and reads a table and then
 * closes the connection. One checks that a failed query is recorded and handed to the error
 * handler. One checks how AdsSqlHelper turns each kind of value into SQL text.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using ObvaRo.Tools.AdsSQL;
using ObvaRo.Tools.SqlBase;
using Xunit;

namespace Backend.Tests
{
    public class AdsSQLTests
    {
        [Fact]
        public void Table_IsCreatedFilledAndRead()
        {
            // A new file in the temp folder with a GUID name, so no table from an earlier run is
            // found and runs never share a database.
            string cFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            var oConn = new AdsSqlConnection(cFile);
            // LastError is the assertion message, so a failed connect shows its reason.
            Assert.True(oConn.Connect(), oConn.LastError);
            oConn.ExecuteStatement("create table adstest ( id integer, name text, day text, flag integer )");
            var oValues = new ValuesList { new NamedValue("id", 1), new NamedValue("name", "O'Brien"), new NamedValue("day", new DateTime(2024, 3, 5)), new NamedValue("flag", true) };
            // One inserted row gives 1 from ExecuteStatement; the values pass through
            // AdsSqlHelper's conversions, so the quote in the name is doubled.
            Assert.Equal(1, oConn.ExecuteStatement(AdsSqlHelper.CreateInsertString("adstest", oValues)));

            DataTable oTable = oConn.GetDataTable("select * from adstest");
            DataRow oRow = Assert.Single(oTable.Rows.Cast<DataRow>());
            // Read back through SQLite: the integer id comes back as 1L, the date was stored as
            // the text '2024-03-05', and true was stored as 1 and is read as 1L.
            Assert.Equal(new object[] { 1L, "O'Brien", "2024-03-05", 1L }, oRow.ItemArray);
            oConn.Close();
            // After Close, Connected and IsConnectionOpen must both report false.
            Assert.False(oConn.Connected);
            Assert.False(oConn.IsConnectionOpen());
            File.Delete(cFile);
        }

        [Fact]
        public void FailedQuery_GivesNullAndCallsTheHandler()
        {
            string cFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            using (var oCalls = new HandlerCalls())
            using (var oConn = new AdsSqlConnection(cFile))
            {
                Assert.True(oConn.Connect());
                // A failing query gives null instead of throwing, and LastError holds the
                // provider's message, which names the missing table.
                Assert.Null(oConn.GetDataTable("select * from nosuchtable"));
                Assert.Contains("nosuchtable", oConn.LastError);
                Assert.NotNull(oConn.Exception);
                // The handler is called exactly once and receives the failing statement as its
                // info.
                Assert.Equal(new[] { "select * from nosuchtable" }, oCalls.Infos);
            }
            File.Delete(cFile);
        }

        [Fact]
        public void AdsSqlHelper_ConvertsEachKindOfValue()
        {
            Assert.Equal("null", AdsSqlHelper.ConvertValueToStatement(null));
            Assert.Equal("null", AdsSqlHelper.ConvertValueToStatement(DBNull.Value));
            // The quote is doubled; € exists in code page 1252 and stays, while ā does not and
            // becomes '?', as Utility.FixUTF2Ansi does.
            Assert.Equal("'O''Brien €?'", AdsSqlHelper.ConvertValueToStatement("O'Brien €ā"));
            // Even inside TestSupport.InGerman, the expected text has a point as separator and
            // four decimals.
            Assert.Equal("2.5000", TestSupport.InGerman(() => AdsSqlHelper.ConvertValueToStatement(2.5m)));
            Assert.Equal("42", AdsSqlHelper.ConvertValueToStatement(42L));
            // The time of day is dropped and only the quoted date is written.
            Assert.Equal("'2024-03-05'", AdsSqlHelper.ConvertValueToStatement(new DateTime(2024, 3, 5, 14, 30, 0)));
            Assert.Equal("1", AdsSqlHelper.ConvertValueToStatement(true));
            Assert.Equal("0", AdsSqlHelper.ConvertValueToStatement(false));
            Assert.Equal("'2024-03-05'", AdsSqlHelper.DateToString(new DateTime(2024, 3, 5)));
            // The table type given as CDX appears lowercased in the connection string.
            Assert.Contains("TableType=cdx", AdsSqlHelper.BuildConnectionString("/data", "CDX", "OEM", true));
            // Each field is qualified with the table name and double quoted, the pairs are joined
            // by ", ", and the where text follows after a space.
            Assert.Equal("update t set t.\"a\" = 1, t.\"b\" = 'x' where id = 1", AdsSqlHelper.CreateUpdateString("t", new ValuesList { new NamedValue("a", 1), new NamedValue("b", "x") }, "where id = 1"));
            TestSupport.AssertRefusesIncomplete(AdsSqlHelper.CreateInsertString, AdsSqlHelper.CreateUpdateString);
        }
    }
}
