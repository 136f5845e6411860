/*
 * View model for the list of offline account types shown while adding an account. The constructor
 * picks Canadian or default label resources for several entries and decides whether the 529 plan
 * option is shown. AddAccountCommand receives a string key from the view and maps it through
 * GetAccountSubType. Investment subtypes close the window and open the investment account dialog,
 * and every other subtype, including an unknown key, goes to Utility.AccountTypeFunctionality
 * together with the parent window and the loan flow flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using EvmeFen.AddAccount.Resources;
using EvmeFen.AddAccount.Utility;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.AddAccount.ViewModel
{
    /// <summary>
    /// Holds logic and UI elements for the offline account types shown during account add.
    /// </summary>
    public class OfflineAccountsVm : ViewModelBase
    {
        #region Commands
        /// <summary>
        /// Command for adding account.
        /// </summary>
        public DelegateCommand<object> AddAccountCommand { get; set; }
        #endregion

        #region Properties

        /// <summary>
        /// Set in the constructor: false when Utility.IsCanada is true, true otherwise.
        /// </summary>
        public bool Show529Plan
        {
            get { return show529Plan; }
            set
            {
                show529Plan = value;
                RaisePropertyChanged(() => this.Show529Plan);
            }
        }

        #region AccountTypeString
        
        /// <summary>
        /// Account name for Checking.
        /// </summary>
        public string CheckingType
        {
            get { return checkingType; }
            set
            {
                checkingType = value;
                this.RaisePropertyChanged(() => this.CheckingType);
            }
        }

        /// <summary>
        /// Account name for property.
        /// </summary>
        public string OtherAssetsAndLiabilitiesPropertyLink
        {
            get { return otherAssetsAndLiabilitiesPropertyLink; }
            set
            {
                otherAssetsAndLiabilitiesPropertyLink = value;
                this.RaisePropertyChanged(() => this.OtherAssetsAndLiabilitiesPropertyLink);
            }
        }

        /// <summary>
        /// Account name for 401K.
        /// </summary>
        public string OfflineAccount401
        {
            get { return offlineAccount401; }
            set
            {
                offlineAccount401 = value;
                this.RaisePropertyChanged(() => this.OfflineAccount401);
            }
        }

        /// <summary>
        /// Account name for IRA.
        /// </summary>
        public string OfflineAccountIRA
        {
            get { return offlineAccountIRA; }
            set
            {
                offlineAccountIRA = value;
                this.RaisePropertyChanged(() => this.OfflineAccountIRA);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Initializes a new instance of the OfflineAccountsVm class.
        /// </summary>
        /// <param name="parentWindow">Window on which we need to do it.</param>
        public OfflineAccountsVm(Window parentWindow, bool isLoanAccountFlow = false)
        {
            this.isLoanFlow = isLoanAccountFlow;
            this.parentWindow = parentWindow;
            AddAccountCommand = new DelegateCommand<object>(OnAddAccountCommand);
            // For Canada, the 401 and IRA properties hold the retirement and TFSA labels instead.
            // The property names stay the same, so view bindings do not change with the country.
            if (Utility.Utility.IsCanada)
            {
                CheckingType = AddAccountResource.OfflineAccount_Banking_CheckingCA;
                OfflineAccount401 = AddAccountResource.OfflineAccount_Retirement;
                OfflineAccountIRA = AddAccountResource.OfflineAccount_Tfsa;
                OtherAssetsAndLiabilitiesPropertyLink = AddAccountResource.OtherAssetsAndLiabilities_Property_LinkCA;
                Show529Plan = false;
            }
            else
            {
                Show529Plan = true;
                CheckingType = AddAccountResource.OfflineAccount_Banking_Checking;
                OfflineAccount401 = AddAccountResource.OfflineAccount_IR_401;
                OfflineAccountIRA = AddAccountResource.OfflineAccount_IR_IRA;
                OtherAssetsAndLiabilitiesPropertyLink = AddAccountResource.OtherAssetsAndLiabilities_Property_Link;
            }
        }

        /// <summary>
        /// Static map shared by all instances, filled on the first call to GetAccountSubType; it
        /// ends up holding 18 entries, within the initial capacity of 20.
        /// </summary>
        private static readonly Dictionary<string, AccountSubType> accountToString = new Dictionary<string, AccountSubType>(20);

        private readonly Window parentWindow;
        /// <summary>
        /// Passed on to AccountTypeFunctionality for non-investment types only.
        /// </summary>
        private bool isLoanFlow;
        private string checkingType;
        private string otherAssetsAndLiabilitiesPropertyLink;
        private string offlineAccountIRA;
        private string offlineAccount401;
        private bool show529Plan;

        /// <summary>
        /// [Add Account] Dialog for Offline UI.
        /// </summary>
        /// <param name="accountName">Account name.</param>
        private void OnAddAccountCommand(object accountName)
        {
            // A parameter that is null or not a string becomes null here, and that, like an empty
            // or whitespace key, does nothing.
            string accountType = accountName as string;
            if (!string.IsNullOrWhiteSpace(accountType))
            {
                AccountSubType subType = GetAccountSubType(accountType);
                switch (subType)
                {
                    // Each of these five investment subtypes closes the window and clears the
                    // session's selected institution before the investment account dialog opens
                    // with the chosen subtype.
                    case AccountSubType.Brokerage:
                    case AccountSubType.FiveTwoNine:
                    case AccountSubType.OtherInvestments:
                    case AccountSubType.Ira:
                    case AccountSubType.FourZeroOne:
                        {
                            this.parentWindow.Close();
                            AddAccountHelper.SessionInfo.SelectedInstitution = null;
                            AddAccountHelper.Instance.InvestmentAccountDialog(subType);
                        }

                        break;
                    // Covers the banking, loan, asset and liability subtypes, plus
                    // AccountTypeInvalid for an unknown key. The subtype is passed as its integer
                    // value, and this window is not closed here.
                    default:
                        {
                            Utility.Utility.AccountTypeFunctionality(this.parentWindow, Convert.ToInt32(subType), false, isLoanFlow);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Maps a view key to its subtype using the dictionary's default comparer, so matching is
        /// case-sensitive. For example, "Ira" gives AccountSubType.Ira while "ira" gives
        /// AccountTypeInvalid. A null key makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public static AccountSubType GetAccountSubType(string accountType)
        {
            // The map is filled only while it is empty, so later calls reuse the same entries.
            if (accountToString.Count == 0)
            {
                accountToString.Add("Checking", AccountSubType.Checking);
                accountToString.Add("Savings", AccountSubType.Savings);
                accountToString.Add("CreditCard", AccountSubType.CreditCard);
                accountToString.Add("Brokerage", AccountSubType.Brokerage);
                accountToString.Add("FourZeroOne", AccountSubType.FourZeroOne);
                accountToString.Add("Ira", AccountSubType.Ira);
                accountToString.Add("FiveTwoNine", AccountSubType.FiveTwoNine);
                accountToString.Add("OtherInvestments", AccountSubType.OtherInvestments);
                accountToString.Add("Loan", AccountSubType.Loan);
                accountToString.Add("Heloc", AccountSubType.Heloc);
                accountToString.Add("CashOnHand", AccountSubType.CashOnHand);
                accountToString.Add("HomeRental", AccountSubType.HomeRental);
                accountToString.Add("CarTruckVanRv", AccountSubType.CarTruckVanRv);
                accountToString.Add("NonCashAssets", AccountSubType.NonCashAssets);
                accountToString.Add("DebtsOtherThanLoans", AccountSubType.DebtsOtherThanLoans);
                // These two keys spell out "Accounts" while the subtype names abbreviate it, so
                // the view must send the spelled-out key.
                accountToString.Add("AccountsReceivable", AccountSubType.AcctsReceivable);
                accountToString.Add("AccountsPayable", AccountSubType.AcctsPayable);
                accountToString.Add("Mortgage", AccountSubType.Mortgage);
            }

            AccountSubType subType;
            if (accountToString.TryGetValue(accountType, out subType))
            {
                return subType;
            }

            return AccountSubType.AccountTypeInvalid;
        }
    }
}
