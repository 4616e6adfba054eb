using System;

namespace ObvaRo.Tools.SqlBase
{
    /// <summary>
    /// The shared handler that the connection classes pass their failures to instead of throwing.
    /// </summary>
    public static class ErrorSys
    {
        /// <summary>
        /// Set by the caller; gets the exception and the statement or connection string that
        /// failed. With none set, failures are only recorded by the connection class.
        /// </summary>
        public static Action<Exception, string> ExceptionHandler { get; set; }

        public static void InvokeExceptionHandler(Exception oException, string cInfo)
        {
            Action<Exception, string> oHandler = ExceptionHandler;
            if (oHandler != null)
            {
                try
                {
                    oHandler(oException, cInfo);
                }
                catch (Exception)
                {
                    // A failing handler must not throw back into the connection class.
                }
            }
        }
    }
}
