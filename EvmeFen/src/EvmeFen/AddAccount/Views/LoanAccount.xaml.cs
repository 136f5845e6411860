using System.Windows;

namespace EvmeFen.AddAccount.Views
{
    /// <summary>
    /// Asks whether the selected institution's accounts are banking or loan accounts; its LoanAccountVm is
    /// set as DataContext by AddAccountHelper.
    /// </summary>
    public partial class LoanAccount : Window
    {
        public LoanAccount()
        {
            this.InitializeComponent();
        }
    }
}
