/*
 * Runs the SQLite connection class against a new database file in the temp folder, so no server is
 * needed. One test fills, updates, reads and lists a table. One shows that a failed query returns
 * null and calls the handler, while a failed statement throws. One checks SQLiteHelper's
 * conversions.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using ObvaRo.Tools.SQLite;
using ObvaRo.Tools.SqlBase;
using Xunit;

namespace Backend.Tests
{
    public class SQLiteTests
    {
        [Fact]
        public void Table_IsFilledUpdatedReadAndFound()
        {
            string cFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            // Server, user and password are null; the file path serves as the database, and the
            // constructor connects.
            using (var oConn = new SQLiteConn(null, cFile, null, null))
            {
                Assert.True(oConn.Connected, oConn.LastError);
                oConn.ExecuteStatement("create table sqtest ( id integer, name text, amount real, day text, flag integer )");
                // The date goes in through SQLiteHelper as the text '2024-03-05', and true goes in
                // as 1.
                var oValues = new ValuesList { new NamedValue("id", 1), new NamedValue("name", "O'Brien"), new NamedValue("amount", 2.5m), new NamedValue("day", new DateTime(2024, 3, 5)), new NamedValue("flag", true) };
                Assert.Equal(1, oConn.ExecuteStatement(SQLiteHelper.CreateInsertString("sqtest", oValues)));
                var oChanges = new ValuesList { new NamedValue("amount", 7.25), new NamedValue("flag", false) };
                Assert.Equal(1, oConn.ExecuteStatement(SQLiteHelper.CreateUpdateString("sqtest", oChanges, "where id = 1")));

                // The columns are named explicitly rather than using select *, and id is left out.
                DataTable oTable = oConn.GetDataTable("select name, amount, day, flag from sqtest");
                DataRow oRow = Assert.Single(oTable.Rows.Cast<DataRow>());
                Assert.Equal("O'Brien", oRow["name"]);
                Assert.Equal(7.25, Convert.ToDouble(oRow["amount"]));
                // The date comes back as the text that was stored.
                Assert.Equal("2024-03-05", oRow["day"]);
                Assert.Equal(0L, Convert.ToInt64(oRow["flag"]));

                Assert.True(oConn.ExistsTable("sqtest"));
                Assert.False(oConn.ExistsTable("nosuchtable"));
                // Exactly one name is expected, because the new file holds no other table that
                // GetUserTables lists.
                Assert.Equal(new[] { "sqtest" }, oConn.GetUserTables());
            }
            File.Delete(cFile);
        }

        [Fact]
        public void FailedQuery_GivesNullAndCallsTheHandler()
        {
            string cFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            using (var oCalls = new HandlerCalls())
            using (var oConn = new SQLiteConn(null, cFile, null, null))
            {
                // The query gives null, and the message names the missing table.
                Assert.Null(oConn.GetDataTable("select * from nosuchtable"));
                Assert.Contains("nosuchtable", oConn.LastError);
                Assert.Equal(new[] { "select * from nosuchtable" }, oCalls.Infos);
                // Unlike GetDataTable, ExecuteStatement lets the SQLiteException through; the
                // handler list was already checked before this call.
                Assert.Throws<System.Data.SQLite.SQLiteException>(() => oConn.ExecuteStatement("drop table nosuchtable"));
            }
            File.Delete(cFile);
        }

        [Fact]
        public void SQLiteHelper_ConvertsEachKindOfValue()
        {
            Assert.Equal("null", SQLiteHelper.ConvertValueToStatement(null));
            Assert.Equal("null", SQLiteHelper.ConvertValueToStatement(DBNull.Value));
            Assert.Equal("'O''Brien'", SQLiteHelper.ConvertValueToStatement("O'Brien"));
            // A float takes the same path as a decimal: a point as separator and four decimals,
            // even inside TestSupport.InGerman.
            Assert.Equal("2.5000", TestSupport.InGerman(() => SQLiteHelper.ConvertValueToStatement(2.5f)));
            Assert.Equal("42", SQLiteHelper.ConvertValueToStatement((byte)42));
            // The time of day is dropped and the date is quoted; DateToString below gives it
            // without quotes.
            Assert.Equal("'2024-03-05'", SQLiteHelper.ConvertValueToStatement(new DateTime(2024, 3, 5, 14, 30, 0)));
            Assert.Equal("1", SQLiteHelper.ConvertValueToStatement(true));
            Assert.Equal("0", SQLiteHelper.ConvertValueToStatement(false));
            Assert.Equal("2024-03-05", SQLiteHelper.DateToString(new DateTime(2024, 3, 5)));
            TestSupport.AssertRefusesIncomplete(SQLiteHelper.CreateInsertString, SQLiteHelper.CreateUpdateString);
        }
    }
}
