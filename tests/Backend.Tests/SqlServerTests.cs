/*
 * Checks SQL Server's connection class without a server, along with SqlServerHelper's conversions.
 * The connect test aims at port 1 on the local machine, where nothing is expected to listen, and
 * uses a short timeout so the failure comes fast. The test also expects the failure to be recorded
 * on the connection and handed to the handler with the connection string.
 */
using System;
using ObvaRo.Tools.SqlBase;
using ObvaRo.Tools.SqlServer;
using Xunit;

namespace Backend.Tests
{
    public class SqlServerTests
    {
        [Fact]
        public void ConnectToAClosedPort_GivesFalseAndCallsTheHandler()
        {
            using (var oCalls = new HandlerCalls())
            {
                var oConn = new SqlServerConnection();
                // Connect Timeout=5 is appended to the built string, so the attempt gives up after
                // five seconds.
                string cConnString = oConn.BuildConnectionString("tcp:127.0.0.1,1", "summit", "summituser", "secret", "") + ";Connect Timeout=5";
                Assert.False(oConn.Connect(cConnString));
                Assert.False(oConn.Connected);
                Assert.NotEmpty(oConn.LastError);
                Assert.NotNull(oConn.Exception);
                // The handler's info is exactly the connection string passed to Connect.
                Assert.Equal(new[] { cConnString }, oCalls.Infos);
            }
        }

        [Fact]
        public void SqlServerHelper_ConvertsEachKindOfValue()
        {
            Assert.Equal("null", SqlServerHelper.ConvertValueToStatement(null));
            Assert.Equal("null", SqlServerHelper.ConvertValueToStatement(DBNull.Value));
            Assert.Equal("'O''Brien'", SqlServerHelper.ConvertValueToStatement("O'Brien"));
            // The expression: text goes in unquoted, with a space on each side.
            Assert.Equal(" getdate() ", SqlServerHelper.ConvertValueToStatement("expression:getdate()"));
            Assert.Equal("2.5000", TestSupport.InGerman(() => SqlServerHelper.ConvertValueToStatement(2.5m)));
            Assert.Equal("42", SqlServerHelper.ConvertValueToStatement((short)42));
            // Dates use convert with style 112, the yyyymmdd form, so 2024-03-05 becomes
            // '20240305'.
            Assert.Equal("convert(datetime,'20240305',112)", SqlServerHelper.ConvertValueToStatement(new DateTime(2024, 3, 5)));
            Assert.Equal("1", SqlServerHelper.ConvertValueToStatement(true));
            Assert.Equal("0", SqlServerHelper.ConvertValueToStatement(false));
            // A SqlStringExpression goes in as its raw text, without quotes or escaping.
            Assert.Equal("isnull(a, 0) + 1", SqlServerHelper.ConvertValueToStatement(new SqlStringExpression("isnull(a, 0) + 1")));
            Assert.Equal("convert(datetime,'20240305',112)", SqlServerHelper.DateToString(new DateTime(2024, 3, 5)));
            // A null DateTime? gives the SQL keyword null.
            Assert.Equal("null", SqlServerHelper.DateToString((DateTime?)null));
            // Each field is qualified with the table name and double quoted, the pairs are joined
            // by ", ", and the where text follows after a space.
            Assert.Equal("update t set t.\"a\" = 1, t.\"b\" = 'x' where id = 1", SqlServerHelper.CreateUpdateString("t", new ValuesList { new NamedValue("a", 1), new NamedValue("b", "x") }, "where id = 1"));
            TestSupport.AssertRefusesIncomplete(SqlServerHelper.CreateInsertString, SqlServerHelper.CreateUpdateString);
        }
    }
}
