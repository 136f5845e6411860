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
    /// Exception tells of an error no page handled; with no engine, nothing raises it.
    /// </summary>
    public static class Runtime
    {
        public static event ExceptionEventHandler Exception;
    }
}
