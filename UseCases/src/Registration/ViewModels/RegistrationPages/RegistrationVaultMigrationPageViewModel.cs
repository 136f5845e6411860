/*
 * Drives a registration wizard page that either unlocks the existing password vault and re-keys it
 * with a new password, or deletes the vault, before moving on. Each password is held both as a
 * SecureString and as a plain string, and the setters keep each pair in step. Verification opens
 * the vault on a BackgroundWorker, and its completion handler sets the flags the view binds to,
 * then re-raises OIIPasswordAsString, whose validator reads VaultOpenFailed.
 * InitializeWizardViewModel must run before the custom-password setters, because they refresh
 * NavigateForwardCommand. Both exits then choose the next page from the entitlement date and the
 * product edition.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Windows.Media;
using System.ComponentModel;
using Garmevo.Interface.Validation;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.Helpers;
using Garmevo.Interface.Helpers;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    public class RegistrationVaultMigrationPageViewModel : RegistrationWizardBase
    {
        #region Private member variables
        /// <summary>
        /// Each password is kept twice, as a SecureString and as a string. The SecureString setters
        /// rebuild the string, but the string setters rebuild the SecureString only for non-empty
        /// input, so assigning an empty string leaves the previous SecureString in place.
        /// </summary>
        private SecureString _OIIPassword;
        private string _OIIPasswordAsString = string.Empty;
        private SecureString _customPassword;
        private string _customPasswordAsString = string.Empty;
        private SecureString _confirmCustomPassword;
        private string _confirmCustomPasswordAsString = string.Empty;
        /// <summary>
        /// These back the bound flags; the constructor gives them their starting values, and the
        /// verify completion handler changes five of them together.
        /// </summary>
        private bool _IsVaultPasswordVerified;
        private bool _vaultOpenFailed;
        private bool _verifyVaultOpen;
        private bool _validateCustomPassword;
        private bool _deleteVaultCompleted;
        private bool _forgotPasswordClicked;
        private bool _showForgotPassword;
        /// <summary>
        /// One worker serves the whole page and its handlers are attached once in
        /// InitializeCommandsAndRequests; IsBusy is checked before each run because RunWorkerAsync
        /// throws while the worker is still running.
        /// </summary>
        private readonly BackgroundWorker VerifyPasswordWorker = new BackgroundWorker();

        #endregion

        #region Constructors

        /// <summary>
        /// Starting state: nothing verified, no failure, the vault-open prompt and forgot-password
        /// link visible, and deletion not done. It also turns on the logo and asks the main view
        /// model to restrict closing; the commands are created later, not here.
        /// </summary>
        public RegistrationVaultMigrationPageViewModel(RegistrationViewModel vm)
            : base(vm)
        {
            IsVaultPasswordVerified = false;
            VaultOpenFailed = false;
            VerifyVaultOpen = true;
            DeleteVaultCompleted = false;
            ForgotPasswordClicked = false;
            ShowForgotPassword = true;
            ViewModelMain.ShowGarmevoLogo = true;
            ViewModelMain.RestrictClosingGarmevo(true);
        }

        #endregion

        #region Public member variables

        public DelegateCommand VerifyPasswordCommand { get; private set; }
        public DelegateCommand NavigateForwardCommand { get; private set; }
        public DelegateCommand NavigateDeleteVaultCommand { get; private set; }
        public DelegateCommand NavigateContinueCommand { get; private set; }
        public DelegateCommand ForgotPasswordLinkCommand { get; private set; }

        /// <summary>
        ///     Properties surrogating a password from OIIPassword to be used in the view
        /// </summary>
        public SecureString OIIPassword
        {
            get { return _OIIPassword; }
            set
            {
                _OIIPassword = value;
                // The string is derived from the new SecureString, so OIIPasswordAsString mirrors
                // it after this setter.
                _OIIPasswordAsString = PasswordHelper.MarshallPasswordString(_OIIPassword);
                RaisePropertyChanged(() => OIIPassword); // Causes IsDirty
                RaisePropertyChanged(() => OIIPasswordAsString); // Doesn't cause IsDirty
            }
        }

        public string OIIPasswordAsString
        {
            get { return _OIIPasswordAsString; }
            set
            {
                _OIIPasswordAsString = value;
                if (!string.IsNullOrEmpty(_OIIPasswordAsString))
                {
                    // Null or empty input skips the rebuild, so clearing the text leaves the old
                    // SecureString while OIIPasswordAsString becomes empty.
                    _OIIPassword = PasswordHelper.MarshallStringToSecureString(_OIIPasswordAsString);
                }
                RaisePropertyChanged(() => OIIPasswordAsString); // Doesn't cause IsDirty
                RaisePropertyChanged(() => OIIPassword); // Causes IsDirty
            }
        }

        /// <summary>
        ///     Properties surrogating a password from CustomPassword to be used in the view
        /// </summary>
        public SecureString CustomPassword
        {
            get { return _customPassword; }
            set
            {
                _customPassword = value;
                _customPasswordAsString = PasswordHelper.MarshallPasswordString(_customPassword);
                RaisePropertyChanged(() => CustomPassword); // Causes IsDirty
                RaisePropertyChanged(() => CustomPasswordAsString); // Doesn't cause IsDirty
                // Re-queries CanNavigateForwardExecute so the forward button follows the new
                // value; NavigateForwardCommand is null until InitializeCommandsAndRequests runs,
                // so this setter must not be called before then.
                NavigateForwardCommand.RaiseCanExecuteChanged();
            }
        }

        public string CustomPasswordAsString
        {
            get { return _customPasswordAsString; }
            set
            {
                _customPasswordAsString = value;
                if (!string.IsNullOrEmpty(_customPasswordAsString))
                {
                    _customPassword = PasswordHelper.MarshallStringToSecureString(_customPasswordAsString);
                }
                // Unlike the CustomPassword setter, this raises no change for CustomPassword and
                // does not re-query NavigateForwardCommand.
                RaisePropertyChanged(() => CustomPasswordAsString); // Doesn't cause IsDirty
            }
        }

        /// <summary>
        ///     Properties surrogating a password from ConfirmCustomPassword to be used in the view
        /// </summary>
        public SecureString ConfirmCustomPassword
        {
            get { return _confirmCustomPassword; }
            set
            {
                _confirmCustomPassword = value;
                _confirmCustomPasswordAsString = PasswordHelper.MarshallPasswordString(_confirmCustomPassword);

                // While the match message is hidden, it appears once the confirmation reaches the
                // same length as the new password; once shown, it stays until the confirmation is
                // cleared. Example: with new password "abcd", a confirmation of "ab" stays hidden,
                // "abcd" shows it, "abcde" keeps it shown, and "" hides it again.
                if (ShowPasswordCheckMessage == false)
                    ShowPasswordCheckMessage = (_customPasswordAsString.Length == _confirmCustomPasswordAsString.Length) ? true : false;
                else
                    ShowPasswordCheckMessage = (_confirmCustomPasswordAsString.Length == 0) ? false : ShowPasswordCheckMessage;


                // The text and colour come from exact string equality and are recomputed on every
                // change, even while the message is hidden; for example, "abcd" against "abcD"
                // gives the red mismatch text.
                bool isMatch = _customPasswordAsString == _confirmCustomPasswordAsString;
                PasswordCheckMessage = isMatch ? "Passwords matched" : "Passwords don't match. Try again";
                PasswordCheckMessageForeground = isMatch ? Brushes.Green : Brushes.Red;

                // ShowPasswordCheckMessage, PasswordCheckMessage and
                // PasswordCheckMessageForeground are auto-properties that raise nothing, so their
                // changes reach the view only through these calls.
                RaisePropertyChanged(() => ConfirmCustomPassword); // Causes IsDirty
                RaisePropertyChanged(() => ShowPasswordCheckMessage);
                RaisePropertyChanged(() => PasswordCheckMessage);
                RaisePropertyChanged(() => PasswordCheckMessageForeground);
                NavigateForwardCommand.RaiseCanExecuteChanged();
            }
        }

        public string ConfirmCustomPasswordAsString
        {
            get { return _confirmCustomPasswordAsString; }
            set
            {
                _confirmCustomPasswordAsString = value;
                if (!string.IsNullOrEmpty(_confirmCustomPasswordAsString))
                {
                    _confirmCustomPassword = PasswordHelper.MarshallStringToSecureString(_confirmCustomPasswordAsString);
                }
                RaisePropertyChanged(() => ConfirmCustomPasswordAsString); // Doesn't cause IsDirty
            }
        }




        /// <summary>
        ///     Properties bound to UI controls
        /// </summary>
        public bool IsVaultPasswordVerified
        {
            get { return _IsVaultPasswordVerified; }
            set
            {
                _IsVaultPasswordVerified = value;
                RaisePropertyChanged(() => IsVaultPasswordVerified);
            }
        }

        public bool VaultOpenFailed
        {
            get { return _vaultOpenFailed; }
            set
            {
                _vaultOpenFailed = value;
                RaisePropertyChanged(() => VaultOpenFailed);
            }
        }

        public bool ValidateCustomPassword
        {
            get { return _validateCustomPassword; }
            set
            {
                _validateCustomPassword = value;
                RaisePropertyChanged(() => ValidateCustomPassword);
            }
        }

        public bool VerifyVaultOpen
        {
            get { return _verifyVaultOpen; }
            set
            {
                _verifyVaultOpen = value;
                RaisePropertyChanged(() => VerifyVaultOpen);
            }
        }

        public bool DeleteVaultCompleted
        {
            get { return _deleteVaultCompleted; }
            set
            {
                _deleteVaultCompleted = value;
                RaisePropertyChanged(() => DeleteVaultCompleted);
                // Also raises the inverse property, which has no setter and is refreshed only
                // here.
                RaisePropertyChanged(() => DeleteVaultCompletedSurrogate);
            }
        }

        /// <summary>
        /// Read-only negation of DeleteVaultCompleted, for bindings that need the opposite value.
        /// </summary>
        public bool DeleteVaultCompletedSurrogate
        {
            get { return !(_deleteVaultCompleted); }
        }

        /// <summary>
        /// Rebuilt on every read from the main view model's OIIUserName, falling back to a fixed
        /// sample when that is empty; nothing in this class raises a change for it.
        /// </summary>
        public string Tooltip
        {
            get
            {
                var tooltip = string.Empty;
                if (!string.IsNullOrEmpty(ViewModelMain.OIIUserName))
                {
                    tooltip = string
                        .Format(Resources.Strings.RegistrationResources.VaultMigration_Tooltip, ViewModelMain.OIIUserName);
                }
                else
                {
                    tooltip = string
                        .Format(Resources.Strings.RegistrationResources.VaultMigration_Tooltip, "example: user@mail.example");
                }
                return tooltip;
            }
        }

        public bool ForgotPasswordClicked
        {
            get { return _forgotPasswordClicked; }
            set
            {
                _forgotPasswordClicked = value;
                RaisePropertyChanged(() => ForgotPasswordClicked);
            }
        }

        public bool ShowForgotPassword
        {
            get { return _showForgotPassword; }
            set
            {
                _showForgotPassword = value;
                RaisePropertyChanged(() => ShowForgotPassword);
            }
        }

        /// <summary>
        ///     Property bound to UI message property
        /// </summary>
        public bool ShowPasswordCheckMessage { get; set; }

        /// <summary>
        ///     Property bound to UI message color property
        /// </summary>
        public Brush PasswordCheckMessageForeground { get; set; }

        /// <summary>
        ///     Property bound to UI message property
        /// </summary>
        public string PasswordCheckMessage { get; set; }


        #endregion

        #region Methods

        /// <summary>
        ///     Used to validate the password entered in the registration wizard
        /// </summary>
        /// <param name="data">the vm that wraps the registration wizard</param>
        /// <returns>returns an error message if the password fails validation</returns>
        private string ValidatePassword(RegistrationVaultMigrationPageViewModel data)
        {
            // The entered text is not examined. The result depends only on VaultOpenFailed: an
            // empty string means valid, and the error text appears after a failed vault open.
            if (VaultOpenFailed == false)
                return "";

            return "Incorrect Password";
        }

        public override void CloseCleanup()
        {
        }

        /// <summary>
        /// Attaches ValidatePassword to OIIPasswordAsString, the property the completion handler
        /// re-raises after each verify.
        /// </summary>
        protected sealed override void InitializePropertyValidators()
        {
            PropertyValidators.Add(new PropertyValidator<RegistrationVaultMigrationPageViewModel>(this, "OIIPasswordAsString", new List<Func<RegistrationVaultMigrationPageViewModel, string>>
                    {
                        ValidatePassword
                    }, "OIIPasswordAsString"));
        }

        protected override void InitializeWizardViewModel()
        {
            // Commands and worker handlers are wired here rather than in the constructor, so they
            // exist only once this has been called.
            InitializeCommandsAndRequests();
        }

        protected override bool CanCancelExecute()
        {
            return true;
        }

        protected override void OnCancelCommmandExecuted()
        {
            ViewModelMain.CancelWindow();
        }

        private void InitializeCommandsAndRequests()
        {
            // Initialize commands
            VerifyPasswordCommand = new DelegateCommand(OnVerifyPasswordCommandExecuted);
            // The vault open runs on a background thread, and the result is handled on completion.
            // A verify while one is already running is ignored.
            VerifyPasswordWorker.DoWork += OnVerifyPassword;
            // This handler runs for both outcomes. BackgroundWorker raises RunWorkerCompleted on
            // the synchronization context that was current when RunWorkerAsync was called, which
            // lets the handler set bound properties.
            VerifyPasswordWorker.RunWorkerCompleted += OnVerifyPasswordSucceed;
            NavigateForwardCommand = new DelegateCommand(OnNavigateForwardExecuted,
                                                            CanNavigateForwardExecute);
            NavigateDeleteVaultCommand = new DelegateCommand(OnNavigateDeleteVaultExecuted);
            NavigateContinueCommand = new DelegateCommand(OnNavigateContinueExecuted);
            ForgotPasswordLinkCommand = new DelegateCommand(OnForgotPasswordLinkExecuted);
        }

        private void OnVerifyPasswordCommandExecuted()
        {
            if (VerifyPasswordWorker.IsBusy)
                return;
            VerifyPasswordWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread and reads OIIPasswordAsString there; the outcome reaches the
        /// completion handler as a boxed bool in e.Result. If OpenPasswordVault throws, Result is
        /// never set, and reading it in the completion handler rethrows the error wrapped in a
        /// TargetInvocationException.
        /// </summary>
        private void OnVerifyPassword(object sender, DoWorkEventArgs e)
        {
            bool isPasswordVerified = false;
            if (!ViewModelMain.Vault.OpenPasswordVault(OIIPasswordAsString))
            {
                isPasswordVerified = false;
            }
            else
            {
                isPasswordVerified = true;
            }
            e.Result = isPasswordVerified;
        }

        private void OnVerifyPasswordSucceed(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            // ForgotPasswordClicked is cleared on both outcomes.
            bool isPasswordVerified = (bool)runWorkerCompletedEventArgs.Result;
            ForgotPasswordClicked = false;
            if (isPasswordVerified)
            {
                _IsVaultPasswordVerified = true;
                // The chained assignment sets VerifyVaultOpen first, then VaultOpenFailed, to the
                // same value. On success this hides the vault prompt, clears the failure and hides
                // the forgot-password link.
                VaultOpenFailed = VerifyVaultOpen = false;
                RaisePropertyChanged(() => IsVaultPasswordVerified);
                ShowForgotPassword = false;
            }
            else
            {
                // A wrong password keeps the prompt, marks the failure for ValidatePassword and
                // shows the forgot-password link again.
                VaultOpenFailed = VerifyVaultOpen = true;
                ShowForgotPassword = true;
            }
            // Raised after VaultOpenFailed has its final value, so anything reacting to
            // OIIPasswordAsString reads the updated flag that ValidatePassword depends on.
            RaisePropertyChanged(() => OIIPasswordAsString);
        }

        private bool CanNavigateForwardExecute()
        {
            // Both strings must be non-empty and equal: "abc"/"abc" enables forward, while
            // "abc"/"abd" and ""/"" do not.
            return !string.IsNullOrEmpty(CustomPasswordAsString) && !string.IsNullOrEmpty(ConfirmCustomPasswordAsString)
                && CustomPasswordAsString == ConfirmCustomPasswordAsString;
        }

        private void OnNavigateForwardExecuted()
        {
            // Re-keys the vault from the old password to the new one;
            // ConfirmCustomPasswordAsString equals CustomPasswordAsString here because the command
            // is only enabled when they match. If the re-key fails, the vault is deleted instead,
            // and a failed delete is only logged; navigation continues in every case.
            if (!ViewModelMain.Vault.ChangePasswordVault(OIIPasswordAsString, ConfirmCustomPasswordAsString))
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(@"UseCases::OnNavigateForwardExecuted - Warning message" + "Failed to ChangePasswordVault", logType.Warning);
                if (!ViewModelMain.Vault.DeletePasswordVault(false))
                {
                    IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(@"UseCases::OnNavigateForwardExecuted - Warning message" + "Failed to DeletePasswordVault", logType.Warning);
                }
            }
            // The vault preference is turned off on this path whether the re-key, the delete, or
            // neither succeeded.
            InsideQuicken.CSyncInterface.Instance().SetOIIForVaultPreference(false);

            RegistrationWizardBase nextVm = null;
            // When the entitlement has expired, the installed license is cleared and activation
            // follows. Otherwise product information is exported, and
            // RegistrationYouAreDonePageViewModel is chosen when DeluxeGoldMasterVersion returns
            // true, else RegistrationMobileOptPageViewModel.
            if (!ViewModelMain.IsEntitlementDateValid())
            {
                // clearing out the license flag and installing
                // a free trial license when the entitlement date is expired.
                InsideQuicken.CSyncInterface.Instance().ClearInstallLicense();
                nextVm = new RegistrationActivationViewModel(ViewModelMain);
            }
            else
            {
                //Need to pass empty product and jwt token to get the UPS2 updated xml with the license number added.
                UserProfileManager.RestClient.UPSRestClientService obj = new UserProfileManager.RestClient.UPSRestClientService();
                obj.ExportProductInformationRequest(string.Empty, string.Empty);
                if (ViewModelMain.MenuInterface.DeluxeGoldMasterVersion())
                {
                    nextVm = new RegistrationYouAreDonePageViewModel(ViewModelMain);
                }
                else
                {
                    nextVm = new RegistrationMobileOptPageViewModel(ViewModelMain);
                }
            }
            // Hands the chosen page and this page to the main view model; one of the branches
            // above always sets nextVm.
            ViewModelMain.NavigateForward(nextVm, this);

        }

        private void OnNavigateDeleteVaultExecuted()
        {
            // Deletes the vault without leaving the page. A failed delete is only logged, and the
            // page still switches to its deleted state below.
            bool deleteStatus = ViewModelMain.Vault.DeletePasswordVault(false);

            if (!deleteStatus)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(@"UseCases::OnNavigateDeleteVaultExecuted - Warning message" + "Failed to DeletePasswordVault", logType.Warning);
            }

            InsideQuicken.CSyncInterface.Instance().SetOIIForVaultPreference(false);

            // Flow the page
            DeleteVaultCompleted = true;
        }

        private void OnNavigateContinueExecuted()
        {
            // Uses the same next-page rules as OnNavigateForwardExecuted and is reached after the
            // delete path; it does not touch the vault.
            RegistrationWizardBase nextVm = null;
            if (!ViewModelMain.IsEntitlementDateValid())
            {
                // clearing out the license flag and installing
                // a free trial license when the entitlement date is expired.
                InsideQuicken.CSyncInterface.Instance().ClearInstallLicense();
                nextVm = new RegistrationActivationViewModel(ViewModelMain);
            }
            else
            {
                //Need to pass empty product and jwt token to get the UPS2 updated xml with the license number added.
                UserProfileManager.RestClient.UPSRestClientService obj = new UserProfileManager.RestClient.UPSRestClientService();
                obj.ExportProductInformationRequest(string.Empty, string.Empty);
                if (ViewModelMain.MenuInterface.DeluxeGoldMasterVersion())
                {
                    nextVm = new RegistrationYouAreDonePageViewModel(ViewModelMain);
                }
                else
                {
                    nextVm = new RegistrationMobileOptPageViewModel(ViewModelMain);
                }
            }
            ViewModelMain.NavigateForward(nextVm, this);
        }

        private void OnForgotPasswordLinkExecuted()
        {
            // Hides the link once clicked; a failed verify shows it again, and any verify
            // completion clears ForgotPasswordClicked.
            ForgotPasswordClicked = true;
            ShowForgotPassword = false;
        }
        #endregion
    }
}
