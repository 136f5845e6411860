/*
 * Drives a password-reset identity check. It shows up to four questions built from data on
 * PasswordResetHelper.Instance.QDFData, collects the answers, checks them through a shared table
 * of per-question strategies, and then shows a ValidationResultPage. The constructor reads an
 * optional XML config from the common application data folder, then fills the account and mortgage
 * pick lists. Each list mixes real entries with randomly chosen config names and is shuffled. The
 * enable flag for question 1 or 4 is set when its list is built. The flag for question 2 or 3 is
 * set only when the question text getter runs. Those flags decide whether forward navigation is
 * allowed and which questions are counted when the answers are checked.
 */
namespace EvmeFen.PasswordResetHandler.ViewModel
{
    using Intuit.Dalvevik.Quicken.Interface;
    using Intuit.Dalvevik.Quicken.Interface.Commanding;
    using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
    using Intuit.Dalvevik.Quicken.Interface.Helpers;
    using EvmeFen.Common;
    using EvmeFen.Common.Utility;
    using EvmeFen.PasswordResetHandler.Helper;
    using EvmeFen.PasswordResetHandler.Models;
    using EvmeFen.PasswordResetHandler.Resource;
    using EvmeFen.PasswordResetHandler.Views;
    using EvmeFen.PasswordResetHandler.ViewModel.StrategyHandler;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Xml;

    /// <summary>
    /// View Model class for Security Questions Page.
    /// </summary>
    internal class SecurityQuestionsPageVM : NavigationVm
    {
        #region Private Variable

        /// <summary>
        /// The number of real QDF accounts listed in question one.
        /// </summary>
        private const int ListedQdfAccountCount = 5;

        /// <summary>
        /// account name.
        /// </summary>
        private string accountName;

        /// <summary>
        /// Credit card purchase amount
        /// </summary>
        private string creditCardPayeeAmount;

        /// <summary>
        /// Credit card payment amount
        /// </summary>
        private string creditCardPaymentAmount;

        /// <summary>
        /// Mortgage payment institution.
        /// </summary>
        private string mortgagePaymentInstitution;

        /// <summary>
        /// selected account names
        /// </summary>
        private string selectedAccountNames;

        #endregion

        #region Public Variables/Getters/Setters

        /// <summary>
        /// Dictionary to hold the security question strategies.
        /// </summary>
        private static Dictionary<SecurityQuestion, ISecurityQuestionStrategy> _securityQuestionStrategies = new Dictionary<SecurityQuestion, ISecurityQuestionStrategy>();

        /// <summary>
        /// count to hold number of questions answered incorrectly.
        /// </summary>
        private int numberOfQuestionsAnsweredInCorrect;

        /// <summary>
        /// Holds the configuration file data.
        /// </summary>
        private PasswordRemoverData configurationData;

