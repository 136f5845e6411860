/*
 * View model for the sign-in page of the registration wizard. It keeps the user name and password
 * in the shared RegistrationData and signs in on a BackgroundWorker, so the UI thread stays free
 * while the service is called. Each property change on this view model re-queries the forward
 * command, and that check validates both fields. When sign-in finishes, a failure code is turned
 * into a message. On success the user is marked signed up, their info is re-read (restoring
 * backed-up values where it came back empty) and the next wizard page is chosen. The other
 * commands open recovery links, sign out, defer registration or switch to the create-login flow.
 */
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;
using QuickenInteropNS;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Security;
using UseCases.Registration.Model;
using UseCases.Registration.Resources.Strings;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
   public class RegistrationSignInPageViewModel : RegistrationWizardBase
   {
      #region Instance Variables
      /// <summary>
      /// Backing field for SignInResponse, the message shown after a sign-in attempt.
      /// </summary>
      private string _signInRespone;
      /// <summary>
      /// Written only by CheckRegistrationDataForError; the IsFormValid setter raises no change
      /// notification.
      /// </summary>
      bool m_isformValid = false;
      private readonly RegistrationData _data;
      /// <summary>
      /// The single worker for this page. Its IsBusy flag is what disables forward, cancel and
      /// create-login while a sign-in is running.
      /// </summary>
      private BackgroundWorker SignInWorker = new BackgroundWorker();
      /// <summary>
      /// True only when the caller asked for prefill and the auth manager reports an existing
      /// sign-up. It later makes an unauthorized result trigger the user-name availability check.
      /// </summary>
      private bool _prePopIntuitID = false;
      #endregion

      #region Constructors

      public RegistrationSignInPageViewModel(RegistrationViewModel vm, bool prePopIntuitID = false) : base(vm)
      {
          ViewModelMain.ShowGarmevoLogo = true;
          // Prepopulate data
          _data = vm.RegistrationInformation;
          // Any raised property (UserName, Password, SignInResponse) makes the forward button
          // re-evaluate whether the form is valid.
          PropertyChanged += OnDataPropertyChanged;

          #region worker
          SignInWorker.DoWork += DoSignInWork;
          SignInWorker.RunWorkerCompleted += OnSignInComplete;
          #endregion

          vm.DialogTitle = RegistrationResources
              .SignInPageLabel;

          ViewModelMain.ExistingUserSignIn = true;

          var authManager = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
          // Both conditions are needed. Without an existing sign-up there is no stored user name
          // to prefill, and PrePopIntuitID stays false.
          if (prePopIntuitID && authManager.IsUserSignedup())
          {
              _prePopIntuitID = true;
              // Goes through the UserName setter, so the value lands in the shared
              // RegistrationData and raises PropertyChanged.
              UserName = authManager.GetAuthUserName();
          }
      }
      #endregion

      #region Public Properties

      /// <summary>
      /// Set to a resource message for each failure code and to an empty string on success.
      /// </summary>
      public string SignInResponse
      {
          get { return _signInRespone; }
          set
          {
              _signInRespone = value;
              RaisePropertyChanged(() => SignInResponse);
          }
      }

      public RegistrationData RegistrationInformation 
      { 
          get { return _data; }
      }

      public bool IsFormValid
      {
         get
         {
            return m_isformValid;
         }
         set
         {
            if (m_isformValid != value)
            {
               m_isformValid = value;
            }
         }
      }

      /// <summary>
      /// Reads and writes the SecureString held in the shared RegistrationData, so other pages see
      /// the same password object.
      /// </summary>
      public SecureString Password
      {
          get { return RegistrationInformation.Password; }
          set
          {
              RegistrationInformation.Password = value;
              RaisePropertyChanged(() => Password);
          }
      }

      public string UserName
      {
          get { return RegistrationInformation.UserName; }
          set
          {
              RegistrationInformation.UserName = value;
              RaisePropertyChanged(() => UserName);
          }
      }
      public bool PrePopIntuitID { get { return _prePopIntuitID; } }
      #endregion

      #region Abstract, Virtual Methods

      public override void CloseCleanup()
      {
      }

      /// <summary>
      /// Sealed and empty: this page registers no validators and validates by hand in
      /// CheckRegistrationDataForError.
      /// </summary>
      protected sealed override void InitializePropertyValidators()
      {
      }

      /// <summary>
      /// Creates all page commands. NavigateForwardCommand must exist before OnDataPropertyChanged
      /// can raise its CanExecuteChanged.
      /// </summary>
      protected override void InitializeWizardViewModel()
      {
         InitializeCommandsAndRequests();
      }
      #endregion

      #region Command and Request Initialization

      private void InitializeCommandsAndRequests()
      {
         NavigateForwardCommand = new DelegateCommand(
             OnNavigateForwardExecuted, 
             CanNavigateForwardExecute);

         NavigateToForgottenIdCommand = new DelegateCommand(
             OnNavigateForgottenIdExecuted, CanNavigateForgottenIdExecute);

         NavigateToForgottenPasswordCommand = new DelegateCommand(
             OnNavigateForgottenPasswordExecuted,
             CanNavigateForgottenPasswordExecute);

         RegisterLaterCommand = new DelegateCommand(
             OnRegisterLaterExecuted,
             CanRegisterLaterExecute);

         SignOutFromIntuitIdCommand = new DelegateCommand(
             OnSignOutFromIntuitIdExecuted);

         IntuitIDLinkCommand = new DelegateCommand(
            OnIntuitIDLinkExecuted, CanIntuitIDLinkExecute);

         UseCreateLoginCommand = new DelegateCommand(
            OnUseCreateLoginExecuted, CanUseCreateLoginExecute);
      }
      #endregion

      #region Execution methods

      // Worker			
      private void DoSignInWork(object sender, DoWorkEventArgs e)
      {
          // Runs on a worker thread. The value returned by SignInUser becomes e.Result, which
          // OnSignInComplete casts to SignUpResponse.
          e.Result = ViewModelMain.SignInUser();
      }

      private void OnSignInComplete(object sender, RunWorkerCompletedEventArgs e)
      {
         SignUpResponse response = (SignUpResponse) e.Result;
         // Busy is cleared before any branch, so every outcome, including navigation, leaves the
         // wizard idle.
         ViewModelMain.IsBusy = false;

         switch (response.ResponseCodeEnum)
         {
             case SignUpReturnCode.USER_UNAUTHORIZED:
                 // When the ID was prefilled, this may sign the user out and move to step one
                 // before the invalid-credentials message is set.
                 ValidateUserName();
                 SignInResponse = RegistrationResources.Service_InvalidCredentials_Response;
                 break;

             case SignUpReturnCode.SERVER_ERROR:
                 SignInResponse = RegistrationResources.Service_ServerError_Response;
                 break;

             case SignUpReturnCode.PROXY_ERROR:
                 SignInResponse = RegistrationResources.Service_ProxyIssue_Response;
                 break;

             case SignUpReturnCode.NO_INTERNET:
                 SignInResponse = RegistrationResources.Service_NoInternet_Response;
                 break;
             case SignUpReturnCode.CLIENT_ERROR:
                 SignInResponse = RegistrationResources.Service_FailedDefault_Response;
                 break;
             case SignUpReturnCode.SERVICE_SUCCESS:
                 SignInResponse = string.Empty;
                 ViewModelMain.SetUserAsSignedUp();

                 // Snapshot of the email and security answers taken before ReadUserInfo, which
                 // reloads RegistrationInformation from the service.
                 var backup = new RegistrationData();
                 // Back up here info we may not get from service 
                 backup.EmailAddress = ViewModelMain.RegistrationInformation.EmailAddress;
                 backup.SelectedSecurityQuestion = ViewModelMain.RegistrationInformation.SelectedSecurityQuestion;
                 backup.SecurityQuestionAnswer = ViewModelMain.RegistrationInformation.SecurityQuestionAnswer;

                 ViewModelMain.ReadUserInfo();

                 // ensure backed up data is preserved
                 if (ViewModelMain.PreExistingAccount)
                 {
                     // Only values that equal string.Empty are restored from the backup.
                     if (ViewModelMain.RegistrationInformation.EmailAddress == string.Empty)
                         ViewModelMain.RegistrationInformation.EmailAddress = backup.EmailAddress;

                     if (ViewModelMain.RegistrationInformation.SelectedSecurityQuestion == string.Empty)
                         ViewModelMain.RegistrationInformation.SelectedSecurityQuestion = backup.SelectedSecurityQuestion;

                     if (ViewModelMain.RegistrationInformation.SecurityQuestionAnswer == string.Empty)
                         ViewModelMain.RegistrationInformation.SecurityQuestionAnswer = backup.SecurityQuestionAnswer;
                 }

                 // Determine which page to go to next
                 RegistrationWizardBase nextPageViewModel = null;

                 // Routing is checked in order, and the first match wins. Example: with an email
                 // present and IsHighSecLevel false, the profile page opens, and
                 // GetPageAfterProfile decides the page after it.
                 if (ViewModelMain.NoEmail)
                 {
                     nextPageViewModel = new RegistrationSignInFailedPageViewModel(ViewModelMain);
                 }
                 else if (!ViewModelMain.IsHighSecLevel)
                 {
                     nextPageViewModel = new RegistrationCompleteProfilePageViewModel(ViewModelMain, GetPageAfterProfile);
                 }
                 else if (!ViewModelMain.IsProductRegistered)
                 {
                     nextPageViewModel = new RegistrationStepTwoPageViewModel(ViewModelMain);
                 }
                 else if (ViewModelMain.NoZipCode && ViewModelMain.CountryIsUS)
                 {
                     nextPageViewModel = new RegistrationCompleteProfilePageViewModel(ViewModelMain, GetPageAfterProfile);
                 }
                 else if (ViewModelMain.MenuInterface.DeluxeGoldMasterVersion())
                 {
                     nextPageViewModel = new RegistrationYouAreDonePageViewModel(ViewModelMain);
                 }
                 else
                 {
                     nextPageViewModel = new RegistrationMobileOptPageViewModel(ViewModelMain);
                 }

                 // Passes this page along with the new one, so the wizard knows which page it came
                 // from.
                 ViewModelMain.NavigateForward(nextPageViewModel, this);
                 break;
             default:
                 // Any code not listed above gets the same generic failure message as
                 // CLIENT_ERROR.
                 SignInResponse = RegistrationResources.Service_FailedDefault_Response;
                 break;
         }
      }

      /// <summary>
      /// The page after the profile page: the rest of the routing above, from the product
      /// registration check on.
      /// </summary>
      private RegistrationWizardBase GetPageAfterProfile()
      {
          // The zip-code branch is not repeated here, so after the profile page the choice depends
          // only on product registration and the version check.
          if (!ViewModelMain.IsProductRegistered)
          {
              return new RegistrationStepTwoPageViewModel(ViewModelMain);
          }
          if (ViewModelMain.MenuInterface.DeluxeGoldMasterVersion())
          {
              return new RegistrationYouAreDonePageViewModel(ViewModelMain);
          }
          return new RegistrationMobileOptPageViewModel(ViewModelMain);
      }

      /// <summary>
      /// Acts only for a prefilled ID. It asks the service whether the user name is taken, and if
      /// it is, offers a sign-out so a different account can be used.
      /// </summary>
      private void ValidateUserName()
      {
          if (PrePopIntuitID)
          {
              // The service's OAuth version is set to V2 before the availability check, and the
              // setting stays on that service for later calls.
              IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices").OAuthVersion = AuthenticationServices.OAuthAPIVersion.V2;
              SignUpReturnCode retCode = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices").CheckUsernameAvailability(UserName);

              if (retCode == SignUpReturnCode.USER_ALREADY_EXISTS)
              {
                  var authManager = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");

                  // Navigation happens only when the sign-out dialog returns true; otherwise the
                  // user stays here with the error message.
                  if(authManager.LaunchSignOutDialog())
                  {
                      UserName = string.Empty;
                      // Clearing UserName first means step one starts without the old ID.
                      var nextPageViewModel = new RegistrationStepOnePageViewModel(ViewModelMain);
                      ViewModelMain.NavigateForward(nextPageViewModel, this);
                  }
              }
          }
      }

      #endregion  
		#region Command Methods and Properties
        public DelegateCommand NavigateForwardCommand { get; private set; }
        public DelegateCommand NavigateToForgottenIdCommand { get; private set; }
        public DelegateCommand NavigateToForgottenPasswordCommand { get; private set; }
        public DelegateCommand RegisterLaterCommand { get; private set; }
        public DelegateCommand SignOutFromIntuitIdCommand { get; private set; }
        public DelegateCommand IntuitIDLinkCommand { get; private set; }
        public DelegateCommand UseCreateLoginCommand { get; private set; }

        #region NavigateForwardCommand
        /// <summary>
        /// Besides checking, this recomputes IsFormValid as a side effect, so the flag is current
        /// whenever the command is queried.
        /// </summary>
        public bool CanNavigateForwardExecute()
        {
            // If it's busy, we can't do anything else
            if (SignInWorker.IsBusy)
                return false;

            CheckRegistrationDataForError();

            return IsFormValid;
        }

        /// <summary>
        /// CanNavigateForwardExecute returns false while the worker is busy, which keeps
        /// RunWorkerAsync from being started twice.
        /// </summary>
        private void OnNavigateForwardExecuted()
        {
            // Use a background worker to show the busy cursor whilst we sign-in and authenticate with the service
            SignInWorker.RunWorkerAsync();
            // Set on the UI thread after the worker starts. OnSignInComplete sets it back to
            // false.
            ViewModelMain.IsBusy = true;
        }

        /// <summary>
        /// Cancel is blocked during sign-in so the window is not closed while the completion
        /// handler may still navigate.
        /// </summary>
        protected override bool CanCancelExecute()
        {
            return !SignInWorker.IsBusy;
        }

        protected override void OnCancelCommmandExecuted()
        {
            // Shut down the wizard
            ViewModelMain.CancelWindow();
        }
        #endregion

        #region NavigateForgottenIdCommand

        public bool CanNavigateForgottenIdExecute()
        {
            return true;
        }

        /// <summary>
        /// Any exception from resolving the service or launching the browser is swallowed, so a
        /// failed launch does nothing visible.
        /// </summary>
        private void OnNavigateForgottenIdExecuted()
        {
            try
            {
                var authServices = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                // The recovery URL is built from whatever user name is currently typed, which may
                // be empty.
                Process.Start(authServices.GetIUSUsernameRecoveryURL(UserName));
                
            }
            catch
            {
                // Nothing to do...
            }
        }
        #endregion

        #region NavigateToForgottenPasswordCommand

        public bool CanNavigateForgottenPasswordExecute()
        {
            return true;
        }

        private void OnNavigateForgottenPasswordExecuted()
        {
            try
            {
                var  authServices = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                Process.Start(authServices.GetIUSPasswordRecoveryURL(UserName));
            }
            catch
            {
                // Nothing to do...
            }
        }
        #endregion

        #region RegisterLaterCommand

        private bool CanRegisterLaterExecute()
        {
            return true;
        }

        private void OnRegisterLaterExecuted()
        {
            // Records the use-without-connecting event before the registration is flagged for
            // later.
            QWClientUploader.BehaviorTracker.TrackBehavior(this, "FirstUse/UseWithoutConnecting", enumEventGroup.eeg_FirstUse, false);
            ViewModelMain.FlagRegistrationForLater();
        }
        #endregion

        #region SignOutFromIntuitIdCommand
        private void OnSignOutFromIntuitIdExecuted()
        {
            // Acts only if sign-out reports success. It closes this wizard, then restarts the
            // registration intro in the Intuit-ID-only flow.
            if (CQWAppManager.Instance().DoIntuitIDSignOut())
            {
                ViewModelMain.CancelWindow();

                var eventArgs = new RegistrationIntroEventArgs();
                eventArgs.RegFlowEnum = RegFlowSelection.RegistrationType.REGFLOWTYPE_INTUITIDONLY;

                CQWAppManager.Instance().handleRegistrationIntro(null, eventArgs);
            }
        }
        #endregion

		#region IntuitIDLinkCommand

        bool CanIntuitIDLinkExecute()
        {
            return true;
        }

        private void OnIntuitIDLinkExecuted()
        {
            try
            {
                // The setting is cast to string. A missing setting or a failed launch is ignored
                // by the empty catch.
                Process.Start((string)RegistrationSettings.Default["IntuitIDUrl"]);
            }
            catch { }
        }
        #endregion	

        #region UseCreateLoginCommand

        /// <summary>
        /// Blocked during sign-in, because this command rewrites the shared registration data that
        /// the sign-in is using.
        /// </summary>
        bool CanUseCreateLoginExecute()
        {
            // If it's busy, we can't do anything else
            if (SignInWorker.IsBusy)
                return false;

            return true;
        }

        /// <summary>
        /// Clears the email, security answers and both password fields, but keeps UserName. It
        /// resets the account flags and shows step one with this page recorded as previous.
        /// </summary>
        private void OnUseCreateLoginExecuted()
        {
            ViewModelMain.RegistrationInformation.EmailAddress = null;
            ViewModelMain.RegistrationInformation.SecurityQuestionAnswer = null;
            ViewModelMain.RegistrationInformation.SelectedSecurityQuestion = null;
            ViewModelMain.RegistrationInformation.Password = null;
            ViewModelMain.RegistrationInformation.ConfirmedPassword = null;

            ViewModelMain.HasIntuitId = false;
            ViewModelMain.PreExistingAccount = false;
            ViewModelMain.ExistingUserSignIn = false;
            ViewModelMain.PreviousPageViewModel = this;
            ViewModelMain.CurrentViewModel = new RegistrationStepOnePageViewModel(ViewModelMain);
        }

        #endregion

        #region Common
		/// <summary>
		/// Handles every property change on this view model, not only the input fields.
		/// </summary>
		private void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		   NavigateForwardCommand.RaiseCanExecuteChanged();
		}
        #endregion

		#endregion
		
		#region Error Check
		/// <summary>
		/// The form is valid only when UserName is non-null and not whitespace and Password is
		/// non-null with at least one character. Example: user name "  " fails, and so does an
		/// empty SecureString.
		/// </summary>
		private void CheckRegistrationDataForError()
		{         
			//initialize
			IsFormValid = false;

			// Return if any 
			if (UserName == null || Password == null) return;

			if (String.IsNullOrWhiteSpace(UserName)) return;

			if (Password.Length == 0 ) return;
			
			IsFormValid = true;

		}
		#endregion Error Check
	}
}
