/*
 * Turns a JSON array of discovered accounts into bound rows, and turns the user's choices back
 * into JSON. The constructor deserializes the rows and gives each one a reference to this view
 * model. It then sets summary flags from the rows, picks each row's starting add action and builds
 * each row's filtered link-to lists. Rows call EnforceLinkToRule whenever their link choice
 * changes. That call rebuilds every row's LinkToAccounts so that a handle claimed by one row is
 * hidden from the others. RetrieveAccountListData works on a JSON copy of the rows. It maps each
 * row's selected action and intent onto the serialized option, handle and flag fields, then
 * serializes the copy.
 */
namespace EvmeFen.AddAccount.ViewModel
{
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json;
    using EvmeFen.AddAccount.Institutions;
    using Garmevo.Interface.App;
    using Intuit.Dalvevik.Quicken.Interface.Commanding;

    /// <summary>
    /// Defines the <see cref="AccountDiscoveryVm" />
    /// </summary>
    internal class AccountDiscoveryVm : ViewModelBase
    {
        /// <summary>
        /// Defines the bContainsLinkedAccount
        /// </summary>
        private bool bContainsLinkedAccount = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountDiscoveryVm"/> class.
        /// </summary>
        public AccountDiscoveryVm(string accountDiscoveryData)
        {
            // A null or empty string gives an empty list. Non-empty text that is the JSON literal
            // null deserializes to null, so the later null checks are still needed.
            if (!string.IsNullOrEmpty(accountDiscoveryData))
            {
                 this.DiscoveredAccountList = JsonConvert.DeserializeObject<List<AccountDiscoveryList>>(accountDiscoveryData);
            }
            else
            {
                this.DiscoveredAccountList = new List<AccountDiscoveryList>();
            }

            this.UnsupportedAcctExists = false;
            this.UnknownAcctTypeExists = false;
            this.EnableGarmevoBillpay = false;
            this.IsDeluxSub = false;
            this.IsHBSub = false;
            this.IsMultiAggSetup = false;
            this.AddAllCmd = new DelegateCommand(this.OnAddAllCommand);
            this.IgnoreAllCmd = new DelegateCommand(this.OnIgnoreAllCommand);

            if (this.DiscoveredAccountList != null)
            {
                // The multi-selection controls appear only above ten rows. For example, 11 rows
                // sets this to true and 10 leaves it false.
                this.ShowMultiSelection = this.DiscoveredAccountList.Count > 10;
                this.NoOfAccounts = this.DiscoveredAccountList.Count.ToString().Trim();
                foreach (AccountDiscoveryList account in this.DiscoveredAccountList)
                {
                    // Must run before any row command or IsAcctSelected setter fires, because
                    // those handlers call back into EnforceLinkToRule through this reference.
                    account.SetParentViewModel(this);
                    foreach (AccountLinkToSelectionOptions option in account.AccountAddAcctSelection)
                    {
                        // True once any option of any row offers link-to candidates. StrAddAll and
                        // StrIgnoreAll read it to switch to the non-linked wording.
                        if (option.AccountLinkToAccounts != null && option.AccountLinkToAccounts.Count > 0)
                        {
                            this.bContainsLinkedAccount = true;
                        }
                    }

                    // The summary flags below are ORed across rows: one matching row sets the
                    // flag, and nothing here clears it again.
                    if (account.AccountTypeUnsupported)
                    {
                        this.UnsupportedAcctExists = true;
                    }

                    if (account.IsMultiAgg)
                    {
                        this.IsMultiAggSetup = true;
                    }

                    if (account.AccountTypeUnknown)
                    {
                        this.UnknownAcctTypeExists = true;
                    }

                    if (account.AccountEnableGarmevoBillpay)
                    {
                        this.EnableGarmevoBillpay = true;
                    }

                    if (account.AccountIsDelux)
                    {
                        this.IsDeluxSub = true;
                    }

                    if (account.AccountIsHB)
                    {
                        this.IsHBSub = true;
                    }

                    List<AccountLinkToSelectionOptions> actions = account.AccountAddAcctSelection;
                    // Starting action: the option whose Value equals InitialAddAcct, else the
                    // option with Value 0, else the first option. For example, InitialAddAcct 2
                    // with options valued 0 and 1 picks 0. The result is null only when the row
                    // has no options.
                    var option1 = actions?.FirstOrDefault(a => a.Value == account.InitialAddAcct);
                    if (option1 == null)
                    {
                        option1 = actions?.FirstOrDefault(a => a.Value == 0);

                        if (option1 == null)
                        {
                            option1 = actions?.FirstOrDefault();
                        }
                    }

                    AccountLinkToSelectionOptions option2 = option1;
                    if (option2 != null)
                    {
                        // Goes through the row's setter, which raises change notifications. For an
                        // option with Value 1 and IsNameChanged set, the setter also resets
                        // AccountName to AccountBankName.
                        account.CurrentAddAcct = option2;
                        if (account.CurrentAddAcct.Value == 2)
                        {
                            // For the link-to action, the candidate marked Linked in the incoming
                            // data becomes the selected one. If several are marked, the last one
                            // wins. If none is marked, the selection stays unset.
                            foreach (var linkToAccount in option2.AccountLinkToAccounts)
                            {
                                if (linkToAccount.Linked)
                                {
                                    account.CurrentAddAcct.SelectedLinkToAccount = linkToAccount;
                                }
                            }
                        }
                    }
                }

                // A second pass, after every row has been wired and given its action. Each row's
                // lists depend on the CurrentLinkedHacct of all the other rows.
                foreach (AccountDiscoveryList listItem in this.DiscoveredAccountList)
                {
                    this.RefreshLinkedAccountsList(listItem);
                }
            }

            // With an empty or null list, AccountText is left unset.
            if (this.DiscoveredAccountList != null && this.DiscoveredAccountList.Count > 0)
            {
                if (this.DiscoveredAccountList.Count == 1)
                {
                    this.AccountText = "Account";
                }
                else
                {
                    this.AccountText = "accounts. Select the accounts you want to connect to Garmevo.";
                }
            }
        }