        /// <summary>
        ///  account name.
        /// </summary>
        public string AccountName
        {
            // Backing value for a typed answer; this class only reads and writes it through this
            // property.
            get 
            { 
                return this.accountName;
            }

            // Each answer setter also re-queries NavigateForwardCommand, so the forward button's
            // enabled state follows the user's typing through CanNavigateForwardExecute.
            set
            {
                this.accountName = value;
                this.RaisePropertyChanged(() => this.AccountName);
                this.NavigateForwardCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets amount which are due to payee
        /// </summary>
        public string CreditCardPayeeAmount
        {
            get
            {
                return this.creditCardPayeeAmount;
            }

            // Read by CanNavigateForwardExecute when question 2 is enabled: a blank or
            // whitespace-only value keeps the forward command disabled.
            set
            {
                this.creditCardPayeeAmount = value;
                this.RaisePropertyChanged(() => this.CreditCardPayeeAmount);
                this.NavigateForwardCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets mortgage payment institution.
        /// </summary>
        public string MortgagePaymentInstitution
        {
            get
            {
                return this.mortgagePaymentInstitution;
            }

            set
            {
                // The value is stored and announced only when the mortgage list has at least one
                // entry and the value differs from the type-name text of its first entry.
                // Otherwise the stored value is left unchanged, for example when
                // OnMortgageAccountSelected passes string.Empty on an empty list. The command is
                // re-queried in every case.
                if (MortgageAccounts.Count > 0 && value != MortgageAccounts[0].GetType().ToString())
                {
                    this.mortgagePaymentInstitution = value;
                    this.RaisePropertyChanged(() => this.MortgagePaymentInstitution);
                }

                this.NavigateForwardCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets amount which are paid to creditcards
        /// </summary>
        public string CreditCardPaymentAmount
        {
            get
            {
                return this.creditCardPaymentAmount;
            }

            // Read by CanNavigateForwardExecute when question 3 is enabled; whitespace-only input
            // counts as unanswered.
            set
            {
                this.creditCardPaymentAmount = value;
                this.RaisePropertyChanged(() => this.CreditCardPaymentAmount);
                this.NavigateForwardCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets Security Question1
        /// </summary>
        public string SecurityQuestion1
        {
            get
            {
                string securityQuestion = null;
                // Returns null when there is no QDF data or collection; the question text is
                // filled with AccountsIndex from the resource format string. This getter does not
                // change SecurityQuestion1Enabled, which InitializeAccountNames sets.
                if (PasswordResetHelper.Instance.QDFData != null && PasswordResetHelper.Instance.QDFData.QdfDataCollection != null)
                {
                    securityQuestion = string.Format(PasswordResetResource.securityquestion1, PasswordResetHelper.Instance.QDFData.QdfDataCollection.AccountsIndex);
                }

                return securityQuestion;
            }
        }

        /// <summary>
        /// Gets Security Question2
        /// </summary>
        public string SecurityQuestion2
        {
            get
            {
                string securityQuestion = null;

                try
                {
                    // The flag is cleared before the data check, so a reread with missing data
                    // turns question 2 off. Reading this getter is the only place in this class
                    // that sets SecurityQuestion2Enabled, so the flag stays false until the view
                    // reads the text.
                    this.SecurityQuestion2Enabled = false;
                    // QdfDataCollection itself is not null-checked here; if it is null, the
                    // resulting exception is caught and logged, the flag stays false and the
                    // notifications below are skipped.
                    if (PasswordResetHelper.Instance.QDFData != null && PasswordResetHelper.Instance.QDFData.QdfDataCollection.CreditCardPayeeData != null && PasswordResetHelper.Instance.QDFData.QdfDataCollection.CreditCardPayeeData.Length != 0)
                    {
                        // Only the first payee entry is used for the question, even when several
                        // exist.
                        var getSingleCardPayeeData = PasswordResetHelper.Instance.QDFData.QdfDataCollection.CreditCardPayeeData[0];
                        // The payee, date and card number are wrapped in bold tags before being
                        // placed into the resource format string, so the view is expected to
                        // render that markup.
                        securityQuestion = string.Format(PasswordResetResource.securityquestion2, PasswordResetHelper.Instance.QDFData.QdfDataCollection.PayeeIndex, "<b>" + getSingleCardPayeeData.Payee + "</b>", "<b>" + getSingleCardPayeeData.Date + "</b>", "<b>" + getSingleCardPayeeData.CardNumber + "</b>");
                        this.SecurityQuestion2Enabled = true;
                    }

                    // NoDataEnabled is recomputed from the flags, so it is announced whenever a
                    // flag may have changed.
                    this.RaisePropertyChanged(() => this.SecurityQuestion2Enabled);
                    this.RaisePropertyChanged(() => this.NoDataEnabled);
                }
                catch (Exception ex)
                {
                       // Errors are logged and the getter returns null, so a failure shows no
                       // question text rather than crashing the binding.
                       IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SecurityQuestionsPageVM::SecurityQuestion2 - " + ex.Message, logType.FILE);  
                }

                return securityQuestion;
            }
        }

        /// <summary>
        /// Gets Security Question3
        /// </summary>
        public string SecurityQuestion3
        {
            get
            {
                string securityQuestion = null;

                try
                {
                    // Same pattern as question 2: the flag is cleared, then set true only when at
                    // least one credit card payment entry exists.
                    this.SecurityQuestion3Enabled = false;
                    if (PasswordResetHelper.Instance.QDFData != null && PasswordResetHelper.Instance.QDFData.QdfDataCollection.CreditCardPaymentData != null && PasswordResetHelper.Instance.QDFData.QdfDataCollection.CreditCardPaymentData.Length != 0)
                    {
                        // Uses the card number and date of the first payment entry only; the
                        // user's answer for this question is held in CreditCardPaymentAmount.
                        securityQuestion = string.Format(PasswordResetResource.securityquestion3, PasswordResetHelper.Instance.QDFData.QdfDataCollection.PaymentIndex, "<b>" + PasswordResetHelper.Instance.QDFData.QdfDataCollection.CreditCardPaymentData[0].CardNumber + "</b>", "<b>" + PasswordResetHelper.Instance.QDFData.QdfDataCollection.CreditCardPaymentData[0].Date + "</b>");
                        this.SecurityQuestion3Enabled = true;
                    }

                    this.RaisePropertyChanged(() => this.SecurityQuestion3Enabled);
                    this.RaisePropertyChanged(() => this.NoDataEnabled);
                }
                catch (Exception ex)
                {
                       IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SecurityQuestionsPageVM::SecurityQuestion3 - " + ex.Message, logType.FILE);  
                }

                return securityQuestion;
            }
        }

        /// <summary>
        /// Gets Security Question4
        /// </summary>
        public string SecurityQuestion4
        {
            get
            {
                string securityQuestion = null;

                try
                {
                    // Clears the flag, then sets it again when mortgage data exists.
                    // InitializeMortgageAccountNames also sets this flag from the same array's
                    // length.
                    this.SecurityQuestion4Enabled = false;
                    if (PasswordResetHelper.Instance.QDFData != null && PasswordResetHelper.Instance.QDFData.QdfDataCollection.MortgagePaymentData != null && PasswordResetHelper.Instance.QDFData.QdfDataCollection.MortgagePaymentData.Length != 0)
                    {
                        // Shows the amount and date of the first mortgage entry; the user answers
                        // by picking an entry from MortgageAccounts, which ends up in
                        // MortgagePaymentInstitution.
                        securityQuestion = string.Format(PasswordResetResource.securityquestion4, PasswordResetHelper.Instance.QDFData.QdfDataCollection.MortgageIndex, "<b>" + PasswordResetHelper.Instance.QDFData.QdfDataCollection.MortgagePaymentData[0].Amount + "</b>", "<b>" + PasswordResetHelper.Instance.QDFData.QdfDataCollection.MortgagePaymentData[0].Date + "</b>");
                        this.SecurityQuestion4Enabled = true;
                    }

                    this.RaisePropertyChanged(() => this.SecurityQuestion4Enabled);
                    this.RaisePropertyChanged(() => this.NoDataEnabled);
                }
                catch (Exception ex)
                {
                       IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SecurityQuestionsPageVM::SecurityQuestion4 - " + ex.Message, logType.FILE);  
                }

                return securityQuestion;
            }
        }
       
        /// <summary>
        /// Gets or sets collection to hold account names.
        /// </summary>
        public ObservableCollection<AccountsData> UserAccounts { get; set; }

        /// <summary>
        /// Gets or sets collection to hold mortgage account names
        /// </summary>
        public ObservableCollection<MortgagePaymentData> MortgageAccounts { get; set; }

        /// <summary>
        /// Account selection.
        /// </summary>
        public DelegateCommand AccountSelected { get; set; }

        /// <summary>
        /// Mortgage Account selection.
        /// </summary>
        public DelegateCommand MortgageAccountSelected { get; set; }

        /// <summary>
        /// Gets or sets a value holding the selected account names.
        /// </summary>
        public string SelectedAccountNames
        {
            // The getter substitutes placeholder text for an empty value.
            // CanNavigateForwardExecute compares against that placeholder, so clearing every
            // selection blocks navigation while question 1 is enabled.
            get
            {
                try
                {
                    this.AccountNamesListForegroundColor = Brushes.Black;
                    // For example, after OnAccountSelected with nothing ticked the field is "",
                    // which is replaced here by the placeholder and drawn with the fixed non-black
                    // brush below. Any real name list is drawn in black.
                    if (string.IsNullOrEmpty(selectedAccountNames) || selectedAccountNames == "Select Account Names...")
                    {
                        selectedAccountNames = "Select Account Names...";
                        // The foreground brush is rebuilt from a literal colour string each time
                        // the placeholder is shown; AccountNamesListForegroundColor is announced
                        // afterwards in both branches.
                        this.AccountNamesListForegroundColor = (SolidColorBrush)new BrushConverter().ConvertFrom(@"#FF6C6565");
                    }

                    this.RaisePropertyChanged(() => this.AccountNamesListForegroundColor);
                }
                catch (Exception ex)
                {
                       IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SecurityQuestionsPageVM::SelectedAccountNamesGet - " + ex.Message, logType.FILE);  
                }

                return selectedAccountNames;
            }

            set
            {
                try
                {
                    this.AccountNamesListForegroundColor = Brushes.Black;
                    if (string.IsNullOrEmpty(selectedAccountNames) || selectedAccountNames == "Select Account Names...")
                    {
                        selectedAccountNames = "Select Account Names...";
                        this.AccountNamesListForegroundColor = (SolidColorBrush)new BrushConverter().ConvertFrom(@"#FF6C6565");
                    }

                    this.RaisePropertyChanged(() => this.AccountNamesListForegroundColor);
                }
                catch (Exception ex)
                {
                       IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SecurityQuestionsPageVM::SelectedAccountNamesSet - " + ex.Message, logType.FILE);  
                }
            }
        }
      
        /// <summary>
        /// Gets or sets Brush object holding the foreground color which of account select combo box.
        /// </summary>
        public Brush AccountNamesListForegroundColor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to enable Security Question 1
        /// </summary>
        public bool SecurityQuestion1Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to enable Security Question 2
        /// </summary>
        public bool SecurityQuestion2Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to enable Security Question 3
        /// </summary>
        public bool SecurityQuestion3Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to enable Security Question 4
        /// </summary>
        public bool SecurityQuestion4Enabled { get; set; }

        /// <summary>
        /// Gets a value indicating whether to show No Data Messgae
        /// </summary>
        public bool NoDataEnabled
        {
            get
            {
                // True when at least one question is enabled, despite its name;
                // CanNavigateForwardExecute requires it, so with every question disabled the
                // forward command stays off.
                return this.SecurityQuestion1Enabled || this.SecurityQuestion2Enabled || this.SecurityQuestion3Enabled || this.SecurityQuestion4Enabled;
            }
        }

        /// <summary>
        /// Gets value for KeyboardNavigationMode
        /// </summary>
        public KeyboardNavigationMode EnableTabNavigation
        {
            get
            {
                // Tab navigation is switched off (None) whenever any question is enabled and left
                // as Continue only when none is.
                KeyboardNavigationMode keyboardNavigationMode = KeyboardNavigationMode.Continue;

                if (this.NoDataEnabled)
                {
                    keyboardNavigationMode = KeyboardNavigationMode.None;
                }

                return keyboardNavigationMode;
            }
        }
        #endregion

        #region CTor

        /// <summary>
        /// Initializes a new instance of the <see cref="SecurityQuestionsPageVM" /> class.
        /// </summary>
        /// <param name="mainModelWindow">The main modal window.</param>
        public SecurityQuestionsPageVM(Window mainModelWindow)
        {
            try
            {
                // The tracking event is sent before any state is set, so it is recorded even if a
                // later step fails.
                Utility.TrackEvent(StringConstants.Tracking_Started);
                this.numberOfQuestionsAnsweredInCorrect = 0;
                this.MainModalWindow = mainModelWindow;
                       // The result starts as PARTIAL; OnNavigateForwardExecuted only ever lowers
                       // it to FAILED, so a passed check leaves this value in place.
                       PasswordResetHelper.Instance.PasswordResetResult = eDataFilePassword.PARTIAL;
                // The config must be parsed first because both initializers read configurationData
                // to add extra names; with no config, only QDF entries are listed.
                this.ParseConfigurationFile();
                this.InitializeAccountNames();
                this.InitializeMortgageAccountNames();
                // Commands are created after the lists exist, since their handlers read
                // UserAccounts and MortgageAccounts.
                this.AccountSelected = new DelegateCommand(this.OnAccountSelected);
                this.MortgageAccountSelected = new DelegateCommand(this.OnMortgageAccountSelected);
                // At this point only questions 1 and 4 can be enabled, because the flags for
                // questions 2 and 3 are set only when their text getters are read.
                if (!this.NoDataEnabled)
                {
                    Utility.TrackEvent(StringConstants.Tracking_NoSecurityQuestions);
                }

                // Runs last, so if an earlier step throws out of this try block the strategy table
                // may stay empty. ValidateAnswerToSecurityQuestion would then throw and
                // OnNavigateForwardExecuted would treat that as a failure.
                this.AddSecurityQuestionStrategies();
            }
            catch (Exception ex)
            {
                   // Constructor errors are logged and swallowed, leaving a partly initialised
                   // view model.
                   IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SecurityQuestionsPageVM::SecurityQuestionsPageVM - " + ex.Message, logType.FILE);  
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Parse configuration file in ProgramData and deserialize it to corresponding object
        /// </summary>
        private void ParseConfigurationFile()
        {
            try
            {
                XmlDocument configDoc = new XmlDocument();
                // The path is built by plain concatenation, so the constant must begin with a path
                // separator to form a valid path.
                string configFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + StringConstants.PasswordRemoverConfigPath;
                // When the file is absent, configurationData stays null and no extra names are
                // added to either list.
                if (!string.IsNullOrEmpty(configFilePath) && File.Exists(configFilePath))
                {
                    configDoc.Load(configFilePath);
                    // The whole loaded document is serialised back to text and deserialised into
                    // PasswordRemoverData; malformed XML or a shape mismatch is logged by the
                    // catch below.
                    this.configurationData = EvmeFen.Common.Utility.ReflectionUtils.DeSerializeObject<PasswordRemoverData>(configDoc.OuterXml);
                }
            }
            catch (Exception ex)
            {
                   IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SecurityQuestionsPageVM::ParseConfigurationFile - " + ex.Message, logType.FILE);  
            }
        }

        /// <summary>
        /// Initialize account names.
        /// </summary>
        private void InitializeAccountNames()
        {
            try
            {
                // The collection is created once and then cleared rather than replaced, so
                // existing bindings keep the same instance.
                if (this.UserAccounts == null)
                {
                    this.UserAccounts = new ObservableCollection<AccountsData>();
                }

                this.UserAccounts.Clear();
                // With no QDF data the flag keeps its prior value and no change notification is
                // raised.
                if (PasswordResetHelper.Instance.QDFData != null)
                {
                    //// takes first half based on configuration or all accounts
                    var userAccountsFromQDF = PasswordResetHelper.Instance.QDFData.QdfDataCollection.AccountsData;
                    // A missing QdfDataCollection or AccountsData array throws here and is handled
                    // by the catch, leaving the list empty.
                    if (userAccountsFromQDF.Length == 0)
                    {
                        this.SecurityQuestion1Enabled = false;
                    }
                    else
                    {
                        ObservableCollection<AccountsData> accountsCollection = new ObservableCollection<AccountsData>();

                        this.SecurityQuestion1Enabled = true;
                        // Caps how many real accounts are listed. CheckIfAllUserAccountsSelected
                        // takes the same first ListedQdfAccountCount entries, so both methods
                        // agree on which names are real.
                        var noOfAccountsFromQDF = ListedQdfAccountCount;
                        Account[] accountRandomListFromConfig = null;
                        int[] configAccountIndexes = null;
                        if (this.configurationData != null && this.configurationData.AccountDetails != null)
                        {
                            accountRandomListFromConfig = this.configurationData.AccountDetails.Accounts;
                            // The config indexes are sorted by fresh GUIDs to get a random order,
                            // and the first half (rounded down) is kept. For example, 7 config
                            // accounts give 3 distinct random picks, and 1 config account gives
                            // none.
                            configAccountIndexes = Enumerable.Range(0, accountRandomListFromConfig.Length)
          .OrderBy(g => Guid.NewGuid()).Take((accountRandomListFromConfig.Length / 2)).ToArray();
                        }

                        // The counter starts at ListedQdfAccountCount and stops the loop when it
                        // reaches zero. For example, 8 QDF accounts give the first 5, and 3
                        // accounts give all 3.
                        foreach (var data in userAccountsFromQDF)
                        {
                            accountsCollection.Add(data);
                            noOfAccountsFromQDF--;
                            if (noOfAccountsFromQDF == 0)
                            {
                                break;
                            }
                        }

                        // The same null checks as above guard this loop, so configAccountIndexes
                        // is non-null whenever it is used here.
                        if (this.configurationData != null && this.configurationData.AccountDetails != null)
                        {
                            for (int index = 0; index < configAccountIndexes.Length; index++)
                            {
                                // Config names are added as new AccountsData built from the name
                                // and false, mixed in with the real entries before the shuffle.
                                accountsCollection.Add(new AccountsData(accountRandomListFromConfig[configAccountIndexes[index]].AccountName, false));
                            }
                        }

                        // Items are moved one by one at random positions into UserAccounts, so
                        // real and config names appear in random order. The inner loop empties the
                        // working list, so the outer loop runs once.
                        while (accountsCollection.Count > 0)
                        {
                            Random randomIndex = new Random();
                            int maxValue = 0;
                            while (accountsCollection.Count > 0)
                            {
                                maxValue = randomIndex.Next(0, accountsCollection.Count);
                                this.UserAccounts.Add(accountsCollection[maxValue]);
                                accountsCollection.RemoveAt(maxValue);
                            }
                        }
                    }

                    // All three notifications are raised even when the list is empty, so the view
                    // refreshes the question 1 visibility and the list together.
                    this.RaisePropertyChanged(() => this.SecurityQuestion1Enabled);
                    this.RaisePropertyChanged(() => this.NoDataEnabled);
                    this.RaisePropertyChanged(() => this.UserAccounts);
                }
            }
            catch (Exception ex)
            {
                   // Any failure leaves UserAccounts empty or partly filled, and the enable flag
                   // as far as it was set.
                   IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SecurityQuestionsPageVM::InitializeAccountNames - " + ex.Message, logType.FILE);  
            }
        }

        /// <summary>
        /// Initialize mortgage account names.
        /// </summary>
        private void InitializeMortgageAccountNames()
        {
            try
            {
                if (this.MortgageAccounts == null)
                {
                    this.MortgageAccounts = new ObservableCollection<MortgagePaymentData>();
                }

                this.MortgageAccounts.Clear();
                if (PasswordResetHelper.Instance.QDFData != null)
                {
                    //// takes first half based on configuration or all accounts
                    var jsonMortgageAccounts = PasswordResetHelper.Instance.QDFData.QdfDataCollection.MortgagePaymentData;
                    // Unlike the account list, every QDF mortgage entry is listed, with no cap.
                    if (jsonMortgageAccounts.Length == 0)
                    {
                        this.SecurityQuestion4Enabled = false;
                    }
                    else
                    {
                        ObservableCollection<MortgagePaymentData> accountsCollection = new ObservableCollection<MortgagePaymentData>();

                        this.SecurityQuestion4Enabled = true;
                        Account[] accountRandomListFromConfig = null;
                        int[] configAccountIndexes = null;
                        if (this.configurationData != null && this.configurationData.MortgageAccountDetails != null)
                        {
                            accountRandomListFromConfig = this.configurationData.MortgageAccountDetails.Accounts;
                            // Half of the config mortgage names (rounded down), picked in
                            // GUID-random order, are added as extra entries. For example, 4 config
                            // names add 2.
                            configAccountIndexes = Enumerable.Range(0, accountRandomListFromConfig.Length)
          .OrderBy(g => Guid.NewGuid()).Take((accountRandomListFromConfig.Length / 2)).ToArray();
                        }

                        foreach (var data in jsonMortgageAccounts)
                        {
                            accountsCollection.Add(data);
                        }

                        if (this.configurationData != null && this.configurationData.MortgageAccountDetails != null)
                        {
                            for (int index = 0; index < configAccountIndexes.Length; index++)
                            {
                                // Config entries are built with only an account name, so the
                                // mortgage list shows real and config names side by side.
                                accountsCollection.Add(new MortgagePaymentData(accountRandomListFromConfig[configAccountIndexes[index]].AccountName));
                            }
                        }

                        // The same random draw-and-remove shuffle as the account list, writing
                        // into MortgageAccounts.
                        while (accountsCollection.Count > 0)
                        {
                            Random randomIndex = new Random();
                            int maxValue = 0;
                            while (accountsCollection.Count > 0)
                            {
                                maxValue = randomIndex.Next(0, accountsCollection.Count);
                                this.MortgageAccounts.Add(accountsCollection[maxValue]);
                                accountsCollection.RemoveAt(maxValue);
                            }
                        }
                    }

                    this.RaisePropertyChanged(() => this.SecurityQuestion4Enabled);
                    this.RaisePropertyChanged(() => this.NoDataEnabled);
                    this.RaisePropertyChanged(() => this.MortgageAccounts);
                }
            }
            catch (Exception ex)
            {
                   IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SecurityQuestionsPageVM::InitializeMortgageAccountNames - " + ex.Message, logType.FILE);  
            }
        }

        /// <summary>
        /// Account selection changed method.
        /// </summary>
        private void OnAccountSelected()
        {
            try
            {
                // Collects the names of every ticked entry, both real and config, in current list
                // order.
                List<string> selectedAccounts = this.UserAccounts.Where(account => account.IsSelected == true).Select(account => account.AccountName).ToList();

                // The field is written directly, bypassing the property setter. This handler is
                // the only place in this class that assigns a selection to it; with nothing
                // ticked, string.Join yields "", which the getter shows as the placeholder.
                this.selectedAccountNames = string.Join(",", selectedAccounts.ToArray());
                this.RaisePropertyChanged(() => this.SelectedAccountNames);
                // Re-querying the command lets the forward button react as soon as the first
                // account is ticked.
                this.NavigateForwardCommand.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                   IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SecurityQuestionsPageVM::OnAccountSelected - " + ex.Message, logType.FILE);  
            }
        }

        /// <summary>
        /// Mortgage Account selection changed method.
        /// </summary>
        private void OnMortgageAccountSelected()
        {
            try
            {
                List<string> selectedAccounts = this.MortgageAccounts.Where(account => account.IsSelected == true).Select(account => account.AccountName).ToList();
                // With no ticked entry, string.Empty is passed. On a non-empty list it is stored
                // and, being blank, keeps question 4 unanswered in CanNavigateForwardExecute.
                if (selectedAccounts.Count == 0)
                {
                    this.MortgagePaymentInstitution = string.Empty;
                }
                else
                {
                    // Only the first ticked entry in list order is used as the answer, even if
                    // several are ticked.
                    this.MortgagePaymentInstitution = selectedAccounts[0];
                }

                // Raised again here so the view refreshes even when the setter declined to store
                // the value.
                this.RaisePropertyChanged(() => this.MortgagePaymentInstitution);
                this.NavigateForwardCommand.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                   IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SecurityQuestionsPageVM::OnMortgageAccountSelected - " + ex.Message, logType.FILE);  
            }
        }

        /// <summary>
        /// Update number of security question and Track this event on corresponding result.
        /// </summary>
        /// <param name="numberOfQuestions">Number of Questions answered correctly or incorrectly.</param>
        /// <param name="question">Corresponding question value</param>
        /// <param name="questionResult">Security question result</param>
        /// <returns>Number of questions answered correctly or incorrectly</returns>
        private int UpdateNumberOfSecurityQuestionAndTrackEvent(int numberOfQuestions, SecurityQuestion question, SecurityQuestionResult questionResult)
        {
            //// Track the event wither its correct or not.
            this.TrackSecurityQuestionEvent(question, questionResult);
            // The count is returned unchanged, so a question that was not shown tracks a NotShown
            // event but adds nothing to the shown count.
            return numberOfQuestions;
        }

        /// <summary>
        /// Validate Answer to Security Question
        /// </summary>
        /// <returns>check is user answer is correct or not</returns>
        private bool ValidateAnswerToSecurityQuestion()
        {     
            // The checks are chained with &&, so the first strategy returning false stops the rest
            // from running. Each strategy receives this instance, and
            // IncrementIncorrectAnswerCount is public.
            return _securityQuestionStrategies[SecurityQuestion.Accounts].ValidateAnswer(this)
                && _securityQuestionStrategies[SecurityQuestion.CreditCardPurchase].ValidateAnswer(this)
                && _securityQuestionStrategies[SecurityQuestion.CreditCardPayment].ValidateAnswer(this)
                && _securityQuestionStrategies[SecurityQuestion.LoanAccounts].ValidateAnswer(this);
        }

        /// <summary>
        /// Adds the type of answers validation strategy as dictionary.
        /// </summary>
        private void AddSecurityQuestionStrategies()
        {
            // The table is static and shared by every instance, so it is filled only on the first
            // construction and reused afterwards.
            if (_securityQuestionStrategies.Count() == 0)
            {
                _securityQuestionStrategies.Add(SecurityQuestion.Accounts, new AccountsSecurityQuestionStrategy());
                _securityQuestionStrategies.Add(SecurityQuestion.CreditCardPurchase, new CreditCardPurchaseStrategy());
                _securityQuestionStrategies.Add(SecurityQuestion.CreditCardPayment, new CreditCardPaymentStrategy());
                _securityQuestionStrategies.Add(SecurityQuestion.LoanAccounts, new LoanAccountsStrategy());
            }
        }
       
        /// <summary>
        /// Navigate forward Command Executed.
        /// </summary>
        protected override void OnNavigateForwardExecuted()
        {
            bool securityQuestionPassed = false;
            // The incorrect count is reset at the start of every attempt, so only increments made
            // during this attempt's validation are counted.
            this.numberOfQuestionsAnsweredInCorrect = 0;
            try
            {
                // Without QDF data the pass flag stays false, so the attempt is tracked and
                // recorded as a failure.
                if (PasswordResetHelper.Instance != null && PasswordResetHelper.Instance.QDFData != null && PasswordResetHelper.Instance.QDFData.QdfDataCollection != null)
                {
                    var jsondata = PasswordResetHelper.Instance.QDFData;
                    var jsonAccountName = jsondata.AccountName;
                    var jsonCreditCardPaymentsData = jsondata.QdfDataCollection.CreditCardPaymentData;
                    var jsonCreditCardPayeesData = jsondata.QdfDataCollection.CreditCardPayeeData;
                    var jsonMortgagePayment = jsondata.QdfDataCollection.MortgagePaymentData;

                    // Each enabled question adds one to this count; each disabled question tracks
                    // a NotShown event and adds nothing.
                    var numberOfQuestionsShownToUser = 0;

                    // To check whether 1 question enabled or not. if answered then success.
                    numberOfQuestionsShownToUser = !this.SecurityQuestion1Enabled ? this.UpdateNumberOfSecurityQuestionAndTrackEvent(numberOfQuestionsShownToUser, SecurityQuestion.Accounts, SecurityQuestionResult.NotShown) : ++numberOfQuestionsShownToUser;

                    // To check whether 2 question enabled or not. if answered then success.
                    numberOfQuestionsShownToUser = !this.SecurityQuestion2Enabled ? this.UpdateNumberOfSecurityQuestionAndTrackEvent(numberOfQuestionsShownToUser, SecurityQuestion.CreditCardPurchase, SecurityQuestionResult.NotShown) : ++numberOfQuestionsShownToUser;

                    // To check whether 3 question enabled or not. if answered then success.
                    numberOfQuestionsShownToUser = !this.SecurityQuestion3Enabled ? this.UpdateNumberOfSecurityQuestionAndTrackEvent(numberOfQuestionsShownToUser, SecurityQuestion.CreditCardPayment, SecurityQuestionResult.NotShown) : ++numberOfQuestionsShownToUser;

                    // To check whether 4 question enabled or not. if answered then success.
                    numberOfQuestionsShownToUser = !this.SecurityQuestion4Enabled ? this.UpdateNumberOfSecurityQuestionAndTrackEvent(numberOfQuestionsShownToUser, SecurityQuestion.LoanAccounts, SecurityQuestionResult.NotShown) : ++numberOfQuestionsShownToUser;

                    if (this.ValidateAnswerToSecurityQuestion())
                    {
                        // With all four questions shown, one wrong answer is tolerated; with fewer
                        // shown, none is. For example, 4 shown with 1 incorrect passes, 3 shown
                        // with 1 incorrect fails, and 4 shown with 2 incorrect fails. Both rules
                        // apply only after every strategy has returned true.
                        if ((numberOfQuestionsShownToUser == 4 && (this.numberOfQuestionsAnsweredInCorrect == 0 || this.numberOfQuestionsAnsweredInCorrect == 1))
                            || (numberOfQuestionsShownToUser < 4 && this.numberOfQuestionsAnsweredInCorrect == 0))
                        {
                            securityQuestionPassed = true;
                        }
                    }
                }

                // Exactly one success or failure event is sent per attempt that completes without
                // an exception.
                Utility.TrackEvent(securityQuestionPassed ? StringConstants.Tracking_AnsweredSecurityQuestionsSuccess : StringConstants.Tracking_AnsweredSecurityQuestionsFailure);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SecurityQuestionsPageVM::OnNavigateForwardExecuted - " + ex.Message, logType.FILE);  
                // An exception is tracked by its own event and always counts as a failed check.
                Utility.TrackEvent(StringConstants.Tracking_ExceptionInAnsweredSecurityQuestion);
                securityQuestionPassed = false;
            }

            if (!securityQuestionPassed)
            {
                // Only a failure changes the shared result, from the PARTIAL set in the
                // constructor to FAILED.
                PasswordResetHelper.Instance.PasswordResetResult = eDataFilePassword.FAILED;
            }

            // The result page replaces the whole window content and is told whether the check
            // passed; this runs whether or not an exception occurred.
            var validationResultPage = new ValidationResultPage(this.MainModalWindow, this.CurrentPage, securityQuestionPassed);
            this.MainModalWindow.Content = validationResultPage;
        }

        /// <summary>
        /// determine if can navigate forward from this page.
        /// </summary>
        /// <returns>A value indicating weather can navigate forward or not.</returns>
        protected override bool CanNavigateForwardExecute()
        {
            // Each enabled question must have an answer: question 1 needs a selection other than
            // the placeholder, and the others need non-blank text. For example, with only
            // questions 1 and 3 enabled, an account choice and a payment amount are enough.
            if ((!this.SecurityQuestion1Enabled || this.SelectedAccountNames != "Select Account Names...") && (!this.SecurityQuestion2Enabled || !string.IsNullOrWhiteSpace(this.CreditCardPayeeAmount)) && (!this.SecurityQuestion3Enabled || !string.IsNullOrWhiteSpace(this.CreditCardPaymentAmount)) && (!this.SecurityQuestion4Enabled || !string.IsNullOrWhiteSpace(this.MortgagePaymentInstitution)))
            {
                // Even when every enabled question is answered, navigation is allowed only if at
                // least one question is enabled.
                return this.NoDataEnabled;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// If some Arthimatic Errors do some rounding off and verify.
        /// </summary>
        /// <param name="sourceValue">This value will come from QCF.</param>
        /// <param name="userValue">Corresponding user typed value.</param>
        /// <param name="roundOff">To perform Math.Round or not.</param>
        /// <returns>Returns value wetther both values are same or not.</returns>
        public bool CompareValues(string sourceValue, string userValue, bool roundOff = false)
        {
            //// this is to handle arithmetic rounding of the amount if user enters it.
            if (roundOff)
            {
                try
                {
                    // Only the text before the first dot of the source value counts as its
                    // whole-number part. A null source throws here and the catch returns false.
                    var index = sourceValue.IndexOf(".");
                    var integerPart = 0;
                    // Parse failures leave the value at 0, so for example "1,250.00" yields 0
                    // because the comma stops int.TryParse.
                    int.TryParse(index >= 0 ? sourceValue.Remove(index) : sourceValue, out integerPart);
                    var userIntegerPart = 0;
                    // The user text must be a plain integer to parse; text such as "125.5" fails
                    // and is compared as 0.
                    int.TryParse(userValue, out userIntegerPart);
                    // Accepts an exact text match or a whole number within one of the source. For
                    // example, source "125.60" accepts "124", "125" and "126" but rejects "127".
                    return (sourceValue == userValue) || (integerPart == userIntegerPart) || (integerPart + 1 == userIntegerPart) || (integerPart - 1 == userIntegerPart);
                }
                catch (Exception ex)
                {
                       // Errors are logged and treated as a mismatch.
                       IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SecurityQuestionsPageVM::CompareValues - " + ex.Message, logType.FILE);  
                    return false;
                }
            }

            // Without rounding this is an exact, case-sensitive ordinal string comparison.
            return sourceValue == userValue;
        }

        /// <summary>
        /// Track SecurityQuestion event.
        /// </summary>
        /// <param name="question">security question</param>
        /// <param name="questionResult">Security Question Result</param>
        /// <returns>A value indicating whether tracked correctly or not.</returns>
        public bool TrackSecurityQuestionEvent(SecurityQuestion question, SecurityQuestionResult questionResult)
        {
                   // The event name is the tracking prefix followed by the question and result
                   // enum names joined by a colon. The method always returns true.
                   Utility.TrackEvent(StringConstants.Tracking_SecurityQuesion_Result + question.ToString() + ":" + questionResult.ToString());
            return true;
        }

        /// <summary>
        /// To Determine whether the user selected all accounts or not
        /// </summary>
        /// <returns>A value indicating weather selected all accounts or not</returns>
        public bool CheckIfAllUserAccountsSelected()
        {
            bool result = false;

            try
            {
                // Gathers ticked names from the shown list, which can include config names as well
                // as real ones.
                List<string> selectedAccounts = new List<string>();
                foreach (AccountsData data in this.UserAccounts)
                {
                    if (data.IsSelected)
                    {
                        selectedAccounts.Add(data.AccountName);
                    }
                }

                // With no QDF data the method returns false.
                if (PasswordResetHelper.Instance.QDFData != null)
                {
                    // Takes the same leading entries that InitializeAccountNames listed, so a list
                    // with more than ListedQdfAccountCount accounts is compared only against the
                    // shown ones.
                    var userAccountsFromQDF = PasswordResetHelper.Instance.QDFData.QdfDataCollection.AccountsData.Take(ListedQdfAccountCount).ToArray();
                    // True only when the number of selected entries equals the number of listed QDF
                    // accounts and every listed QDF account name is selected, so picking a decoy in place
                    // of a real account gives false. With no QDF accounts the loop never runs and
                    // the result stays false.
                    if (userAccountsFromQDF.Length == selectedAccounts.Count)
                    {
                        foreach (AccountsData data in userAccountsFromQDF)
                        {
                            if (selectedAccounts.Contains(data.AccountName))
                            {
                                result = true;
                            }
                            else
                            {
                                result = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                   // A null UserAccounts or QDF collection ends here and the method returns false.
                   IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SecurityQuestionsPageVM::CheckIfAllUserAccountsSelected - " + ex.Message, logType.FILE);  
            }

            return result;
        }

        /// <summary>
        /// Increment Incorrect answer count.
        /// </summary>
        /// <returns>A value indicating whether correctly updated incorrect answer count.</returns>
        public bool IncrementIncorrectAnswerCount()
        {
            // The count is read and reset only by OnNavigateForwardExecuted; the method always
            // returns true.
            this.numberOfQuestionsAnsweredInCorrect++;
            return true;
        }
        #endregion
    }
}
