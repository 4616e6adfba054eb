/*
 * Runs the PostgreSQL connection class against a live server on localhost, with database summit,
 * user summituser with TestSupport.Password, and a role summitreader that this user can take on.
 * One test fills, updates, reads and looks up a table. One opens a connection as a role. One
 * counts the failures handed to the handler and checks that the password is masked. One checks
 * PGHelper's conversions, including its two static switches for booleans.
 */
using System;
using System.Data;
using System.Linq;
using ObvaRo.Tools.PostgreSQL;
using ObvaRo.Tools.SqlBase;
using Xunit;

namespace Backend.Tests
{
    public class PostgreSQLTests
    {
        [Fact]
        public void Table_IsFilledUpdatedReadAndFound()
        {
            using (var oConn = new PGConnection("localhost", "summit", "summituser", TestSupport.Password))
            {
                Assert.True(oConn.Connected, oConn.LastError);
                oConn.ExecuteStatement("drop table if exists pgtest");
                // The provider reports -1 for create table rather than a row count, and
                // ExecuteStatement hands that value on.
                Assert.Equal(-1, oConn.ExecuteStatement("create table pgtest ( id integer, name varchar(40), amount numeric(10,4), day date, flag boolean )"));
                // With the default switches, true becomes '1' (see the conversion test), which a
                // boolean column accepts as true; the \r\n in the name is written as \n.
                var oValues = new ValuesList { new NamedValue("id", 1), new NamedValue("name", "O'Brien\r\nSr"), new NamedValue("amount", 2.5m), new NamedValue("day", new DateTime(2024, 3, 5)), new NamedValue("flag", true) };
                Assert.Equal(1, oConn.ExecuteStatement(PGHelper.CreateInsertString("pgtest", oValues)));
                var oChanges = new ValuesList { new NamedValue("amount", 7.25), new NamedValue("flag", false) };
                Assert.Equal(1, oConn.ExecuteStatement(PGHelper.CreateUpdateString("pgtest", oChanges, "where id = 1")));

                DataTable oTable = oConn.GetDataTable("select * from pgtest");
                DataRow oRow = Assert.Single(oTable.Rows.Cast<DataRow>());
                // The name comes back with \n only, so the \r was removed before storing.
                Assert.Equal("O'Brien\nSr", oRow["name"]);
                // The numeric column reads back as 7.25m, the date as a DateTime at midnight, and
                // the boolean as false after the update.
                Assert.Equal(7.25m, oRow["amount"]);
                Assert.Equal(new DateTime(2024, 3, 5), oRow["day"]);
                Assert.Equal(false, oRow["flag"]);

                Assert.True(oConn.ExistsTable("pgtest"));
                Assert.False(oConn.ExistsTable("nosuchtable"));
                Assert.Contains("pgtest", oConn.GetUserTables());
                oConn.ExecuteStatement("drop table pgtest");
            }
        }

        [Fact]
        public void OpenConnection_WithRole_ActsAsThatRole()
        {
            using (var oConn = new PGConnection())
            {
                Assert.True(oConn.OpenConnection("localhost", "summit", "summituser", TestSupport.Password, "summitreader"), oConn.LastError);
                // current_user names the role, so OpenConnection switched to summitreader after
                // logging in.
                Assert.Equal("summitreader", oConn.GetDataTable("select current_user as u").Rows[0]["u"]);
            }
        }

        [Fact]
        public void FailedStatementAndConnect_AreRecordedAndHandedOnWithoutThePassword()
        {
            using (var oCalls = new HandlerCalls())
            {
                using (var oConn = new PGConnection("localhost", "summit", "summituser", TestSupport.Password))
                {
                    // A failing statement gives -1, and LastError ends with the statement text.
                    Assert.Equal(-1, oConn.ExecuteStatement("select * from nosuchtable"));
                    Assert.EndsWith("select * from nosuchtable", oConn.LastError);
                    // The failing query gives null and keeps the exception; together with the
                    // statement above, that makes two handler calls.
                    Assert.Null(oConn.GetDataTable("select * from nosuchtable"));
                    Assert.NotNull(oConn.Exception);
                }
                // With the wrong password, the constructor's connect fails without throwing.
                var oFailed = new PGConnection("localhost", "summit", "summituser", "not-the-password");
                Assert.False(oFailed.Connected);
                Assert.NotEmpty(oFailed.LastError);
                // Three calls: the statement, the query and the failed connect; the successful
                // connect above added none.
                Assert.Equal(3, oCalls.Infos.Count);
                // The third info is the connection string with the password shown as five
                // asterisks.
                Assert.Contains("Password=*****", oCalls.Infos[2]);
                Assert.DoesNotContain("not-the-password", oCalls.Infos[2]);
            }
        }

        [Fact]
        public void PGHelper_ConvertsEachKindOfValue()
        {
            Assert.Equal("null", PGHelper.ConvertValueToStatement(null));
            Assert.Equal("null", PGHelper.ConvertValueToStatement(DBNull.Value));
            Assert.Equal("'O''Brien\n'", PGHelper.ConvertValueToStatement("O'Brien\r\n"));
            Assert.Equal(" now() ", PGHelper.ConvertValueToStatement("expression:now()"));
            Assert.Equal("2.5000", TestSupport.InGerman(() => PGHelper.ConvertValueToStatement(2.5m)));
            Assert.Equal("-42", PGHelper.ConvertValueToStatement(-42));
            Assert.Equal("to_date('20240305','YYYYMMDD')", PGHelper.ConvertValueToStatement(new DateTime(2024, 3, 5)));
            Assert.Equal("to_date('20240305','YYYYMMDD')", PGHelper.DateToString(new DateTime(2024, 3, 5)));
            try
            {
                // With both switches at their default, true becomes the quoted text '1'.
                Assert.Equal("'1'", PGHelper.ConvertValueToStatement(true));
                // With LogicAsBit off and LogicAsNumeric still on, false becomes a bare 0.
                PGHelper.LogicAsBit = false;
                Assert.Equal("0", PGHelper.ConvertValueToStatement(false));
                // With both switches off, the SQL keywords true and false are written.
                PGHelper.LogicAsNumeric = false;
                Assert.Equal("true", PGHelper.ConvertValueToStatement(true));
                Assert.Equal("false", PGHelper.ConvertValueToStatement(false));
            }
            finally
            {
                // Both switches are static and shared by every PGHelper caller, so they are reset
                // to true even when an assertion fails, and later tests get the defaults.
                PGHelper.LogicAsBit = true;
                PGHelper.LogicAsNumeric = true;
            }
            TestSupport.AssertRefusesIncomplete(PGHelper.CreateInsertString, PGHelper.CreateUpdateString);
        }
    }
}
