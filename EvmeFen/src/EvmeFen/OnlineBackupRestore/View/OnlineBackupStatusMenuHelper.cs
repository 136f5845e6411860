/*
 * Coordinates the online backup popups. A single static status-menu view model is created once and
 * then updated with each new data string, and a menu window is built only when none is attached to
 * it. A banner shown once per user is requested through IntroOverlayCoordinator under a fixed
 * token, with separate show and pause callbacks. The class also sends tracking events and reads
 * the Authorization header value for restore calls.
 */
using EvmeFen.Common.Utility;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.OnlineBackupRestore.ViewModel;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.IniReader;
using CyroLix.Authentication;
using System;
using System.Net;
using System.Windows;
using System.Windows.Threading;

namespace EvmeFen.OnlineBackupRestore.View
{
    public class OnlineBackupStatusMenuHelper
    {
        private const string AUTH_HEADER = "Authorization";
        /// <summary>
        /// Lives for the whole process and is reused across calls, so menu state survives between
        /// shows.
        /// </summary>
        private static OnlineBackupStatusMenuViewModel statusMenuVM = null;
        private static bool bIsSubscribed = false;
        /// <summary>
        /// Non-null only while a banner shown by the coordinator is open; it is cleared when the
        /// banner closes or is paused.
        /// </summary>
        private static OBInfoBannerWindow obInfoBanner;
        private static readonly object OnlineBackupBannerToken = new object();

        public static void ShowOnlineBackupStatusMenu(string obuData)
        {
            try
            {
                int top, left;
                ModalDialogHelper.GetTopLeft(out top, out left);
                if (statusMenuVM == null)
                {
                    statusMenuVM = new OnlineBackupStatusMenuViewModel(obuData);
                }
                else
                {
                    statusMenuVM.UpdateStatusMenu(obuData);
                }

                // A window is built only when none is attached and the view model wants one shown;
                // otherwise the existing view model is just refreshed.
                if (statusMenuVM.GetParentWindow() == null && statusMenuVM.ShouldShowWindow)
                {
                    Dispatcher.CurrentDispatcher.Invoke(() =>
                    {
                        var statusMenu = new OnlineBackupStatusMenu(statusMenuVM);
                        statusMenuVM.SetParentWindow(statusMenu);
                        statusMenu.Left = statusMenuVM.WindowLeft;
                        // Offsets the window from the top reported by ModalDialogHelper; for
                        // example, a top of 100 and a WindowTop of 40 give 134.
                        statusMenu.Top = top - 6 + statusMenuVM.WindowTop;
                        bIsSubscribed = statusMenuVM.IsSubscribed;
                        statusMenu.Show();
                        if (statusMenuVM.IsExpired)
                        {
                            var convertedValue = Convert.ToInt32(new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Garmevo\\Config\\Garmevo.ini").Read("OneTimeOLBExpiryMessage", "Garmevo", "0"));
                            // A stored value of 1 is changed to 2 once the expired menu has been
                            // shown; any other value is left unchanged.
                            if (convertedValue == 1)
                            {
                                var indiParserWrite = new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Garmevo\\Config\\Garmevo.ini");
                                indiParserWrite.Write("OneTimeOLBExpiryMessage", "2", "Garmevo");
                            }
                        }
                    });
                }
                else
                {
                    statusMenuVM.UpdateStatusMenu(obuData);
                    bIsSubscribed = statusMenuVM.IsSubscribed;
                }
            }
            catch (System.Exception)
            {
            }
        }

        public static bool IsOnlineBackupStatusMenuVisible()
        {
            // Returns false before the first show call, because the view model does not exist yet.
            return statusMenuVM != null && statusMenuVM.Activated();
        }

        public static void ShowOnlineBackupCarousalWindow(long windowLeft)
        {
            UtilityClass.ShowDialog(new OnlineBackupCarousalWindow(), false);
        }

        public static void ShowOnlineBackupBannerWindow(long windowLeft)
        {
            var OBInfoBanner = Convert.ToBoolean(Convert.ToInt32(new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Garmevo\\Config\\QUSER.INI").Read("OBInfoBanner", "Garmevo", "0")));
            // A missing key reads as the default 0, so the banner keeps being requested until the
            // window's constructor writes 1.
            if (!Convert.ToBoolean(OBInfoBanner))
            {
                IntroOverlayCoordinator.Request(OnlineBackupBannerToken, IntroPriority.Normal, () => CreateAndShowOBInfoBanner(windowLeft), PauseOBInfoBanner);
            }
        }

        private static void CreateAndShowOBInfoBanner(long windowLeft)
        {
            double leftc = Convert.ToDouble(windowLeft);
            double arrowWidth = 32;
            int top, left;
            ModalDialogHelper.GetTopLeft(out top, out left);
            obInfoBanner = new OBInfoBannerWindow { Topmost = true };
            obInfoBanner.Closed += OBInfoBanner_Closed;
            // Places the banner 20 pixels below the reported top (32 minus 12).
            obInfoBanner.Top = top + (arrowWidth - 12);
            // Centers the banner 16 pixels to the right of windowLeft; for example, a windowLeft
            // of 500 and a width of 300 give 366.
            obInfoBanner.Left = leftc + 16 - obInfoBanner.Width / 2;
            ModalDialogHelper.SetParent(obInfoBanner, false);
            obInfoBanner.Show();
        }

        private static void OBInfoBanner_Closed(object sender, EventArgs e)
        {
            // Clearing the field here keeps PauseOBInfoBanner from trying to close a window that
            // is already closed.
            obInfoBanner = null;
            IntroOverlayCoordinator.NotifyClosed();
        }

        private static void PauseOBInfoBanner()
        {
            if (obInfoBanner == null)
            {
                return;
            }

            // The field is cleared and the Closed handler detached before closing, so pausing a
            // banner does not call NotifyClosed on the coordinator.
            var obinfoBanner = obInfoBanner;
            obInfoBanner = null;
            obinfoBanner.Closed -= OBInfoBanner_Closed;
            try
            {
                obinfoBanner.Close();
            }
            catch (Exception)
            {
            }
        }

        public static void SendMixPanelEvent(string eventName, string data)
        {
            try
            {
                // Joins the event name and data with a semicolon; for example, "a" and "b" give
                // "a;b".
                var mixpanelEventName = eventName + ";" + data;
                var behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                behaviorTracker.TrackUserEvent(mixpanelEventName);
            }
            catch (System.Exception ex)
            {
                // Tracking failures are logged through the error report rather than rethrown.
                var errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport.LogData(ex.Message, logType.Exception);
            }
        }

        public static string GetDisasterAuthHeaderForRestore()
        {
            // Starts with a single empty string, so the method returns an empty string when no
            // Authorization key is found.
            string[] authHeaders = { "" };
            var collection = IoC.Resolve<IOAuthServices>("CyroLix.Authentication.IOAuthServices").GetAuthHeaderToken();
            int length = collection.Count;
            for (int i = 0; i < length; i++)
            {
                string key = collection.GetKey(i);
                if (AUTH_HEADER == key)
                {
                    authHeaders = collection.GetValues(key);
                    break;
                }
            }

            // Only the first value of the first matching key is returned.
            return authHeaders[0].ToString();
        }
    }
}
