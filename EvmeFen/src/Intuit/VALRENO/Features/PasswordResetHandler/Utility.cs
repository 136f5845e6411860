/*
 * Opens the password-reset windows as modal dialogs and sends tracking events, resolving each
 * service from the IoC container by name. LaunchDialog and LaunchTxnPwdResetDialog build a
 * DatafilePasswordMainWindow and hand it to ShowDialog. ShowDialog registers the window with the
 * app manager, calls DimWindow around the modal loop and clears the registration afterwards. Every
 * method catches exceptions from its body and logs them as "Class::Method - message" instead of
 * rethrowing, so callers are not told that a dialog or event failed.
 */
using System;
using System.Reflection;
using System.Windows;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.VALRENO.Features.PasswordResetHandler.Views.Base;

namespace Intuit.VALRENO.Features.PasswordResetHandler
{
    internal class Utility
    {
        /// <summary>
        /// Maps the option to a window: QuestionAnswer and Otp open it at its own size, and None
        /// opens it at 700 by 500. Any other value leaves dlgToLaunch null, so nothing is shown.
        /// </summary>
        public static void LaunchDialog(PasswordResetOption type)
        {
            try
            {
                Window dlgToLaunch = null;
                switch (type)
                {
                    case PasswordResetOption.QuestionAnswer:
                        dlgToLaunch = new DatafilePasswordMainWindow(PasswordResetOption.QuestionAnswer);
                        break;
                    case PasswordResetOption.Otp:
                        dlgToLaunch = new DatafilePasswordMainWindow(PasswordResetOption.Otp);
                        break;
                    case PasswordResetOption.None:
                        dlgToLaunch = new DatafilePasswordMainWindow(PasswordResetOption.None)
                        {
                            Width = 700,
                            Height = 500
                        };
                        break;
                }
                if (dlgToLaunch != null)
                {
                    ShowDialog(dlgToLaunch);
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(MethodBase.GetCurrentMethod().DeclaringType.Name + "::" + MethodBase.GetCurrentMethod().Name + " - " + ex.Message, logType.Normal);
            }
        }

        /// <summary>
        /// Uses the parameterless window constructor at a fixed size of 700 by 500.
        /// </summary>
        public static void LaunchTxnPwdResetDialog()
        {
            Window dlgToLaunch = null;
            try
            {
                dlgToLaunch = new DatafilePasswordMainWindow()
                {
                    Width = 700,
                    Height = 500
                };
                if (dlgToLaunch != null)
                {
                    ShowDialog(dlgToLaunch);
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(MethodBase.GetCurrentMethod().DeclaringType.Name + "::" + MethodBase.GetCurrentMethod().Name + " - " + ex.Message, logType.Normal);
            }
        }

        /// <summary>
        /// Sent through TrackNoPreferenceEvent. TrackAlwaysEvent below uses the tracker's
        /// TrackAlwaysEvent instead and adds no prefix.
        /// </summary>
        public static void TrackEvent(string eventData)
        {
            try
            {
                IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker").TrackNoPreferenceEvent(
                    StringConstants.DatafilePasswordRemover + eventData);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(MethodBase.GetCurrentMethod().DeclaringType.Name + "::" + MethodBase.GetCurrentMethod().Name + " - " + ex.Message, logType.Normal);
            }

        }

        public static void TrackAlwaysEvent(string eventData)
        {
            try
            {
                IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker").TrackAlwaysEvent(eventData);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(MethodBase.GetCurrentMethod().DeclaringType.Name + "::" + MethodBase.GetCurrentMethod().Name + " - " + ex.Message, logType.Normal);
            }
        }

        /// <summary>
        /// The order matters. EnsureHandle creates the native handle before the window is shown, so
        /// the app manager can register it as its managed child. ShowDialog then blocks until the
        /// user closes the window, and only after that is DimWindow(true) called and the child
        /// cleared with IntPtr.Zero. If any step throws, the steps after it are skipped and only
        /// the log entry is written.
        /// </summary>
        private static void ShowDialog(Window windowToShow)
        {
            try
            {
                var iAppMgr = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
                iAppMgr.SetManagedChildWindow(new System.Windows.Interop.WindowInteropHelper(windowToShow).EnsureHandle());
                iAppMgr.DimWindow(false);
                ModalDialogHelper.SetParent(windowToShow);
                windowToShow.ShowDialog();
                iAppMgr.DimWindow(true);
                iAppMgr.SetManagedChildWindow(IntPtr.Zero);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(MethodBase.GetCurrentMethod().DeclaringType.Name + "::" + MethodBase.GetCurrentMethod().Name + " - " + ex.Message, logType.Normal);
            }
        }
    }
}
