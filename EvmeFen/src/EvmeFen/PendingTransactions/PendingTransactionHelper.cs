namespace EvmeFen.PendingTransactions
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Data;
    using Common.Utility;
    using Garmevo.Interface.App;
    using Intuit.Dalvevik.Quicken.Interface.Commanding;
    using Newtonsoft.Json;

    /// <summary>
    /// Account Preferences for Pending Transactions
    /// </summary>
    public class PendingTransactionAccountPreference : ViewModelBase
    {
        /// <summary>
        /// Container for enabled
        /// </summary>
        private bool enabled;

        /// <summary>
        /// Gets or sets the account ID
        /// </summary>
        [JsonProperty("accountHandle")]
        public uint Handle { get; set; }
 
        /// <summary>
        /// Gets or set the account name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the account type
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the tile should compare to the register
        /// </summary>
        [JsonProperty("compareToRegister")]
        public bool CompareToRegister { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the tile is enabled
        /// </summary>
        [JsonProperty("enabled")]
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }

            set
            {
                this.enabled = value;
                // RunningBalanceEnabled is derived from Enabled, so bindings to it must be told to
                // refresh whenever Enabled changes.
                this.RaisePropertyChanged("RunningBalanceNeeded");
                this.RaisePropertyChanged("RunningBalanceEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether running balance is needed
        /// </summary>
        [JsonProperty("runningBalance")]
        public bool UseInRunningBalance { get; set; }

        /// <summary>
        /// Gets a value indicating whether the running balance is needed
        /// </summary>
        [JsonIgnore]
        public bool RunningBalanceNeeded
        {
            get
            {
                // Comparing to the register overrides the stored running balance choice and
                // reports it as not needed. UseInRunningBalance itself is kept, so it returns once
                // CompareToRegister is cleared.
                if (this.CompareToRegister)
                {
                    return false;
                }

                return this.UseInRunningBalance;
            }

            set
            {
                // Writes the stored flag. The derived properties are marked [JsonIgnore], so only
                // the flags that are actually stored go back out in the JSON.
                this.UseInRunningBalance = value;
                this.RaisePropertyChanged("RunningBalanceNeeded");
                this.RaisePropertyChanged("RunningBalanceEnabled");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the running balance is Enabled
        /// </summary>
        [JsonIgnore]
        public bool RunningBalanceEnabled
        {
            get
            {
                // The running balance option can only be changed for enabled accounts that do not
                // compare to the register.
                return this.Enabled && !this.CompareToRegister;
            }
        }
    }

    /// <summary>
    /// Helper for displaying pending transaction preferences
    /// </summary>
    public class PendingTransactionHelper
    {
        /// <summary>
        /// Shows the preferences for pending transactions
        /// </summary>
        /// <param name="accountsData">JSON data representing the account prefs</param>
        /// <returns>account prefs</returns>
        public static string ShowPreferences(string accountsData)
        {
            AccountsPreferences accountsPreferences = new AccountsPreferences(accountsData);
            UtilityClass.ShowDialog(accountsPreferences);
            // AccountsData stays empty unless Save was used, so a cancelled dialog returns an
            // empty string.
            return accountsPreferences.PreferencesVm.AccountsData;
        }
    }

    /// <summary>
    /// ViewModel for account preferences
    /// </summary>
    public class PreferencesVm : ViewModelBase
    {
        public PreferencesVm(string accountsData)
        {
            // Empty until OnSaveCommand runs. Callers treat an empty value as "no changes saved".
            this.AccountsData = string.Empty;
            this.SaveCommand = new DelegateCommand<System.Windows.Window>(this.OnSaveCommand);
            this.CancelCommand = new DelegateCommand<System.Windows.Window>(this.OnCancelCommand);

            List<PendingTransactionAccountPreference> accountPreferences = JsonConvert.DeserializeObject<List<PendingTransactionAccountPreference>>(accountsData);
            // The view wraps the deserialized list itself, so edits made through bindings land in
            // the same objects that are serialized on save.
            this.AccountPreferences = CollectionViewSource.GetDefaultView(accountPreferences);
            // Groups the rows by the account's Type string, giving one group for each distinct
            // type.
            PropertyGroupDescription groupDescription = new PropertyGroupDescription("Type");
            this.AccountPreferences.GroupDescriptions.Add(groupDescription);
        }

        /// <summary>
        /// Gets or sets a collection of account preferences
        /// </summary>
        public ICollectionView AccountPreferences { get; set; }

        /// <summary>
        /// Gets or sets a command that saves the preferences
        /// </summary>
        public DelegateCommand<System.Windows.Window> SaveCommand { get; set; }

        /// <summary>
        /// Gets or sets a command that cancels the action
        /// </summary>
        public DelegateCommand<System.Windows.Window> CancelCommand { get; set; }

        /// <summary>
        /// Gets or sets a JSON string of the account preferences
        /// </summary>
        public string AccountsData { get; set; }

        /// <summary>
        /// Cancels and closes the dialog
        /// </summary>
        /// <param name="parentWindow">window to close</param>
        private void OnCancelCommand(System.Windows.Window parentWindow)
        {
            parentWindow.Close();
        }

        /// <summary>
        /// Saves and closes the dialog
        /// </summary>
        /// <param name="parentWindow">window to close</param>
        private void OnSaveCommand(System.Windows.Window parentWindow)
        {
            // Serializes the underlying list rather than the grouped view, so the JSON property
            // names match the input format and the output can be passed back in next time.
            this.AccountsData = JsonConvert.SerializeObject(this.AccountPreferences.SourceCollection);
            parentWindow.Close();
        }
    }
}
