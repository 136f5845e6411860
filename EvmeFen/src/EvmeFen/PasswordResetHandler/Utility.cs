using System;

using Garmevo.Interface;
using ErrorReport = Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace EvmeFen.PasswordResetHandler
{
    /// <summary>
    /// Static helpers that open the password reset dialog, record usage events and log failures for
    /// this feature.
    /// </summary>
    internal class Utility
    {
        /// <summary>
        /// Opens the dialog for the chosen reset option and returns only after the dialog closes.
        /// Errors are logged and not rethrown, so callers never see an exception from here.
        /// </summary>
        public static void LaunchDialog(PasswordResetOption type)
        {
            try
            {
                System.Windows.Window windowView = null;

                switch (type)
                {
                    case PasswordResetOption.QuestionAnswer:
                        {
                            windowView = new Views.Base.DatafilePasswordMainWindow(PasswordResetOption.QuestionAnswer);
                            break;
                        }
                    case PasswordResetOption.Otp:
                        {
                            windowView = new Views.Base.DatafilePasswordMainWindow(PasswordResetOption.Otp);
                            break;
                        }
                    case PasswordResetOption.Email:
                        {
                            windowView = new Views.Base.DatafilePasswordMainWindow(PasswordResetOption.Email);
                            break;
                        }
                    case PasswordResetOption.None:
                        {
                            // Only the option-choice page gets a fixed 700x500 size. The other
                            // options keep the window's own sizing.
                            windowView = new Views.Base.DatafilePasswordMainWindow(PasswordResetOption.None)
                            {
                                Width = 700,
                                Height = 500
                            };
                            break;
                        }
                }

                // Stays null only for a value outside the four handled cases, and then no dialog
                // is shown.
                if (windowView != null)
                {
                    ShowDialog(windowView);
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace.
                IoC.Resolve<ErrorReport.IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData($"Utility::LaunchDialog - {ex.Message}", ErrorReport.logType.Operation);
            }
        }

        /// <summary>
        /// Opens the dialog in transaction mode, which uses the parameterless window constructor.
        /// </summary>
        public static void LaunchTxnPwdResetDialog()
        {
            System.Windows.Window windowView = null;

            try
            {
                windowView = new Views.Base.DatafilePasswordMainWindow()
                {
                    Width = 700,
                    Height = 500
                };
                if (windowView != null)
                {
                    ShowDialog(windowView);
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<ErrorReport.IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData($"Utility::LaunchTxnPwdResetDialog - {ex.Message}", ErrorReport.logType.Operation);
            }
        }

        /// <summary>
        /// Every event name gets the feature prefix. For example, Tracking_Started is sent as
        /// "dpwr:started".
        /// </summary>
        public static void TrackEvent(string eventData)
        {
            try
            {
                Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker tracker = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                tracker.TrackNoPreferenceEvent(StringConstants.DatafilePasswordRemover + eventData);
            }
            catch (Exception ex)
            {
                IoC.Resolve<ErrorReport.IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData($"Utility::TrackEvent - {ex.Message}", ErrorReport.logType.Operation);
            }
        }

        /// <summary>
        /// Same as TrackEvent, but goes through TrackAlwaysEvent instead of TrackNoPreferenceEvent.
        /// </summary>
        public static void TrackAlwaysEvent(string eventData)
        {
            try
            {
                Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker tracker = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                tracker.TrackAlwaysEvent(StringConstants.DatafilePasswordRemover + eventData);
            }
            catch (Exception ex)
            {
                IoC.Resolve<ErrorReport.IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData($"Utility::TrackAlwaysEvent - {ex.Message}", ErrorReport.logType.Operation);
            }
        }

        /// <summary>
        /// The order matters. The app manager is told about the child window and dims the main
        /// window before the modal loop starts, and both are undone only after ShowDialog returns.
        /// </summary>
        private static void ShowDialog(System.Windows.Window windowToShow)
        {
            try
            {
                Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager appMgr = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");

                appMgr.SetManagedChildWindow(new System.Windows.Interop.WindowInteropHelper(windowToShow).EnsureHandle());
                appMgr.DimWindow(false);

                Garmevo.Capabilities.Helper.ModalDialogHelper.SetParent(windowToShow, true);

                // Blocks until the user closes the dialog.
                windowToShow.ShowDialog();

                // Runs only if ShowDialog returned normally. If an exception is thrown earlier,
                // the catch below logs it and these two calls are skipped.
                appMgr.DimWindow(true);
                appMgr.SetManagedChildWindow(IntPtr.Zero);
            }
            catch (Exception ex)
            {
                IoC.Resolve<ErrorReport.IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData($"Utility::ShowDialog - {ex.Message}", ErrorReport.logType.Operation);
            }
        }
    }
}
