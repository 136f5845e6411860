using System.Windows;
using System.Windows.Controls;
using EvmeFen.AddAccount.ViewModel;

namespace EvmeFen.AddAccount.Views
{
    /// <summary>
    /// Other assets and liabilities: cash, property, vehicles, other assets, other liabilities.
    /// </summary>
    public partial class OtherAssetsAndLiabilities : Page
    {
        public OtherAssetsAndLiabilities(Window hwnd)
        {
            this.InitializeComponent();
            this.DataContext = new OfflineAccountsVm(hwnd);
        }
    }
}
