using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;
using EvmeFen.PasswordResetHandler.ViewModel;

namespace EvmeFen.PasswordResetHandler.Views
{
    /// <summary>
    /// class handles the functionalities of the Txn validation result page
    /// </summary>
    public partial class TxnValidationResultPage : Page
    {
        /// <summary>
        /// Construct a Page with the specified parameters
        /// </summary>
        /// <param name="parentWindow">The parent window</param>
        /// <param name="previous">The Previous Page</param>
        /// <param name="result">The Result of Txn Validation</param>
        public TxnValidationResultPage(System.Windows.Window parentWindow, Page previous, bool result)
        {
            InitializeComponent();
            // The previous page is passed on so the result page's view model can navigate back to
            // it.
            this.DataContext = new TxnValidationResultPageVM(parentWindow, result) { CurrentPage = this, MainModalWindow = parentWindow, PreviousPage = previous };
        }

        /// <summary>
        /// Event Handler for the hyper link on Txn validation page and launches the Quicken support link in the browser.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the link in the default browser and does not track the event, unlike the
            // matching handler on TxnErrorPage.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Prevents the hosting frame from also navigating to the link.
            e.Handled = true;
        }        
    }
}
