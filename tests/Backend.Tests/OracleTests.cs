/*
 * Checks the Oracle connection string, a connect attempt where no server answers, and OraHelper's
 * value conversions, so no running Oracle database is needed. Connection strings are parsed back
 * with the provider's OracleConnectionStringBuilder so that each key can be checked on its own.
 * The connect test also checks what the error handler is given.
 */
using System;
using ObvaRo.Tools.Oracle;
using ObvaRo.Tools.SqlBase;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace Backend.Tests
{
    public class OracleTests
    {
        [Fact]
        public void BuildConnectionString_PutsTheDescriptorWithTheDefaultPortIntoTheDataSource()
        {
            // The role is empty. Reading the string back with the provider's own builder lets the
            // data source, user, password and pool size be checked key by key.
            var oBuilder = new OracleConnectionStringBuilder(OraHelper.BuildConnectionString("dbhost", "XE", "scott", "tiger", ""));
            Assert.StartsWith("(DESCRIPTION=", oBuilder.DataSource);
            Assert.Contains("(HOST=dbhost)", oBuilder.DataSource);
            // No port is given, so the default 1521 goes into the descriptor; the host and XE go
            // in as HOST and SID.
            Assert.Contains("(PORT=1521)", oBuilder.DataSource);
            Assert.Contains("(SID=XE)", oBuilder.DataSource);
            Assert.Equal("scott", oBuilder.UserID);
            Assert.Equal("tiger", oBuilder.Password);
            // The pool is capped at 20 connections.
            Assert.Equal(20, oBuilder.MaxPoolSize);
        }

        [Fact]
        public void ConnectWhereNothingListens_TriesTheServerAndHandsOnNoPassword()
        {
            using (var oCalls = new HandlerCalls())
            {
                var oConn = new OraConnection("127.0.0.1", "XE", "scott", "tiger");
                Assert.False(oConn.Connected);
                Assert.NotEmpty(oConn.LastError);
                // The descriptor is used as given, so the failure is about reaching the server,
                // not about looking up an alias name.
                Assert.DoesNotContain("Cannot find alias", oConn.LastError);
                string cInfo = Assert.Single(oCalls.Infos);
                Assert.Contains("(HOST=127.0.0.1)", cInfo);
                // There is exactly one handler call; its info shows the host but not the password
                // tiger.
                Assert.DoesNotContain("tiger", cInfo);
            }
        }

        [Fact]
        public void OraHelper_ConvertsEachKindOfValue()
        {
            Assert.Equal("null", OraHelper.ConvertValueToStatement(null));
            Assert.Equal("null", OraHelper.ConvertValueToStatement(DBNull.Value));
            // The quote is doubled and \r\n becomes \n.
            Assert.Equal("'O''Brien\n'", OraHelper.ConvertValueToStatement("O'Brien\r\n"));
            Assert.Equal(" sysdate ", OraHelper.ConvertValueToStatement("expression:sysdate"));
            Assert.Equal("2.5000", TestSupport.InGerman(() => OraHelper.ConvertValueToStatement(2.5m)));
            Assert.Equal("42", OraHelper.ConvertValueToStatement(42u));
            // Dates go in as to_date with the digits yyyyMMdd and the matching mask, here
            // 20240305.
            Assert.Equal("to_date('20240305','YYYYMMDD')", OraHelper.ConvertValueToStatement(new DateTime(2024, 3, 5)));
            Assert.Equal("1", OraHelper.ConvertValueToStatement(true));
            Assert.Equal("0", OraHelper.ConvertValueToStatement(false));
            Assert.Equal("to_date('20240305','YYYYMMDD')", OraHelper.DateToString(new DateTime(2024, 3, 5)));
            // Port 0 falls back to 1521, and the string ends with the user and password keys.
            string cManual = OraHelper.BuildConnectionStringMan("dbhost", 0, "XE", "scott", "tiger");
            Assert.Contains("(PORT=1521)", cManual);
            Assert.EndsWith("User Id=scott;Password=tiger;", cManual);
            TestSupport.AssertRefusesIncomplete(OraHelper.CreateInsertString, OraHelper.CreateUpdateString);
        }
    }
}
