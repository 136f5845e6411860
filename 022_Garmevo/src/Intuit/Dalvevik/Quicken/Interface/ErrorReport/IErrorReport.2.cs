using System;
using System.Security.Permissions;
using System.Windows;
namespace Intuit.Dalvevik.Quicken.Interface.ErrorReport
{
    /// <summary>
    /// Callers pass a message together with one logType severity.
    /// </summary>
    public interface IErrorReport
    {
        void LogData(String LogString, logType log);
    }

    public interface IApplicationMainWindow
    {
        /// <summary>
        /// A raw native window handle, not a WPF Window.
        /// </summary>
        IntPtr MainWindow { get; set; }
    }

    /// <summary>
    /// Values are explicit, so reordering the members does not change their numbers.
    /// </summary>
    public enum logType
    {
        Error = 0,
        Info = 1,
        Warning = 2,
        Verbose = 3
    }
}
