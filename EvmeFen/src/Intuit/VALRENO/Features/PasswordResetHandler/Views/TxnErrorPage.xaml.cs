using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;
using Intuit.VALRENO.Features.PasswordResetHandler.ViewModel;

namespace Intuit.VALRENO.Features.PasswordResetHandler.Views
{
    /// <summary>
    /// class handles the functionalities of the Txn error page
    /// </summary>
    public partial class TxnErrorPage : Page
    {
        /// <summary>
        /// Constructor initialising page components
        /// </summary>
        /// <param name="parentWindow"></param>
        public TxnErrorPage(System.Windows.Window parentWindow)
        {
            // InitializeComponent must run before the view model is set so that bindings resolve
            // against the loaded controls.
            InitializeComponent();
            this.DataContext = new TxnErrorPageVM(parentWindow) { CurrentPage = this, MainModalWindow = parentWindow };
        }

        /// <summary>
        /// Event Handler for the hyper link on Txn error page and launches the Quicken support link in the browser.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The event is tracked before the browser starts, so it is logged even if
            // Process.Start throws.
            Utility.TrackEvent(StringConstants.Tracking_LaunchedQuickenSupportPage_WithData);
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops the Page frame from navigating to the link itself
            // after the browser has opened it.
            e.Handled = true;
        }
    }
}
