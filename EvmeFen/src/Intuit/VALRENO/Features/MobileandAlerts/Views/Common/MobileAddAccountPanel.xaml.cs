/*
 * Code-behind for the add-account window, which sets a new MobileAddAccountVm as DataContext
 * before the markup loads.
 */
using System.Windows;
using System.Windows.Controls;
using EvmeFen.MobileandAlerts.ViewModel.Common;

namespace EvmeFen.MobileandAlerts.Views.Common
{
    /// <summary>
    /// Interaction logic for MobileAddAccount.xaml
    /// </summary>
    public partial class MobileAddAccount : Window
    {
        public MobileAddAccount()
        {
            this.DataContext = new MobileAddAccountVm();
            InitializeComponent();
        }
    }
}
