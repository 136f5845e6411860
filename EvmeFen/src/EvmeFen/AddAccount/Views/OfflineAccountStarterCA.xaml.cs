using System.Windows;
using System.Windows.Controls;
using EvmeFen.AddAccount.ViewModel;

namespace EvmeFen.AddAccount.Views
{
    /// <summary>
    /// Offline (manual) accounts of the Canadian starter edition: banking, loans and debt.
    /// </summary>
    public partial class OfflineAccountStarterCA : Page
    {
        public OfflineAccountStarterCA(Window hwnd)
        {
            this.InitializeComponent();
            this.DataContext = new OfflineAccountsVm(hwnd);
        }
    }
}
