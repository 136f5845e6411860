// Stands in for the EO.WebBrowser library: its process-wide exception notice (EO.Base.Runtime).
using System;

namespace EO.Base
{
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception errorException)
        {
            ErrorException = errorException;
        }

        public Exception ErrorException { get; private set; }
    }

    public delegate void ExceptionEventHandler(object sender, ExceptionEventArgs e);

    /// <summary>
    /// Raises Exception when told of an error no page handled; there is no engine to raise it by itself.
    /// </summary>
    public static class Runtime
    {
        public static event ExceptionEventHandler Exception;

        public static void RaiseException(System.Exception errorException)
        {
            Exception?.Invoke(null, new ExceptionEventArgs(errorException));
        }
    }
}
