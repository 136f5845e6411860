/*
 * Shows a modal dialog that, once its native window exists, moves and resizes itself to cover its
 * owner window exactly. The constructor reads a configured URL, exposes it through
 * ChromeExtensionStoreUrl with the window as its own DataContext, and hooks SourceInitialized.
 * That handler reads the owner's screen rectangle through the Win32 GetWindowRect call and
 * converts it from device pixels to WPF units. The hyperlink opens orders in the browser with
 * scraping started, and OK and Cancel set DialogResult to true or false.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Navigation;
using EvmeFen;

namespace EvmeFen.RetailOrderCategorization.Views
{
    /// <summary>
    /// Interaction logic for ROCScrapeWarningDialog.xaml
    /// </summary>
    public partial class ROCScrapeWarningDialog : Window
    {
        #region Private methods
        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        /// <summary>
        /// Fields are laid out in Win32 RECT order, which Sequential layout keeps for the P/Invoke.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
        #endregion

        #region Properties
        public Uri ChromeExtensionStoreUrl { get; }
        #endregion





        #region Constructor
        public ROCScrapeWarningDialog()
        {
            // Get the Chrome extension store URL from config
            string urlString = RetailOrderCategorizationHelper.Instance.GetChromeURLString("ROC", "ExtentionUrl");
            System.Uri uri;
            // The property stays null when the config value is empty or not an absolute URI.
            if (!string.IsNullOrEmpty(urlString) && Uri.TryCreate(urlString, UriKind.Absolute, out uri))
            {
                ChromeExtensionStoreUrl = uri;
            }

            this.DataContext = this;
            InitializeComponent();
            this.SourceInitialized += OnSourceInitialized;
        }
        #endregion
        #region Event Handler

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            // This is the owner's native handle. With no owner, or if GetWindowRect fails, the
            // window keeps its XAML size and position.
            var handle = new WindowInteropHelper(this).Owner;
            if (handle == IntPtr.Zero)
                return;

            if (!GetWindowRect(handle, out var rect))
                return;

            var source = PresentationSource.FromVisual(this);
            // TransformFromDevice maps device pixels to device-independent units. At 150% scaling
            // M11 is about 0.667, so a 1500-pixel-wide owner gives a Width of 1000. Without a
            // presentation source, a scale of 1.0 is used.
            double scaleX = source?.CompositionTarget?.TransformFromDevice.M11 ?? 1.0;
            double scaleY = source?.CompositionTarget?.TransformFromDevice.M22 ?? 1.0;

            this.Left = rect.Left * scaleX;
            this.Top = rect.Top * scaleY;
            this.Width = (rect.Right - rect.Left) * scaleX;
            this.Height = (rect.Bottom - rect.Top) * scaleY;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            RetailOrderCategorizationHelper.Instance.OpenViewOrdersInChrome(startScraping: true);
            e.Handled = true;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        #endregion

    }
}
