/*
 * Routes unhandled exceptions from the WPF dispatcher, the WinForms UI thread and the AppDomain
 * into one handler that formats a report, writes it through the IErrorReport registered in the IoC
 * container, and then kills the process. Initialize must run first so the handlers are attached
 * and the application is remembered for ShutdownAppGracefully, and Uninitialize detaches them
 * again. Every path through the shared handler ends in process termination.
 */
using System;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace ObviLio.ExceptionHandler
{
	internal static class UnhandledExceptionHandler
	{
		#region Private Const Strings

		private const string UnhandledAppDomainException =
				"An unhandled exception event invoked in the Application Domain";

		private const string UnhandledThreadException =
				"An unhandled exception event invoked in the Thread Execution";

		private const string UnhandledDispatcherException =
				"An unhandled exception event invoked in the Dispatcher Execution";

		#endregion

		 #region Private Fields

		private static System.Windows.Application currentApplication;

		#endregion

		#region public methods

		internal static void Initialize(Application wpfApplication)
		{
			currentApplication = wpfApplication;
		
			// The dispatcher unhandled exception event does not currently catch all GUI thread exceptions.  Especially exceptions
			// that occur in Storyboard animation handlers.  WinForms applications only use the thread and appdomain event handlers
			// so I'm wary of abandoning the SetUnhandledExceptionMode method in favor of just the Dispatcher UI event.
			wpfApplication.DispatcherUnhandledException += UnhandledDispatcherExceptionHandler;
			// With CatchException, exceptions on the WinForms UI thread are raised as
			// Application.ThreadException instead of reaching the AppDomain handler.
			System.Windows.Forms.Application.SetUnhandledExceptionMode(System.Windows.Forms.UnhandledExceptionMode.CatchException, true);
			AppDomain.CurrentDomain.UnhandledException += UnhandledAppDomainExceptionHandler;
			System.Windows.Forms.Application.ThreadException += UnhandledThreadExceptionHandler;
		}

		internal static void Uninitialize()
		{
			try
			{
				// The null check lets Uninitialize run even if Initialize never did, and removing
				// the AppDomain and ThreadException handlers does nothing when they were never
				// attached.
				if (currentApplication != null)
				{
					currentApplication.DispatcherUnhandledException -= UnhandledDispatcherExceptionHandler;	
				}

				AppDomain.CurrentDomain.UnhandledException -= UnhandledAppDomainExceptionHandler;
				System.Windows.Forms.Application.ThreadException -= UnhandledThreadExceptionHandler;
			}
			catch (Exception)
			{
			}
		}

		internal static void ShutdownAppGracefully()
		{
			if (currentApplication != null)
			{
				// Exits with code 0, and the process is killed instead when no application was
				// recorded.
				currentApplication.Shutdown(0);
			}
			else
			{
				System.Diagnostics.Process.GetCurrentProcess().Kill();
			}
		}
		#endregion

		#region private methods

		private static void UnhandledDispatcherExceptionHandler(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			UniversalUnhandledExpectionHandler(UnhandledDispatcherException, e.Exception);
		}

		private static void UnhandledThreadExceptionHandler(object sender, ThreadExceptionEventArgs e)
		{
			UniversalUnhandledExpectionHandler(UnhandledThreadException, e.Exception);
		}

		private static void UnhandledAppDomainExceptionHandler(object sender, UnhandledExceptionEventArgs e)
		{
			// ExceptionObject is typed as object and need not derive from Exception, so any other
			// value is wrapped in an ApplicationException whose message includes its string form.
			var ex =
				e.ExceptionObject as Exception ??
				new ApplicationException(
					"Unhandled Thread Exception (not System.Exception based); " +
						e.ExceptionObject);

			UniversalUnhandledExpectionHandler(UnhandledAppDomainException, ex);
		}

		/// <summary>
		/// method to log the Quicken unhandled exception to error Report.
		/// </summary>
		private static void UniversalUnhandledExpectionHandler(string sourceInformation, Exception exception)
		{
			try
			{
				// Don't allow any exceptions to be thrown to make sure we always attempt to say goodbye to the user
				// gracefully even if we caught an exception we didn't know about.  
				try 
				{
					#region Known Exceptions

					// The match uses the exact runtime type, so an inner exception derived from
					// ApplicationException falls through to the unknown-exception branch.
					if (exception.InnerException != null && exception.InnerException.GetType() == typeof(ApplicationException))
					{
						var knownExceptionText = new StringBuilder(100);
						knownExceptionText.AppendLine("Quicken known exceptions handled. Gracefully shutting down Quicken.");
						knownExceptionText.AppendLine("Exception details:");
						knownExceptionText.AppendLine(exception.InnerException.ToString());

						LogAndShowExceptionMessage(knownExceptionText.ToString(), logType.Error);
						// The finally block still runs after this return, so the process is killed
						// even though a shutdown was requested.
						ShutdownAppGracefully();
						return;
					}
					#endregion

					#region Unknown Exceptions
					// Unknown Exceptions
					var exceptionText = new StringBuilder(100);
					exceptionText.AppendLine(sourceInformation);
					exceptionText.AppendLine("Exception details:");
					exceptionText.AppendLine(exception.ToString());
					exceptionText.AppendLine();
					exceptionText.AppendLine("Forcefully terminating application.");

					LogAndShowExceptionMessage(exceptionText.ToString(), logType.Error);
					#endregion
				}
				catch (Exception ex)
				{
					#region General Exception Handler

					// Reached when formatting or logging above throws, in which case the handler's
					// own exception is reported instead of the original one.
					var handlerExceptionText = new StringBuilder(100);
					handlerExceptionText.AppendLine(sourceInformation);
					handlerExceptionText.AppendLine("Exception caught in handler....");
					handlerExceptionText.AppendLine(ex.ToString());
					handlerExceptionText.AppendLine();
					handlerExceptionText.AppendLine("Forcefully terminating application.");
					LogAndShowExceptionMessage(handlerExceptionText.ToString(), logType.Error);

					#endregion
				}
			}
			finally
			{
				#region Kill The Application

				// Kill runs on every path, including the known-exception return, and WaitForExit
				// gives the termination up to 5000 milliseconds to finish.
				System.Diagnostics.Process.GetCurrentProcess().Kill();
				System.Diagnostics.Process.GetCurrentProcess().WaitForExit(5000);

				#endregion
			}
		}
		#endregion

		#region private methods

		private static void LogAndShowExceptionMessage(string errorMessage, logType logType)
		{
			// The key matches the one under which ContainerConfig registers ErrorReportHandler, so
			// the text ends up in that handler's log file.
			var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
			errorReport.LogData(errorMessage, logType);
		}
		#endregion
	}
}
