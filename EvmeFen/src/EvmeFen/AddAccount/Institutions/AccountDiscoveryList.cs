namespace EvmeFen.AddAccount.Institutions
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using Newtonsoft.Json;
    using EvmeFen.AddAccount.ViewModel;
    using Intuit.Dalvevik.Quicken.Interface.Commanding;

    /// <summary>
    /// Defines the <see cref="AccountDiscoveryList" />
    /// </summary>
    public class AccountDiscoveryList : INotifyPropertyChanged
    {
        /// <summary>
        /// JsonIgnore does not apply to fields here, because Json.NET serializes only public
        /// members by default.
        /// </summary>
        [JsonIgnore]
        private AccountLinkToSelectionOptions _currentAddAcct;

        [JsonIgnore]
        private bool _isNameEditing;

        [JsonIgnore]
        private bool _isNameChanged;

        [JsonIgnore]
        private string _acctName;

        /// <summary>
        /// Commands use this parent; a row that was never given one throws a NullReferenceException
        /// when an action is selected.
        /// </summary>
        [JsonIgnore]
        private AccountDiscoveryVm _parentVM;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountDiscoveryList"/> class.
        /// </summary>
        public AccountDiscoveryList()
        {
            // The lists start empty so code that skips the null check still works when the JSON
            // omits them.
            this.AccountAddAcctSelection = new List<AccountLinkToSelectionOptions>();
            this.AccountTypeSelection = new List<AccountTypeOptions>();
            this.AccountIntentSelection = new List<IntentTypeOptions>();
            this.RenameCmd = new DelegateCommand(this.OnRenameCommand);
            this.RenameDoneCmd = new DelegateCommand(this.OnRenameDoneCommand);
            this.SelectActionCmd = new DelegateCommand<AccountLinkToSelectionOptions>(this.OnSelectActionCommand);
            this.SelectLinkedToCmd = new DelegateCommand<AccountLinkToAccountDetails>(this.OnSelectLinkedToCommand);

            this.IsNameEditing = false;
            this.IsNameChanged = false;
            this._acctName = string.Empty;
            this.AccountBankName = string.Empty;
            this.AccountNickName = string.Empty;
            this.AccountBalance = string.Empty;
        }

        /// <summary>
        /// Gets or sets the RenameCmd
        /// </summary>
        [JsonIgnore]
        public DelegateCommand RenameCmd { get; set; }

        /// <summary>
        /// Gets or sets the RenameDoneCmd
        /// </summary>
        [JsonIgnore]
        public DelegateCommand RenameDoneCmd { get; set; }

        /// <summary>
        /// Gets or sets the SelectActionCmd
        /// </summary>
        [JsonIgnore]
        public System.Windows.Input.ICommand SelectActionCmd { get; set; }

        /// <summary>
        /// Gets or sets the SelectLinkedToCmd
        /// </summary>
        [JsonIgnore]
        public System.Windows.Input.ICommand SelectLinkedToCmd { get; set; }

        /// <summary>
        /// Gets or sets the AccountIndex.
        /// </summary>
        [JsonProperty("accountIndex")]
        public int AccountIndex { get; set; }

        /// <summary>
        /// Gets or sets the AccountHandle.
        /// </summary>
        [JsonProperty("accountHandle")]
        public int AccountHandle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AccountNeedsEnablng
        /// </summary>
        [JsonProperty("accountNeedsEnablng")]
        public bool AccountNeedsEnablng { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AccountEnableExisting
        /// </summary>
        [JsonProperty("accountEnableExisting")]
        public bool AccountEnableExisting { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AccountUpgradeConnectivity
        /// </summary>
        [JsonProperty("accountUpgradeConnectivity")]
        public bool AccountUpgradeConnectivity { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AccountTypeUnsupported
        /// </summary>
        [JsonProperty("accountTypeUnsupported")]
        public bool AccountTypeUnsupported { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsMultiAgg
        /// </summary>
        [JsonProperty("isMultiAgg")]
        public bool IsMultiAgg { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AccountTypeUnknown
        /// </summary>
        [JsonProperty("accountTypeUnknown")]
        public bool AccountTypeUnknown { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AccountRentalOnly
        /// </summary>
        [JsonProperty("accountRentalOnly")]
        public bool AccountRentalOnly { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AccountBizOnly
        /// </summary>
        [JsonProperty("accountBizOnly")]
        public bool AccountBizOnly { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AccountSyncedAcct
        /// </summary>
        [JsonProperty("accountSyncedAcct")]
        public bool AccountSyncedAcct { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AccountEnableGarmevoBillpay
        /// </summary>
        [JsonProperty("accountEnableGarmevoBillpay")]
        public bool AccountEnableGarmevoBillpay { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AccountIsDelux
        /// </summary>
        [JsonProperty("accountIsDelux")]
        public bool AccountIsDelux { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AccountIsHB
        /// </summary>
        [JsonProperty("accountIsHB")]
        public bool AccountIsHB { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AccountAvailToMatch
        /// </summary>
        [JsonProperty("accountAvailToMatch")]
        public bool AccountAvailToMatch { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AccountSelected
        /// </summary>
        [JsonProperty("accountSelected")]
        public bool AccountSelected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsAcctSelected
        /// </summary>
        [JsonIgnore]
        public bool IsAcctSelected
        {
            // A synced account counts as selected only on action 0; other accounts count as
            // selected on any action except 1. Both also need AccountSelected.
            get
            {
                bool selFlg = false;
                if (this.CurrentAddAcct != null)
                {
                    if (this.AccountSyncedAcct)
                    {
                        selFlg = this.CurrentAddAcct.Value == 0;        // "Add to Garmevo" or "Don't add to Garmevo"
                    }
                    else
                    {
                        selFlg = this.CurrentAddAcct.Value != 1;        // "Don't add to Garmevo"
                    }
                }

                return this.AccountSelected && selFlg;
            }

            set
            {
                // Unticking or ticking the row only changes state for selected, non-synced
                // accounts; otherwise it just raises the notification.
                if (this.AccountSelected && !this.AccountSyncedAcct)
                {
                    if (!value)
                    {
                        // Leaving link-to clears every Linked flag and the handle so the freed
                        // target can be offered to other rows again.
                        if (this.CurrentAddAcct.Value == 2)
                        {
                            foreach (AccountLinkToSelectionOptions accountAddAcctSelection in this.AccountAddAcctSelection)
                            {
                                if (accountAddAcctSelection.AccountLinkToAccounts != null && accountAddAcctSelection.AccountLinkToAccounts.Count > 0)
                                {
                                    foreach (var accountLinkToAccount in accountAddAcctSelection.AccountLinkToAccounts)
                                    {
                                        accountLinkToAccount.Linked = false;
                                    }
                                }
                            }

                            this.CurrentLinkedHacct = 0;
                        }

                        this.CurrentAddAcct = this.AccountAddAcctSelection.First(a => a.Value == 1);
                        // A null argument makes the parent refresh every row, including this one.
                        this._parentVM.EnforceLinkToRule(null);
                    }
                    else
                    {
                        this.CurrentAddAcct = this.AccountAddAcctSelection.First(a => a.Value == 0);
                    }
                }

                this.OnPropertyChanged("IsAcctSelected");
            }
        }

        /// <summary>
        /// Gets or sets the AccountName.
        /// </summary>
        [JsonProperty("accountName")]
        public string AccountName
        {
            get
            {
                return this._acctName;
            }

            set
            {
                this._acctName = value;
                this.OnPropertyChanged("AccountName");
            }
        }

        /// <summary>
        /// Gets or sets the AccountBankName.
        /// </summary>
        [JsonProperty("accountBankName")]
        public string AccountBankName { get; set; }

        /// <summary>
        /// Gets or sets the AccountNickName.
        /// </summary>
        [JsonProperty("accountNickName")]
        public string AccountNickName { get; set; }

        /// <summary>
        /// Gets the AccountBalanceString.
        /// </summary>
        [JsonIgnore]
        public string AccountBalanceString
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.AccountBalance))
                {
                    return string.Empty;
                }

                // The balance is always parsed and formatted as en-US currency, regardless of the
                // user's culture. For example, "-1234.5" becomes "Balance : -$1,234.50".
                CultureInfo OFXCI = CultureInfo.GetCultureInfo("en-US");
                decimal balance;
                if (!decimal.TryParse(this.AccountBalance, NumberStyles.Currency, OFXCI, out balance))
                {
                    return string.Empty;
                }

                string signString = balance < 0 ? "-" : string.Empty;
                return $"Balance : {signString}${System.Math.Abs(balance).ToString("#,##0.00", OFXCI)}";
            }
        }

        /// <summary>
        /// Gets or sets the AccountBalance.
        /// </summary>
        [JsonProperty("accountBalance")]
        public string AccountBalance { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsNameEditing
        /// </summary>
        [JsonIgnore]
        public bool IsNameEditing
        {
            get
            {
                return this._isNameEditing;
            }

            set
            {
                this._isNameEditing = value;
                this.OnPropertyChanged("IsNameEditing");
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsReadOnlyRow.
        /// </summary>
        [JsonIgnore]
        public bool IsReadOnlyRow
        {
            get
            {
                // A row is editable only when it needs enabling or a connectivity upgrade.
                return !this.AccountNeedsEnablng && !this.AccountUpgradeConnectivity;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsNameChanged
        /// </summary>
        [JsonProperty("accountIsNameChanged")]
        public bool IsNameChanged
        {
            get
            {
                return this._isNameChanged;
            }

            set
            {
                this._isNameChanged = value;
                this.OnPropertyChanged("IsNameChanged");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether AccountTypeSelector
        /// </summary>
        [JsonProperty("accountTypeSelector")]
        public bool AccountTypeSelector { get; set; }

        /// <summary>
        /// Gets or sets the AccountType.
        /// </summary>
        [JsonProperty("accountType")]
        public int AccountType { get; set; }

        /// <summary>
        /// Gets or sets the AccountTypeName.
        /// </summary>
        [JsonProperty("accountTypeName")]
        public string AccountTypeName { get; set; }

        /// <summary>
        /// Gets or sets the AccountTypeSelection.
        /// </summary>
        [JsonProperty("accountTypeOptions")]
        public List<AccountTypeOptions> AccountTypeSelection { get; set; }

        /// <summary>
        /// Gets or sets the IntentType.
        /// </summary>
        [JsonProperty("intentType")]
        public int IntentType { get; set; }

        /// <summary>
        /// Gets the IntentTypeName.
        /// </summary>
        [JsonIgnore]
        public string IntentTypeName
        {
            get
            {
                // IntentType is used as an index, so it must lie within the range of
                // AccountIntentSelection.
                return this.AccountIntentSelection[this.IntentType].Name;
            }
        }

        /// <summary>
        /// Gets or sets the AccountIntentSelection.
        /// </summary>
        [JsonProperty("intentTypeOptions")]
        public List<IntentTypeOptions> AccountIntentSelection { get; set; }

        /// <summary>
        /// Gets or sets the AccountAddAcctOption.
        /// </summary>
        [JsonProperty("accountAddAcctOption")]
        public int AccountAddAcctOption { get; set; }

        /// <summary>
        /// Gets or sets the AccountAddAcctSelection.
        /// </summary>
        [JsonProperty("accountAddAcctSelection")]
        public List<AccountLinkToSelectionOptions> AccountAddAcctSelection { get; set; }

        /// <summary>
        /// Gets or sets the InitialAddAcct.
        /// </summary>
        [JsonProperty("initialAddAcct")]
        public int InitialAddAcct { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if AccountLinkToAvailable.
        /// </summary>
        [JsonProperty("accountLinkToAvailable")]
        public bool AccountLinkToAvailable { get; set; }

        /// <summary>
        /// Gets or sets the CurrentLinkedHacct.
        /// </summary>
        [JsonProperty("currentLinkedHacct")]
        public int CurrentLinkedHacct { get; set; }

        /// <summary>
        /// Gets or sets the CurrentAddAcct.
        /// </summary>
        [JsonIgnore]
        public AccountLinkToSelectionOptions CurrentAddAcct
        {
            get
            {
                return this._currentAddAcct;
            }

            set
            {
                // The row reacts only when the option object changes; an equal but separate
                // instance still counts as a change.
                if (!object.ReferenceEquals(this._currentAddAcct, value))
                {
                    this._currentAddAcct = value;

                    // Switching to action 1 drops a user rename and restores the bank name. A null
                    // value throws here.
                    if (value.Value == 1 && this.IsNameChanged)
                    {
                        this.AccountName = this.AccountBankName;
                        this.IsNameChanged = false;
                    }

                    this.OnPropertyChanged("CurrentAddAcct");
                    this.OnPropertyChanged("IsAcctSelected");
                }
            }
        }

        /// <summary>
        /// The OnPropertyChanged
        /// </summary>
        /// <param name="name">The name<see cref="string"/></param>
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// The OnRenameCommand
        /// </summary>
        private void OnRenameCommand()
        {
            this.IsNameEditing = true;
        }

        /// <summary>
        /// The OnRenameDoneCommand
        /// </summary>
        private void OnRenameDoneCommand()
        {
            this.IsNameEditing = false;
            this.IsNameChanged = true;
        }

        /// <summary>
        /// The OnSelectActionCommand
        /// </summary>
        /// <param name="action">The action<see cref="AccountLinkToSelectionOptions"/></param>
        private void OnSelectActionCommand(AccountLinkToSelectionOptions action)
        {
            // Link-to is chosen through SelectLinkedToCmd with a specific target, so picking the
            // bare action does nothing.
            if (action.Value == 2) // LinkTo - do nothing
            {
                return;
            }

            if (this.CurrentAddAcct.Value == 2)
            {
                foreach (AccountLinkToSelectionOptions accountAddAcctSelection in this.AccountAddAcctSelection)
                {
                    if (accountAddAcctSelection.AccountLinkToAccounts != null && accountAddAcctSelection.AccountLinkToAccounts.Count > 0)
                    {
                        foreach (var accountLinkToAccount in accountAddAcctSelection.AccountLinkToAccounts)
                        {
                            accountLinkToAccount.Linked = false;
                        }
                    }
                }

                this.CurrentLinkedHacct = 0;
            }

            // Any other action undoes a rename, including a name taken from a linked account.
            if (this.IsNameChanged)
            {
                this.AccountName = this.AccountBankName;
                this.IsNameChanged = false;
            }
            
            this.CurrentAddAcct = action;
            this._parentVM.EnforceLinkToRule(null);
        }

        /// <summary>
        /// The OnSelectLinkedToCommand
        /// </summary>
        /// <param name="linkedAccount">The linkedAccount<see cref="AccountLinkToAccountDetails"/></param>
        private void OnSelectLinkedToCommand(AccountLinkToAccountDetails linkedAccount)
        {
            // Throws if the row has no action with Value 2.
            AccountLinkToSelectionOptions addActionForLinked = this.AccountAddAcctSelection.First(a => a.Value == 2); // AccountUpdate.OLB_ALA_ADD_TO_GARMEVO_LINK_TO = 2
            foreach (AccountLinkToAccountDetails otherRows in addActionForLinked.AccountLinkToAccounts)
            {
                otherRows.Linked = false;
            }

            linkedAccount.Linked = true;
            addActionForLinked.SelectedLinkToAccount = linkedAccount;
            // The handle must be set before EnforceLinkToRule, so other rows stop offering this
            // target.
            this.CurrentLinkedHacct = linkedAccount.Handle;

            this.CurrentAddAcct = addActionForLinked;
            this._parentVM.EnforceLinkToRule(this);

            // The row takes the linked account's name and is marked renamed, so a later action
            // change reverts it to the bank name.
            this.AccountName = linkedAccount.Name;
            this.IsNameChanged = true;
        }

        /// <summary>
        /// The SetParentViewModel
        /// </summary>
        /// <param name="parentVM">The parentVM<see cref="AccountDiscoveryVm"/></param>
        internal void SetParentViewModel(AccountDiscoveryVm parentVM)
        {
            this._parentVM = parentVM;
        }
    }
}
