/*
 * Builds the waiting page's view model with the host window, sets CurrentPage and MainModalWindow
 * on it, and makes it the page's data context.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Intuit.VALRENO.Features.PasswordResetHandler.ViewModel;

namespace Intuit.VALRENO.Features.PasswordResetHandler.Views.OTP
{
    /// <summary>
    /// Interaction logic for TxnOTPSendWaitPage.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class TxnOTPSendWaitPage : Page
    {
        public TxnOTPSendWaitPage(Window mainModelWindow)
        {
            InitializeComponent();
            var viewModel = new TxnOTPSendWaitPageVm(mainModelWindow) { CurrentPage = this, MainModalWindow = mainModelWindow };
            this.DataContext = viewModel;
        }
    }
}
