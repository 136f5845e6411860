using System.Windows;
using System.Windows.Controls;

using EvmeFen.PasswordResetHandler.ViewModel;
using System.Windows.Navigation;
using System.Diagnostics;

namespace EvmeFen.PasswordResetHandler.Views
{
    /// <summary>
    /// Interaction logic for TxnErrorPage.xaml
    /// </summary>
    public partial class TxnErrorPage : Page
    {
        /// <summary>
        /// The view model is given the same window twice: through the constructor and through
        /// MainModalWindow.
        /// </summary>
        public TxnErrorPage(Window parentWindow)
        {
            InitializeComponent();
            TxnErrorPageVM viewModel = new TxnErrorPageVM(parentWindow)
            {
                CurrentPage = this,
                MainModalWindow = parentWindow
            };
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Reports the "with data" variant of the support-page event, the same as the result page
        /// does.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            //Track launch garmevo support page
            Utility.TrackEvent(StringConstants.Tracking_LaunchedGarmevoSupportPage_WithData);
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marks the event as handled so the Page frame does not also try to navigate to the
            // link.
            e.Handled = true;
        }
    }
}
