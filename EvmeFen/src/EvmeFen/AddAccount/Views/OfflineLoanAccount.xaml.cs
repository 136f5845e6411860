using System.Windows;
using System.Windows.Controls;
using EvmeFen.AddAccount.ViewModel;

namespace EvmeFen.AddAccount.Views
{
    /// <summary>
    /// Offline (manual) accounts of the loan flow.
    /// </summary>
    public partial class OfflineLoanAccount : Page
    {
        public OfflineLoanAccount(Window hwnd)
        {
            this.InitializeComponent();
            this.DataContext = new OfflineAccountsVm(hwnd, true);
        }
    }
}
