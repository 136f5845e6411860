using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;

using EvmeFen.PasswordResetHandler.ViewModel;
using System.Windows.Navigation;

namespace EvmeFen.PasswordResetHandler.Views
{
    /// <summary>
    /// Interaction logic for ValidationResultPage.xaml
    /// </summary>
    public partial class ValidationResultPage : Page
    {
        /// <summary>
        /// The previous page and the result are passed to the view model, which handles navigation
        /// and shows the outcome.
        /// </summary>
        public ValidationResultPage(Window parentWindow, Page previous, bool result)
        {
            InitializeComponent();

            ValidationResultPageVM viewModel = new ValidationResultPageVM(parentWindow, result)
            {
                CurrentPage = this,
                MainModalWindow = parentWindow,
                PreviousPage = previous
            };
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Records the support-page event and then opens the link in the default browser. The event
        /// is tracked even if launching the browser fails.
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
