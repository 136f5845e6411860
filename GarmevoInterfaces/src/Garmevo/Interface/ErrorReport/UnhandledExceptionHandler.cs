using System;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using System.Security.Principal;

namespace Garmevo.Interface.ErrorReport
{
    /// <summary>
    /// Static crash hook that records the last unhandled managed exception in a single local file,
    /// then lets the process die.
    /// </summary>
    public static class UnhandledExceptionHandler
    {
        private const string UnhandledAppDomainException = "An unhandled exception event invoked in the Application Domain";
        /// Hooks the handler into AppDomain.CurrentDomain.UnhandledException.
        public static void Initialize()
        {
            // Handlers are not deduplicated, so calling this twice writes the crash file twice per
            // crash.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledAppDomainExceptionHandler);

        }
        public static void UnInitialize()
        {
            //Using try catch to suppress cases of AccessViolation and NegativeArraySize exceptions which we observed while uninstallation dueto KBC_ENABLED was causing issues.
            try
            {
                // Removal works with a fresh delegate because delegates compare equal by target
                // and method; removing one that was never added does nothing.
                AppDomain.CurrentDomain.UnhandledException -= new UnhandledExceptionEventHandler(UnhandledAppDomainExceptionHandler);
            }
            catch (Exception)
            {
                //Suppressing the Exception
            }
        }
        public static void ShutdownAppGracefully()
        {
            // Kill ends the process at once, so no shutdown events, finally blocks or pending
            // writes run after this.
            Process currentProcess = Process.GetCurrentProcess();
            currentProcess.Kill();
        }

        /// Unhanded Thread Exception handler (Thread delegate entrypoint signature)
        private static void UnhandledAppDomainExceptionHandler(Object sender, UnhandledExceptionEventArgs e)
        {
            // Non-Exception throwables (possible from other languages) are wrapped so the rest of
            // the path always has an Exception.
            Exception ex = e.ExceptionObject as Exception ??
                            new ApplicationException("Unhandled Thread Exception (not System.Exception based); " +
                                                   e.ExceptionObject);
            UniversalUnhandledExceptionHandler(UnhandledAppDomainException, ex);
        }

        /// Universal, internal handler.
        /// Writes the exception to the crash file and rethrows it.
        private static void UniversalUnhandledExceptionHandler(String sourceInformation, Exception exception)
        {
            try
            {
                // ApplicationData is the roaming profile folder, despite the variable name.
                string localApplicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                string logFileDirectory = $"{localApplicationDataPath}\\Garmevo\\Data\\UsageSummary\\CrashUserTracking\\";
                string logFileName = $"{logFileDirectory}{"managed.crash"}";

                // Only the latest crash is kept; Delete does nothing when the file is absent.
                File.Delete(logFileName);
                // If the directory does not exist this throws, the catch swallows it, and no crash
                // file is written.
                using (StreamWriter writer = new StreamWriter(logFileName))
                {
                    writer.WriteLine(exception);
                }
            }
            catch (Exception)
            {
                // Nothing to do, keep going to throw
            }
            finally
            {
                // IMPORTANT NOTE: NO LOGGING HERE!
                // We rethrow the exception so that dump capture will happen.
                // Then we want to just let the app crash.  Anything else can wreak
                // havoc, for example if you are trying to call a COM object while
                // shutting the app down, the app will fail to properly shutdown
                // because it will be deadlocked in an RPC call.
                throw exception;
            }
        }
        private static void LogAndShowExceptionMessage(string errorMessage, logType logType)
        {
            // Resolves the error reporter by its registered name string, which must match
            // IErrorReport_Field.name.
            IoC.Resolve<IErrorReport>(IErrorReport_Field.name).LogData(errorMessage, logType);
        }
    }

    public class IErrorReport_Field
    {
        /// <summary>
        /// Registration key used with IoC.Resolve; it must stay identical to the name used when
        /// registering.
        /// </summary>
        public const string name = "Garmevo.Interface.ErrorReport.IErrorReport";

    }
}
