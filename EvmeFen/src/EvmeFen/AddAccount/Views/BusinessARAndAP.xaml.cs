using System.Windows;
using System.Windows.Controls;
using EvmeFen.AddAccount.ViewModel;

namespace EvmeFen.AddAccount.Views
{
    /// <summary>
    /// Interaction logic for BusinessARAndAP.xaml 
    /// </summary>
    public partial class BusinessARAndAP : Page
    {
        /// <summary>
        /// Constructor of class
        /// </summary>
        public BusinessARAndAP(Window hwnd)
        {
            this.InitializeComponent();

            // The view model gets the host window and a false flag; this page only sets it as the
            // binding source and keeps no other reference.
            OfflineAccountsVm offlineAccountsVm = new OfflineAccountsVm(hwnd, false);
            this.DataContext = offlineAccountsVm;
        }
    }
}
