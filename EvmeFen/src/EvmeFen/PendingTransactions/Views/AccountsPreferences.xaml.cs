using System.Windows;

namespace EvmeFen.PendingTransactions
{
    /// <summary>
    /// The pending-transactions account preferences dialog opened by PendingTransactionHelper.ShowPreferences.
    /// </summary>
    public partial class AccountsPreferences : Window
    {
        public AccountsPreferences(string accountsData)
        {
            InitializeComponent();
            PreferencesVm = new PreferencesVm(accountsData);
            DataContext = PreferencesVm;
        }

        public PreferencesVm PreferencesVm { get; }
    }
}
