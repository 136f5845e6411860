/*
 * Account-adding window that gets a fresh MobileAddAccountVm as its data context before its markup
 * loads, so bindings see it at once.
 */
using System.Windows;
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
            DataContext = new MobileAddAccountVm();
            InitializeComponent();
        }
    }
}
