using System.Windows;
using EvmeFen.AddAccount.ViewModel;

namespace EvmeFen.AddAccount.Views
{
    /// <summary>
    /// Asks the user's consent before the selected institution is connected; IntuitConsentVm records the
    /// answer in the session.
    /// </summary>
    public partial class IntuitConsent : Window
    {
        public IntuitConsent(bool isLoanFlow, bool enableBackButton, bool invokeFromBackButtonPress, bool inMigrationFlow)
        {
            this.InitializeComponent();
            var intuitConsentVm = new IntuitConsentVm(this, isLoanFlow, enableBackButton, invokeFromBackButtonPress);
            this.DataContext = intuitConsentVm;
            this.Closing += intuitConsentVm.OnWindowClosing;
        }
    }
}
