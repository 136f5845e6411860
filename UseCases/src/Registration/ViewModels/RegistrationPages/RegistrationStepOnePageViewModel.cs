using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Security;
using System.Windows.Threading;
using Garmevo.Interface.Validation;
using UseCases.Registration.Helper;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using UseCases.Registration.Model;
using UseCases.Registration.Resources.Strings;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    /// <summary>
    /// Wizard step that collects e-mail, password with confirmation and a security answer, gates
    /// the Next command on validation, and runs the sign-up on a background worker before choosing
    /// the next page.
    /// </summary>
    public class RegistrationStepOnePageViewModel : RegistrationWizardBase
    {
        #region Private Properties

        private ObservableCollection<string> _securityQuestions;
        private bool m_isformValid;
        private bool _beginSignup ;
        private readonly RegistrationData _data;

        private BackgroundWorker SignUpWorker = new BackgroundWorker();
        #endregion
        #region Constructor
        /// <summary>
        /// Constructors for the RegisterStepOne page.
        /// </summary>
        /// <param name="vm"> RegistrationViewModel Object that was passed to the ViewModel by the View Factory. </param>
        public RegistrationStepOnePageViewModel(RegistrationViewModel vm)
            : base(vm)
        {
            ViewModelMain.ShowGarmevoLogo = true;

            _data = vm.RegistrationInformation;
            // Allows us to react to changes in the data fields
            PropertyChanged += OnDataPropertyChanged;

            SetLists();
            // The first question is preselected, so the selection is never null on entry. SetLists
            // must run first or the indexer fails on a null collection.
            RegistrationInformation.SelectedSecurityQuestion = _securityQuestions[0];
            
            SignUpWorker.DoWork += DoSignUpWork;
            SignUpWorker.RunWorkerCompleted += OnSignupAttemptComplete;
            vm.DialogTitle = RegistrationResources.SignUpPageLabel;
        }

        #endregion
        #region Public Properties

        public ObservableCollection<string> SecurityQuestions { get { return _securityQuestions; } }

        /// <summary>
        /// Error is used for the DataValidation for the entire model
        /// </summary>

        public string Error { get; protected set; }

        #region RegistrationInformation Wrapped Properties

        public RegistrationData RegistrationInformation { get { return _data; } }



        public bool IsFormValid
        {
            get { return m_isformValid; }
            set
            {
                if (m_isformValid != value)
                {
                    m_isformValid = value;
                    RaisePropertyChanged(() => IsFormValid);
                }
            }
        }

        public SecureString Password
        {
            get { return RegistrationInformation.Password; }
            set { RegistrationInformation.Password = value;
                RaisePropertyChanged(() => Password);
                // The confirmation is re-raised because its match check depends on Password.
                // Changing only the first password must re-trigger the mismatch error.
                RaisePropertyChanged(() => ConfirmedPassword);
            }
        }

        public SecureString ConfirmedPassword
        {
            get { return RegistrationInformation.ConfirmedPassword; }
            set { RegistrationInformation.ConfirmedPassword = value;
            RaisePropertyChanged(() => ConfirmedPassword);
            }
        }




        public string SecurityQuestionAnswer
        {
            get { return RegistrationInformation.SecurityQuestionAnswer; }
            set { RegistrationInformation.SecurityQuestionAnswer = value;
                RaisePropertyChanged(() => SecurityQuestionAnswer);
            }
        }

        public string EmailAddress
        {
            get { return RegistrationInformation.EmailAddress; }
            set {RegistrationInformation.EmailAddress = value;
                RaisePropertyChanged(() => EmailAddress);
            }
        }

        public bool SignUpStarted
        {
            get { return _beginSignup; }
            set
            {
                if (_beginSignup != value)
                {
                    _beginSignup = value;
                    RaisePropertyChanged(()=> SignUpStarted);
                }
            }
        }
        #endregion
        #endregion
        #region Setup and Intialization of members

        /// <summary>
        /// The Security Question List is populated with a fixed set of questions.
        /// </summary>
        private void SetLists()
        {
            // need to be careful about modifying thie order of questions because
            // the order of questions is sent with the security answer as a pair.
            // if QW does not know which question index was selected, it cannot properly store answer
            _securityQuestions = new ObservableCollection<string> {
                RegistrationResources.SecurityQuestion_One,
                RegistrationResources.SecurityQuestion_Two,
                RegistrationResources.SecurityQuestion_Four,
                RegistrationResources.SecurityQuestion_Five,
                RegistrationResources.SecurityQuestion_Six,
                RegistrationResources.SecurityQuestion_Seven,
                RegistrationResources.SecurityQuestion_Eight,
                RegistrationResources.SecurityQuestion_Nine,
                RegistrationResources.SecurityQuestion_Ten,
                RegistrationResources.SecurityQuestion_Eleven,
                RegistrationResources.SecurityQuestion_Twelve,
                RegistrationResources.SecurityQuestion_Thirteen,
                RegistrationResources.SecurityQuestion_Fourteen,
                RegistrationResources.SecurityQuestion_Fifteen,
                RegistrationResources.SecurityQuestion_Sixteen,
                RegistrationResources.SecurityQuestion_Seventeen
            };
            
        }
        #endregion

        /// <summary>
        /// Function called to initialize Commands and Requests required for the View
        /// </summary>
        protected override void InitializeWizardViewModel()
        {
            InitializeCommandsAndRequests();
        }


        private void InitializeCommandsAndRequests()
        {
            NavigateForwardCommand = new DelegateCommand(OnNavigateForwardExecuted, CanNavigateForwardExecute);
            NavigateBackwardCommand = new DelegateCommand(OnNavigateBackwardExecuted, CanNavigateBackwardExecute);
            RegisterLaterCommand = new DelegateCommand(OnRegisterLaterExecuted, CanRegisterLaterExecute);
            IntuitIDLinkCommand = new DelegateCommand(OnIntuitIDLinkExecuted, CanIntuitIDLinkExecute);
        }

        #region INavigatable Interface

        #region Commands
        //  Property exposing the DelegateCommand that will navigate forward through the workflow.
        public DelegateCommand NavigateForwardCommand { get; private set; }

        //  Property exposing the DelegateCommand that will navigate backward through the workflow.
        public DelegateCommand NavigateBackwardCommand { get; private set; }

        public DelegateCommand IntuitIDLinkCommand { get; private set; }

        public DelegateCommand RegisterLaterCommand { get; private set; }

        #endregion

        /// <summary>
        /// Determines if the NavigateBackward Command can execute.
        /// </summary>
        /// <returns> bool indicating if the command can or can not execute. </returns>
        private bool CanNavigateBackwardExecute()
        {
            return !SignUpWorker.IsBusy;
        }


        /// <summary>
        /// 
        /// <return>bool to be returned by Commands that have to determine if they can proceed with the action</returns>
        /// The command is not current enabled unless some data is validated.  The logic here determines when the validation can happen.
        /// 
        /// </summary>
        public bool CanNavigateForwardExecute()
        {
            // Both navigation and cancel stay disabled while the worker runs, which also prevents
            // a second RunWorkerAsync on a busy worker, where it would throw.
            if (SignUpWorker.IsBusy)
            {
                return false;
            }
            // Validity is recomputed on every CanExecute query rather than cached, so the Next
            // button follows the latest base error state.
            CheckRegistrationDataForError();
            return IsFormValid;

        }  //CanNavigateForwardExecute

        /// <summary>
        /// When the Forward Command is executed, the sign-up is started in the background.
        /// </summary>
        private void OnNavigateForwardExecuted()
        {
            SignUpStarted = true;
            // The failure flag is cleared before the worker starts, so OnSignupAttemptComplete
            // reads only the result of this attempt.
            ViewModelMain.SignUpFailed = false;
            // IsBusy is raised after starting the worker. The completion handler clears it again
            // whether the attempt succeeded or failed.
            SignUpWorker.RunWorkerAsync();
            ViewModelMain.IsBusy = true;
        } //OnNavigateForwardExecuted



        /// <summary>
        /// When the Backward Command is executed, the user is taken back to the previous step in the workflow.
        /// </summary>
        private void OnNavigateBackwardExecuted()
        {
            ViewModelMain.HasIntuitId = false;
            ViewModelMain.PreExistingAccount = false;
            ViewModelMain.ExistingUserSignIn = false;
            // Both passwords are dropped when going back, so the sign-in page never receives
            // secrets typed on this step.
            ViewModelMain.RegistrationInformation.Password = null;
            ViewModelMain.RegistrationInformation.ConfirmedPassword = null;
            ViewModelMain.NavigatgeBackward(new RegistrationSignInPageViewModel(ViewModelMain, false));
        }


        private void DoSignUpWork(object sender, DoWorkEventArgs e)
        {
            e.Result = ViewModelMain.CheckUser();
            // When CheckUser reports false, the account is created here, but only if the vault
            // says the product is registered. Otherwise e.Result stays false.
            if (!(bool)e.Result)
            {
                if (ViewModelMain.Vault.IsProductRegistered())
                    e.Result = ViewModelMain.SignUpUserWithBasicInformation();
            }
        }

        private void OnSignupAttemptComplete(object  sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            ViewModelMain.IsBusy = false;
            if (runWorkerCompletedEventArgs.Error != null)
                ViewModelMain.SignUpFailed = true;
            if (ViewModelMain.SignUpFailed)
            {
                    // The failure path clears the entered sign-up data before showing the failed
                    // page, so nothing typed on this step carries over.
                    Dispatcher.CurrentDispatcher.BeginInvoke((Action) (() =>
                        {
                            ViewModelMain.ClearSignUpInfo();
                            ViewModelMain.CurrentViewModel = new RegistrationSignInFailedPageViewModel(ViewModelMain);

                        }));
               
            }
            else
            {
                // Routing runs through the dispatcher so the next page is built after this
                // completion handler returns and SignUpStarted has been reset.
                Dispatcher.CurrentDispatcher.BeginInvoke((Action)(DoForwardNavigation));
            }

            // This is reset right after queuing, before the queued navigation runs.
            SignUpStarted = false;

        }

        private void DoForwardNavigation()
        {
            RegistrationWizardBase forwardWorkflow=null;
            // The e-mail address becomes the user name for every later page.
            RegistrationInformation.UserName = EmailAddress;

            // An existing account is sent to sign-in with a fresh, empty password rather than the
            // one typed here.
            if (ViewModelMain.PreExistingAccount)
            {
                ViewModelMain.RegistrationInformation.Password = new SecureString();
                forwardWorkflow = new RegistrationSignInPageViewModel (ViewModelMain, false);
            }
            else if (ViewModelMain.IsProductRegistered == false)
            {
                forwardWorkflow = new RegistrationStepTwoPageViewModel(ViewModelMain);
            }
            else
            {
                if (ViewModelMain.CountryIsUS )
                    forwardWorkflow = new RegistrationCompleteProfilePageViewModel(ViewModelMain, () => new RegistrationYouAreDonePageViewModel(ViewModelMain));
                else
                {
                    forwardWorkflow = new RegistrationYouAreDonePageViewModel(ViewModelMain);
                }

            }
                // Passing this page lets the main view model know the step being left.
                ViewModelMain.NavigateForward(forwardWorkflow, this);
            
        }


        protected override bool CanCancelExecute()
        {
            return !SignUpWorker.IsBusy;
        }

        private void OnIntuitIDLinkExecuted()
        {
            try
            {
                // Any failure to open the link is swallowed, so a missing setting or browser never
                // surfaces to the user.
                Process.Start((string) RegistrationSettings.Default["IntuitIDUrl"]);
            }
            catch
            {
                // ignored
            }
        }

        private bool CanIntuitIDLinkExecute()
        {
            return true;
        }

        protected override void OnCancelCommmandExecuted()
        {
            ViewModelMain.CancelWindow();
        }

        private bool CanRegisterLaterExecute()
        {
            return true;
        }

        private void OnRegisterLaterExecuted()
        {
            ViewModelMain.FlagRegistrationForLater();
        }

        #endregion
        #region Data Validation

        /// <summary>
        /// Indicates something on the form changed.  Check for errors or not yet supplied data and enable/disable Next button.
        /// </summary>
        private void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If the model signals an error, let's tell XAML and check if there is
            // more we should do.
            
            if (e.PropertyName == "Error")
            {
                // An Error change re-runs the full form check. Every property change still
                // re-queries the Next button.
                CheckRegistrationDataForError();
            }

            // Re-evalulate whether the "Next" button should be enabled or not.
            NavigateForwardCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Determines if any errors exist in the data or if there if there is data missing.
        /// </summary>
        
        private void CheckRegistrationDataForError()
        {
            if (EmailAddress != null && SecurityQuestionAnswer != null &&
                ConfirmedPassword != null && Password != null)
            {
                // All four fields must be non-null before the base Error string is consulted. A
                // null field always leaves the form invalid, even if Error is empty.
                IsFormValid = string.IsNullOrWhiteSpace(base.Error);
                return;
            }

            IsFormValid = false;
        }
        /// <summary>
        /// Security Question Validation
        /// </summary>
        private string ValidateSecurityAnswer(RegistrationStepOnePageViewModel data)
        {
            return ValidationHelper.SecurityAnswerValidator(data.SecurityQuestionAnswer);
        }

        /// <summary>
        /// Password Validation
        /// </summary>
        private string ValidatePassword(RegistrationStepOnePageViewModel data)
        {
            return ValidationHelper.PasswordValidator(data.Password);
        }

        /// <summary>
        /// Email Validation
        /// </summary>
        private string ValidateEmailAddress(RegistrationStepOnePageViewModel data)
        {
            return ValidationHelper.EmailAddressValidator(data.EmailAddress); 
        }


        
        /// <summary>
        /// Password Match Validation
        /// </summary>
        private string ValidatePasswordsMatch(RegistrationStepOnePageViewModel data)
        {
            // A missing confirmation is not reported as a mismatch. The form still stays invalid
            // through the null check in CheckRegistrationDataForError.
            if (data.ConfirmedPassword == null) return "";
            if (!ValidationHelper.SecureStringEqual(data.Password, data.ConfirmedPassword))
                return  "Passwords must match.";
            return string.Empty;
        }

        public override void CloseCleanup()
        {
        }

        /// <summary>
        /// Adding Property Validator functions to be executed by the RegistrationDataValidator object.
        /// </summary>
        protected sealed override void InitializePropertyValidators()
        {
            // Each field maps to one validator. The matching check is attached to
            // ConfirmedPassword, so a mismatch is shown on the confirmation field.
            PropertyValidators.Add(new PropertyValidator<RegistrationStepOnePageViewModel>(this, "EmailAddress", new List<Func<RegistrationStepOnePageViewModel, string>> { ValidateEmailAddress},"EmailAddress"));
            PropertyValidators.Add(new PropertyValidator<RegistrationStepOnePageViewModel>(this, "Password", new List<Func<RegistrationStepOnePageViewModel, string>> { ValidatePassword }, "Password"));
            PropertyValidators.Add(new PropertyValidator<RegistrationStepOnePageViewModel>(this, "ConfirmedPassword", new List<Func<RegistrationStepOnePageViewModel, string>> { ValidatePasswordsMatch }, "ConfirmedPassword"));
            PropertyValidators.Add(new PropertyValidator<RegistrationStepOnePageViewModel>(this, "SecurityQuestionAnswer", new List<Func<RegistrationStepOnePageViewModel, string>> { ValidateSecurityAnswer }, "SecurityQuestionAnswer"));
            
        }
        #endregion

    }
}
