/*
 * Declares a holder for the main-window handle and a logger that takes a message with one of four
 * severity levels, where Error is 0.
 */
using System;

namespace Garmevo.Interface.ErrorReport
{
    public interface IApplicationMainWindow
    {
        IntPtr MainWindow { get; set; }
    }
    public interface IErrorReport
    {
        void LogData(string LogString, logType log);
    }

    public enum logType
    {
        Error,
        Info,
        Warning,
        Verbose
    }
}
