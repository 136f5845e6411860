using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using Garmevo.Capabilities.Helper;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using CyroLix.Authentication;

namespace EvmeFen.Common.Utility
{
    /// <summary>
    /// Shared helpers of the feature screens: showing their windows over the host's main window,
    /// tracking feature events, currency text, the INET data folder and the connection check.
    /// </summary>
    public static partial class UtilityClass
    {
        /// <summary>
        /// Shows the window modally over the host: the host is told about the managed child and
        /// dimmed while it is open, and both are undone when it closes. With centerOnOwner the
        /// window opens centred over the host's main window, otherwise where it places itself.
        /// </summary>
        public static bool? ShowDialog(Window window, bool centerOnOwner = false)
        {
            ModalDialogHelper.SetParent(window, centerOnOwner);
            return ShowHostedDialog(window);
        }

        /// <summary>
        /// A screen area in device pixels, as Windows Forms gives it, in the units of the visual's
        /// Left, Top, Width and Height.
        /// </summary>
        public static Rect ToDeviceIndependent(System.Windows.Media.Visual visual, System.Drawing.Rectangle area)
        {
            System.Windows.Media.Matrix fromDevice = PresentationSource.FromVisual(visual).CompositionTarget.TransformFromDevice;
            return new Rect(fromDevice.Transform(new Point(area.Left, area.Top)), fromDevice.Transform(new Point(area.Right, area.Bottom)));
        }

        /// <summary>
        /// Shows the window modally over the given native window instead of the host's main
        /// window.
        /// </summary>
        public static bool? ShowDialogWithOwnerWnd(Window window, IntPtr ownerHwnd, bool centerOnOwner)
        {
            new WindowInteropHelper(window).Owner = ownerHwnd;
            if (centerOnOwner)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            return ShowHostedDialog(window);
        }

        /// <summary>
        /// Shows the window modelessly, owned by the host's main window; popups placed at given
        /// coordinates pass false so that their position is kept.
        /// </summary>
        public static void Show(Window window, bool centerOnOwner = false)
        {
            ModalDialogHelper.SetParent(window, centerOnOwner);
            window.Show();
        }

        private static bool? ShowHostedDialog(Window window)
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            if (appManager != null)
            {
                appManager.SetManagedChildWindow(new WindowInteropHelper(window).EnsureHandle());
                appManager.DimWindow(false);
            }
            try
            {
                return window.ShowDialog();
            }
            finally
            {
                if (appManager != null)
                {
                    appManager.DimWindow(true);
                    appManager.SetManagedChildWindow(IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Shows a message box over the active window and returns the button the user chose.
        /// </summary>
        public static MessageBoxResult ShowErrorMessage(string message, MessageBoxButton button, MessageBoxImage image)
        {
            return MessageBox.Show(message, string.Empty, button, image);
        }

        /// <summary>
        /// Hands a feature event ("Feature:Event;Property:Value;...") to the host's behavior
        /// tracker.
        /// </summary>
        public static void TrackEvent(string eventData)
        {
            IBehaviorTracker behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
            behaviorTracker?.TrackFeatureEvent(eventData);
        }

        /// <summary>
        /// The amount as currency text of the current culture, e.g. 1234.5 as "$1,234.50".
        /// </summary>
        public static string GetAmountWithCurrencySymbol(double amount)
        {
            return amount.ToString("C2", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Amount text (with or without its currency symbol) as currency text.
        /// </summary>
        public static string GetAmountWithCurrencySymbol(string amount)
        {
            return GetAmountWithCurrencySymbol(GetAmountWithoutCurrencySymbol(amount));
        }

        /// <summary>
        /// The number in amount text such as "$1,234.50" or "1234.5"; 0 for empty or unreadable
        /// text.
        /// </summary>
        public static double GetAmountWithoutCurrencySymbol(string amount)
        {
            double value;
            if (string.IsNullOrWhiteSpace(amount) || !double.TryParse(amount.Trim(), NumberStyles.Currency, CultureInfo.CurrentCulture, out value))
            {
                return 0;
            }
            return value;
        }

        /// <summary>
        /// The program's INET data folder (shared application data), below which the Localweb
        /// settings files live.
        /// </summary>
        public static string GetINETFolderPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Garmevo\\Inet";
        }

        /// <summary>
        /// Whether the internet can be reached, as the authentication services judge it.
        /// </summary>
        public static bool IsConnectedToInternet()
        {
            IAuthenticationServices authenticationServices = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
            return authenticationServices != null && authenticationServices.IsConnectedToInternet();
        }

        /// <summary>
        /// The exception's type and message followed by those of each inner exception, for one
        /// log line.
        /// </summary>
        public static string FlattenException(Exception exception)
        {
            StringBuilder text = new StringBuilder();
            while (exception != null)
            {
                if (text.Length > 0)
                {
                    text.Append(" ---> ");
                }
                text.Append(exception.GetType().FullName).Append(": ").Append(exception.Message);
                exception = exception.InnerException;
            }
            return text.ToString();
        }
    }
}
