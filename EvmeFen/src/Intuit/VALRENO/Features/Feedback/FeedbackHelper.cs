/*
 * Opens the modal feedback window after checking connectivity. Before that it asks the app manager
 * to collect logs and saves a JPEG of the main window's client area into a Feedback folder under
 * the roaming application data folder. The two user32 imports turn the client rectangle into
 * screen coordinates for the capture. DimWindow is called with false before the dialog and with
 * true after it, and the whole Feedback folder is deleted once the dialog closes.
 */
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using CyroLix.Authentication;
using CyroLix.Authentication;
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace EvmeFen.Feedback
{
    public static class FeedbackHelper
    {

        #region Private Variables

        /// <summary>
        /// Mirrors the Win32 RECT layout, four ints in left, top, right, bottom order, as
        /// GetClientRect fills it.
        /// </summary>
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll")]
        public static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        public static extern bool ClientToScreen(IntPtr hWnd, ref System.Drawing.Point lpPoint);

        #endregion


        #region Public Methods


        /// <summary>
        /// Screenshot is taken before the dialog opens so it shows the main window rather than the
        /// feedback window. userData (what the opener hands in, e.g. "online_backup") goes with the
        /// message sent.
        /// </summary>
        public static void ShowFeedbackDialog(string userData, int indexCategory, bool showBack)
        {
            IAuthenticationServices authentication = IoC.Resolve<IAuthenticationServices>(
              "Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
            // Without connectivity the user sees a message and nothing else happens: no log
            // collection, no screenshot and no window.
            if (!authentication.IsConnectedToInternet())
            {
                MessageBox.Show("Please check your internet connection and try again", "Quicken", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            appManager.CollectLogs();

            var sFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Quicken\Log\Feedback";
            IApplicationMainWindow mainWindow = IoC.GetApplicationMainWindow<IApplicationMainWindow>();
            IntPtr hwnd = mainWindow.MainWindow;

            // With no main window handle the screenshot is skipped, but the dialog still opens.
            if (hwnd != IntPtr.Zero)
            {
                RECT rc;
                // GetClientRect returns client coordinates with Left and Top at 0, so both corners
                // are mapped through ClientToScreen. For example, an 800x600 client area whose
                // origin is at screen 100,50 becomes 100,50 to 900,650.
                GetClientRect(hwnd, out rc);

                System.Drawing.Point topLeft = new System.Drawing.Point(rc.Left, rc.Top);
                ClientToScreen(hwnd, ref topLeft);
                rc.Left = topLeft.X;
                rc.Top = topLeft.Y;

                System.Drawing.Point bottomRight = new System.Drawing.Point(rc.Right, rc.Bottom);
                ClientToScreen(hwnd, ref bottomRight);
                rc.Right = bottomRight.X;
                rc.Bottom = bottomRight.Y;

                var strScreenPath = sFolderPath + @"\ScreenShot.jpeg";
                // The bitmap takes the client width and height, and the screen region is copied to
                // its origin.
                using (System.Drawing.Bitmap bmpBm = new System.Drawing.Bitmap(rc.Right - rc.Left, rc.Bottom - rc.Top))
                {
                    using (System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(bmpBm))
                    {
                        gr.CopyFromScreen(rc.Left, rc.Top, 0, 0, bmpBm.Size, System.Drawing.CopyPixelOperation.SourceCopy);
                    }
                    bmpBm.Save(strScreenPath, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
            }

            appManager.DimWindow(false);
            FeedbackWindow feedbackWindow = new FeedbackWindow(userData, indexCategory, showBack);
            ModalDialogHelper.SetParent(feedbackWindow);

            feedbackWindow.ShowDialog();
            appManager.DimWindow(true);
            // Recursive delete runs only after the modal dialog has returned, and removes the
            // folder together with the screenshot.
            System.IO.Directory.Delete(sFolderPath, true);

        }

        #endregion
    }
}