        /// <summary>
        /// Gets or sets the DiscoveredAccountList
        /// </summary>
        public List<AccountDiscoveryList> DiscoveredAccountList { get; set; }

        /// <summary>
        /// Gets or sets the AddAllCmd
        /// </summary>
        public DelegateCommand AddAllCmd { get; set; }

        /// <summary>
        /// Gets or sets the IgnoreAllCmd
        /// </summary>
        public DelegateCommand IgnoreAllCmd { get; set; }

        /// <summary>
        /// Gets or sets the AccountDiscoveryData.
        /// </summary>
        public string AccountDiscoveryData { get; set; }

        /// <summary>
        /// Gets or sets the NoOfAccounts.
        /// </summary>
        public string NoOfAccounts { get; set; }

        /// <summary>
        /// Gets or sets the AccountText.
        /// </summary>
        public string AccountText { get; set; }

        /// <summary>
        /// Gets or sets the ShowMultiSelection
        /// </summary>
        public bool ShowMultiSelection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether UnsupportedAcctExists
        /// </summary>
        public bool UnsupportedAcctExists { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether UnknownAcctTypeExists
        /// </summary>
        public bool UnknownAcctTypeExists { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether EnableGarmevoBillpay
        /// </summary>
        public bool EnableGarmevoBillpay { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsDeluxSub
        /// </summary>
        public bool IsDeluxSub { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsHBSub
        /// </summary>
        public bool IsHBSub { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsMultiAggSetup
        /// </summary>
        public bool IsMultiAggSetup { get; set; }

        /// <summary>
        /// Gets or sets the UnsupportedAcctMessage
        /// </summary>
        public string UnsupportedAcctMessage
        {
            get
            {
                // Only the product name differs between the two messages, chosen by whether any
                // row was multi-aggregation.
                if (!this.IsMultiAggSetup)
                {
                    return "Express Web Connect does not support transaction download for brokerage accounts. To activate transaction download for this account: click Add Account and select Brokerage as the account type.";
                }
                else
                {
                    return "Garmevo Connect does not support transaction download for brokerage accounts. To activate transaction download for this account: click Add Account and select Brokerage as the account type.";
                }
            }

            // Assigned values are discarded; the getter always computes the message.
            set
            {

            }
        }

        /// <summary>
        /// Gets the StrAddAll.
        /// </summary>
        public string StrAddAll
        {
            get
            {
                // The label reflects whether any row had link-to candidates at load time.
                return this.bContainsLinkedAccount ? "Add all non-linked accounts" : "Add all accounts";
            }
        }

        /// <summary>
        /// Gets the StrIgnoreAll.
        /// </summary>
        public string StrIgnoreAll
        {
            get
            {
                return this.bContainsLinkedAccount ? "Ignore all non-linked accounts" : "Ignore all accounts";
            }
        }

        /// <summary>
        /// The EnforceLinkToRule
        /// </summary>
        /// <param name="adListItem">The adListItem<see cref="AccountDiscoveryList"/></param>
        public void EnforceLinkToRule(AccountDiscoveryList adListItem)
        {
            // Rebuilds the given row first, then every other row. With a null argument the first
            // call does nothing, so every row is rebuilt in the loop. Any exception is swallowed,
            // so rows after the failing one keep their old lists.
            try
            {
                this.RefreshLinkedAccountsList(adListItem);

                foreach (AccountDiscoveryList listitem in this.DiscoveredAccountList)
                {
                    // Reference comparison, so the row already rebuilt above is not rebuilt twice.
                    if (listitem == adListItem)
                    {
                        continue;
                    }

                    this.RefreshLinkedAccountsList(listitem);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// The RefreshLinkedAccountsList
        /// </summary>
        /// <param name="adListItem">The adListItem<see cref="AccountDiscoveryList"/></param>
        public void RefreshLinkedAccountsList(AccountDiscoveryList adListItem)
        {
            // Only rows with exactly three actions are rebuilt. Null rows and rows with any other
            // action count keep their LinkToAccounts unchanged.
            if (adListItem != null && adListItem.AccountAddAcctSelection.Count == 3)
            {
                foreach (AccountLinkToSelectionOptions z in adListItem.AccountAddAcctSelection)
                {
                    if (z.AccountLinkToAccounts != null && z.AccountLinkToAccounts.Count > 0)
                    {
                        // The list is cleared and refilled each time, so it always reflects the
                        // current claims rather than piling up entries.
                        z.LinkToAccounts.Clear();

                        foreach (AccountLinkToAccountDetails details in z.AccountLinkToAccounts)
                        {
                            bool available = true;
                            // A candidate is hidden when any other row's CurrentLinkedHacct equals
                            // its handle. The row's own claim never hides it. For example, if row
                            // A holds 42, a candidate with handle 42 disappears from row B's list
                            // but stays in row A's.
                            foreach (AccountDiscoveryList rowItem in this.DiscoveredAccountList)
                            {
                                if (rowItem == adListItem)
                                {
                                    continue;
                                }

                                if (details.Handle == rowItem.CurrentLinkedHacct)
                                {
                                    available = false;
                                }
                            }

                            if (available)
                            {
                                z.LinkToAccounts.Add(details);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The RetrieveAccountListData
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        public string RetrieveAccountListData()
        {
            // Null and empty lists both return an empty JSON array without touching the rows.
            if (this.DiscoveredAccountList == null || this.DiscoveredAccountList.Count == 0)
            {
                return "[]";
            }

            // The serialize/deserialize round trip yields new row objects, so the mapping below
            // edits copies and leaves the bound rows as they are. The copies have no parent view
            // model set.
            string origJsonData = JsonConvert.SerializeObject(this.DiscoveredAccountList);
            List<AccountDiscoveryList> updatedList = new List<AccountDiscoveryList>();

            updatedList = JsonConvert.DeserializeObject<List<AccountDiscoveryList>>(origJsonData);
            if (updatedList == null)
            {
                return "[]";
            }

            // Rows are paired by index, bounded by the shorter of the two lists. The assigned
            // CurrentAddAcct is the live option object, shared with the bound row.
            for (int i = 0; i < this.DiscoveredAccountList.Count && i < updatedList.Count; i++)
            {
                // Update the AccountLinkToSelectionOptions with the selected option (this is a separate element and is not taken care of by the json serialization) which is required 
                // later to assign other properties based on the selected index.
                updatedList[i].CurrentAddAcct = this.DiscoveredAccountList[i].CurrentAddAcct;
                // A source row with a null CurrentAddAcct, which happens when that row had no
                // options, is skipped here.
                if (this.DiscoveredAccountList[i].CurrentAddAcct != null && this.DiscoveredAccountList[i].CurrentAddAcct.Value == 2)
                {
                    updatedList[i].CurrentAddAcct.SelectedLinkToAccount = this.DiscoveredAccountList[i].CurrentAddAcct.SelectedLinkToAccount;
                }
            }

            foreach (AccountDiscoveryList account in updatedList)
            {
                // Rows without an action get the same fallback as in the constructor. The result
                // may stay null when the row has no options.
                if (account.CurrentAddAcct == null)
                {
                    List<AccountLinkToSelectionOptions> actions = account.AccountAddAcctSelection;
                    var option1 = actions?.FirstOrDefault(a => a.Value == account.InitialAddAcct);
                    if (option1 == null)
                    {
                        option1 = actions?.FirstOrDefault(a => a.Value == 0);

                        if (option1 == null)
                        {
                            option1 = actions?.FirstOrDefault();
                        }
                    }

                    account.CurrentAddAcct = option1;
                }

                // Rows that neither need enabling nor need a connectivity upgrade are passed
                // through as received.
                if (account.IsReadOnlyRow)
                {
                    continue;
                }

                // For synced rows, this is true only with AccountSelected set and action Value 0.
                // For other rows, it needs AccountSelected and any action except Value 1.
                if (account.IsAcctSelected)
                {
                    if (account.CurrentAddAcct != null && account.CurrentAddAcct.Value == 0)
                    {
                        // Adding as new gives option 0, or 3 for synced rows, and clears both the
                        // existing-account flag and the handle.
                        account.AccountAddAcctOption = account.AccountSyncedAcct ? 3 : 0;
                        account.AccountEnableExisting = false;
                        account.AccountHandle = 0;
                    }
                    else if (account.CurrentAddAcct != null)
                    {
                        // Any other selected action maps to option 1 with the existing-account
                        // flag set. The handle is copied from CurrentLinkedHacct only when a
                        // link-to account was chosen. Otherwise AccountHandle keeps its
                        // deserialized value.
                        account.AccountAddAcctOption = 1; // OLB_ALA_ADD_TO_GARMEVO = 1, OLB_ALA_ADD_TO_GARMEVO_LINK_TO = 2,
                        account.AccountEnableExisting = true;

                        if (account.CurrentAddAcct.SelectedLinkToAccount != null)
                        {
                            account.AccountHandle = account.CurrentLinkedHacct;
                        }
                    }

                    account.AccountSelected = true;

                    // Intent mapping: IntentType 0 clears both flags. With two intent options, a
                    // non-zero intent sets the business flag if option 1's name contains
                    // "Business", else the rental flag. With more options, IntentType 1 sets
                    // business and any other non-zero value sets rental; for example, 3 gives
                    // rental. With no options, both stay false.
                    var countIntentTypes = account.AccountIntentSelection != null ? account.AccountIntentSelection.Count : 0;     // All Type, Personal+Rental , Personal+Business or Personal
                    if (account.IntentType == 0)
                    {
                        account.AccountBizOnly = false;
                        account.AccountRentalOnly = false;
                    }
                    else
                    {
                        account.AccountBizOnly = false;
                        account.AccountRentalOnly = false;

                        if (countIntentTypes == 2)
                        {
                            if (account.AccountIntentSelection[1].Name.Contains("Business"))
                            {
                                account.AccountBizOnly = true;
                            }
                            else
                            {
                                account.AccountRentalOnly = true;
                            }
                        }
                        else if (countIntentTypes > 0)
                        {
                            if (account.IntentType == 1)
                            {
                                account.AccountBizOnly = true;
                            }
                            else
                            {
                                account.AccountRentalOnly = true;
                            }
                        }
                    }
                }
                else
                {
                    // Every unselected editable row, including one whose action has Value 1, goes
                    // out as option 2 with AccountSelected false.
                    account.AccountAddAcctOption = 2;
                    account.AccountSelected = false;
                }
            }

            // Properties marked JsonIgnore, such as CurrentAddAcct, are not written, so the result
            // carries only the mapped fields.
            return JsonConvert.SerializeObject(updatedList);
        }

        /// <summary>
        /// The OnAddAllCommand
        /// </summary>
        private void OnAddAllCommand()
        {
            // Switches each editable, currently unselected row to the option named "Add to
            // Garmevo". First throws if a row lacks that option. A row whose AccountSelected is
            // false still reads as unselected afterwards, because IsAcctSelected also requires
            // that flag.
            foreach (AccountDiscoveryList account in this.DiscoveredAccountList)
            {
                if (!account.IsReadOnlyRow && !account.IsAcctSelected)
                {
                    account.CurrentAddAcct = account.AccountAddAcctSelection.First(a => a.Name == "Add to Garmevo");
                }
            }
        }

        /// <summary>
        /// The OnIgnoreAllCommand
        /// </summary>
        private void OnIgnoreAllCommand()
        {
            // Switches each editable, currently selected row to the option named "Don't add to
            // Garmevo". First throws if that option is missing.
            foreach (AccountDiscoveryList account in this.DiscoveredAccountList)
            {
                if (!account.IsReadOnlyRow && account.IsAcctSelected)
                {
                    account.CurrentAddAcct = account.AccountAddAcctSelection.First(a => a.Name == "Don't add to Garmevo");
                }
            }
        }
    }
}
