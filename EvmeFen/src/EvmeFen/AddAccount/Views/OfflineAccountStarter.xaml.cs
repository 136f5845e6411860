using System.Windows;
using System.Windows.Controls;
using EvmeFen.AddAccount.ViewModel;

namespace EvmeFen.AddAccount.Views
{
    /// <summary>
    /// Offline (manual) accounts of the starter edition: banking, loans and debt.
    /// </summary>
    public partial class OfflineAccountStarter : Page
    {
        public OfflineAccountStarter(Window hwnd)
        {
            this.InitializeComponent();
            this.DataContext = new OfflineAccountsVm(hwnd);
        }
    }
}
