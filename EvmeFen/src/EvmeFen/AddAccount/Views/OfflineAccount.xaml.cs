using System.Windows;
using System.Windows.Controls;
using EvmeFen.AddAccount.ViewModel;

namespace EvmeFen.AddAccount.Views
{
    /// <summary>
    /// Offline (manual) accounts of the regular flow: banking, investing and retirement, loans and debt.
    /// </summary>
    public partial class OfflineAccount : Page
    {
        public OfflineAccount(Window hwnd)
        {
            this.InitializeComponent();
            this.DataContext = new OfflineAccountsVm(hwnd);
        }
    }
}
