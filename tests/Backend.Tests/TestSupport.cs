using System;
using System.Collections.Generic;
using System.Globalization;
using ObvaRo.Tools.SqlBase;
using Xunit;

// ErrorSys.ExceptionHandler and PGHelper's flags are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests
{
    /// <summary>
    /// Records what the connection classes hand to ErrorSys while it is alive.
    /// </summary>
    internal sealed class HandlerCalls : IDisposable
    {
        public readonly List<string> Infos = new List<string>();

        public HandlerCalls()
        {
            ErrorSys.ExceptionHandler = (oException, cInfo) => Infos.Add(cInfo);
        }

        public void Dispose()
        {
            ErrorSys.ExceptionHandler = null;
        }
    }

    internal static class TestSupport
    {
        public const string Password = "<password>";

        /// <summary>
        /// Runs the conversion under a culture whose decimal separator is a comma.
        /// </summary>
        public static string InGerman(Func<string> fnConvert)
        {
            CultureInfo oOld = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                return fnConvert();
            }
            finally
            {
                CultureInfo.CurrentCulture = oOld;
            }
        }

        /// <summary>
        /// No table, no values and no where give an ArgumentException.
        /// </summary>
        public static void AssertRefusesIncomplete(Func<string, ValuesList, string> fnInsert, Func<string, ValuesList, string, string> fnUpdate)
        {
            var oValues = new ValuesList { new NamedValue("a", 1) };
            Assert.Throws<ArgumentException>(() => fnInsert("", oValues));
            Assert.Throws<ArgumentException>(() => fnInsert("t", new ValuesList()));
            Assert.Throws<ArgumentException>(() => fnUpdate(null, oValues, "where a = 1"));
            Assert.Throws<ArgumentException>(() => fnUpdate("t", new ValuesList(), "where a = 1"));
            Assert.Throws<ArgumentException>(() => fnUpdate("t", oValues, ""));
        }
    }
}
