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
        Verbose = 3,

        // The other spellings callers use, each with the severity its name says; names that say
        // none are written as Info, as the log writer does with values it does not know.
        logError = Error, ERROR = Error, eError = Error, LogTypeError = Error, LOGTYPE_ERROR = Error,
        logTypeERROR = Error, TYPE_ERROR = Error, QWLogError = Error, exErrLogError = Error, ERRORLOG = Error,
        MAJOR_ERROR = Error, EXCEPTION = Error, Exception = Error, OnUnhandledException = Error,
        defect = Error, StackTrace = Error, INFO_ERROR_GENERAL = Error,
        logInfo = Info, INFO = Info, Information = Info, Informational = Info, eInformation = Info,
        logTypeInfo = Info, Normal = Info, normal = Info, eStandard = Info, log = Info, FILE = Info,
        File = Info, LTFile = Info, Follow = Info, OtherLog = Info, ALL = Info, Always = Info, On = Info,
        Operation = Info, NONETWORK = Info, ConnectivityLog = Info, PersistentData = Info,
        SYSTEMLOG = Info, quicken = Info, NONAME = Info, LOG_MESSAGEBOX = Info, DialogBoxLog = Info,
        logWarning = Warning, WARNING = Warning, LogTypeWarning = Warning,
        logVerbose = Verbose, VERBOSE = Verbose, debug = Verbose, Debug = Verbose, DEBUG = Verbose,
        Diagnostic = Verbose, Diag = Verbose, DEV = Verbose
    }

    public static class ErrorReportExtensions
    {
        /// <summary>
        /// The one-argument form callers use: the message is logged as an Error.
        /// </summary>
        public static void LogData(this IErrorReport errorReport, string LogString)
        {
            errorReport.LogData(LogString, logType.Error);
        }
    }
}
