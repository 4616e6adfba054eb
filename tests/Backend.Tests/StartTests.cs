/*
 * Captures console output while Functions.Start runs and checks the greeting, the masked password
 * and the connection message.
 */
using System;
using System.IO;
using Xunit;

namespace Backend.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_GreetsMasksThePasswordAndOpensTheConnection()
        {
            var oOut = new StringWriter();
            TextWriter oOld = Console.Out;
            Console.SetOut(oOut);
            try
            {
                Functions.Start();
            }
            finally
            {
                // Restored in finally so later tests write to the real console even when Start
                // throws.
                Console.SetOut(oOld);
            }
            string cText = oOut.ToString();
            Assert.StartsWith("Hello x#!", cText);
            Assert.Contains("Password=***", cText);
            Assert.DoesNotContain(TestSupport.Password, cText);
            Assert.Contains("Connection open", cText);
        }
    }
}
