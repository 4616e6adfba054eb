/*
 * Runs the MySQL connection class against a live server on localhost, database summit, as
 * summituser with TestSupport.Password, so these tests need that server and account. One test
 * builds, fills, updates, reads and looks up a table. One checks that a wrong password leaves the
 * connection closed and calls the handler once. One checks each value conversion of MyHelper
 * without a server.
 */
using System;
using System.Data;
using System.Linq;
using ObvaRo.Tools.MySQL;
using ObvaRo.Tools.SqlBase;
using Xunit;

namespace Backend.Tests
{
    public class MySQLTests
    {
        [Fact]
        public void Table_IsFilledUpdatedReadAndFound()
        {
            // The constructor connects at once, so Connected is checked right after it, with
            // LastError as the message.
            using (var oConn = new MyConnection("localhost", "summit", "summituser", TestSupport.Password))
            {
                Assert.True(oConn.Connected, oConn.LastError);
                // Dropping first keeps a table left by an aborted run from making the create fail.
                oConn.ExecuteStatement("drop table if exists mytest");
                oConn.ExecuteStatement("create table mytest ( id int, name varchar(40), amount decimal(10,4), day date, flag tinyint )");
                // In C# the name holds one real backslash, which the helper must escape so that
                // MySQL stores it unchanged.
                var oValues = new ValuesList { new NamedValue("id", 1), new NamedValue("name", "O'Brien \\ x"), new NamedValue("amount", 2.5m), new NamedValue("day", new DateTime(2024, 3, 5)), new NamedValue("flag", true) };
                Assert.Equal(1, oConn.ExecuteStatement(MyHelper.CreateInsertString("mytest", oValues)));
                var oChanges = new ValuesList { new NamedValue("amount", 7.25), new NamedValue("flag", false) };
                // The update touches only the row where id = 1, so 1 is expected; 7.25 goes in as
                // a double.
                Assert.Equal(1, oConn.ExecuteStatement(MyHelper.CreateUpdateString("mytest", oChanges, "where id = 1")));

                DataTable oTable = oConn.GetDataTable("select * from mytest");
                DataRow oRow = Assert.Single(oTable.Rows.Cast<DataRow>());
                Assert.Equal("O'Brien \\ x", oRow["name"]);
                // The decimal(10,4) column reads back as decimal, so the double 7.25 compares as
                // 7.25m.
                Assert.Equal(7.25m, oRow["amount"]);
                Assert.Equal(new DateTime(2024, 3, 5), oRow["day"]);
                // Convert.ToInt32 keeps the check independent of the CLR type the provider gives a
                // tinyint column.
                Assert.Equal(0, Convert.ToInt32(oRow["flag"]));

                Assert.True(oConn.ExistsTable("mytest"));
                Assert.False(oConn.ExistsTable("nosuchtable"));
                Assert.Contains("mytest", oConn.GetUserTables());
                oConn.ExecuteStatement("drop table mytest");
            }
        }

        [Fact]
        public void WrongPassword_LeavesConnectedFalseAndCallsTheHandler()
        {
            using (var oCalls = new HandlerCalls())
            {
                // A failed connect in the constructor does not throw; it leaves Connected false.
                var oConn = new MyConnection("localhost", "summit", "summituser", "not-the-password");
                Assert.False(oConn.Connected);
                // MySQL's access-denied message names the user, so LastError contains summituser.
                Assert.Contains("summituser", oConn.LastError);
                Assert.Single(oCalls.Infos);
            }
        }

        [Fact]
        public void MyHelper_ConvertsEachKindOfValue()
        {
            Assert.Equal("null", MyHelper.ConvertValueToStatement(null));
            Assert.Equal("null", MyHelper.ConvertValueToStatement(DBNull.Value));
            // Both the quote and the backslash are doubled, so the SQL text holds two backslashes
            // where the value has one.
            Assert.Equal("'O''Brien \\\\ x'", MyHelper.ConvertValueToStatement("O'Brien \\ x"));
            // The expression: prefix is removed and the rest goes in unquoted, with a space on
            // each side.
            Assert.Equal(" now() ", MyHelper.ConvertValueToStatement("expression:now()"));
            Assert.Equal("2.5000", TestSupport.InGerman(() => MyHelper.ConvertValueToStatement(2.5m)));
            Assert.Equal("-42", MyHelper.ConvertValueToStatement(-42L));
            Assert.Equal("'2024-03-05'", MyHelper.ConvertValueToStatement(new DateTime(2024, 3, 5, 14, 30, 0)));
            Assert.Equal("1", MyHelper.ConvertValueToStatement(true));
            Assert.Equal("0", MyHelper.ConvertValueToStatement(false));
            // DateToString gives the bare date; ConvertValueToStatement adds the quotes around it.
            Assert.Equal("2024-03-05", MyHelper.DateToString(new DateTime(2024, 3, 5)));
            TestSupport.AssertRefusesIncomplete(MyHelper.CreateInsertString, MyHelper.CreateUpdateString);
        }
    }
}
