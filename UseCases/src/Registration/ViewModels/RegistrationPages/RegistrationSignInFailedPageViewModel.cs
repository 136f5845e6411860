/*
 * Backs the page shown when registration sign-up fails. Its flags are computed on each read from
 * ViewModelMain.SignUpError, so they follow whatever code the main view model holds at that
 * moment. The page remembers the view model that was current when it was built. StartOverCommand
 * returns there, first clearing the entered passwords and account flags when the user has not
 * signed up yet and that earlier page was step one.
 */
using System;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using UseCases.Registration.ViewModels.RegistrationPages;
using UseCases.Registration.Resources.Strings;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    class RegistrationSignInFailedPageViewModel : RegistrationWizardBase
    {
        #region Constructor

        public RegistrationSignInFailedPageViewModel(RegistrationViewModel vm)
            : base(vm)
        {
            ViewModelMain.ShowGarmevoLogo = true;
            // Commands are created first so StartOverCommand is set before construction ends.
            // PreviousPageVM is read from vm.CurrentViewModel now, so it is whichever page was
            // current when this one was built.
            InitializeCommandsandRequests();
            //Save the previous page
            this.PreviousPageVM = vm.CurrentViewModel;
        }

        #endregion

        #region Properties
        //Update the description for the IUS error page
        public Boolean IsInvalidEmail
        {
            get
            {
                return (this.ViewModelMain.SignUpError == RegistrationViewModel.IUSERROR.INVALID_IUS_EMAIL);
            }
        }

        public Boolean IsInvalidPassword
        {
            get
            {
                return (this.ViewModelMain.SignUpError == RegistrationViewModel.IUSERROR.INVALID_IUS_PASSWORD);
            }
        }

        public Boolean IsNoInternet
        {
            get
            {
                return (this.ViewModelMain.SignUpError == RegistrationViewModel.IUSERROR.IUS_NO_INTERNET);
            }
        }

        public Boolean IsIUSError
        {
            get
            {
                return (this.ViewModelMain.SignUpError == RegistrationViewModel.IUSERROR.IUS_FAILED);
            }
        }

        public Boolean IsGenericError
        {
            get
            {
                // True for either the no-internet code or the IUS_FAILED code; the invalid email
                // and invalid password codes each have their own flag instead.
                return IsNoInternet || IsIUSError;
            }
        }

        public string GetGenericError
        {
            get
            {
                // The shared subtitle ends with Environment.NewLine so it closes its own line;
                // every other code yields string.Empty.
                if (IsGenericError)
                {
                    return RegistrationResources.SignUp_Failed_SubTitle3 + Environment.NewLine;
                }

                return string.Empty;
            }
        }

        //Save the PreviousPage as part of the IUS Error page
        public RegistrationWizardBase PreviousPageVM { get; set; }
        #endregion

        #region Initialize
        protected override void InitializeWizardViewModel()
        {
            //Do Nothing
        }

        public override void CloseCleanup()
        {
        }

        protected override void InitializePropertyValidators()
        {
            //Do Nothing
        }
        #endregion

        private void InitializeCommandsandRequests()
        {
            StartOverCommand = new DelegateCommand(OnStartOverCommandExecuted, CanStartOverCommandExecute);
        }

        #region Commands

        public DelegateCommand StartOverCommand { get; private set; }

        /// <summary>
        /// Always true, so the command is never disabled.
        /// </summary>
        public bool CanStartOverCommandExecute()
        {
            return true;
        }

        private void OnStartOverCommandExecuted()
        {
            //inside unauthenticated part of registration, this will indicate complete start over
            if (!this.ViewModelMain.Vault.IsUserSignedup() && this.PreviousPageVM.GetType() == typeof(RegistrationStepOnePageViewModel))
            {
                // Both checks must hold: only a user not yet signed up whose failure came from
                // RegistrationStepOnePageViewModel gets new empty SecureStrings and cleared
                // account flags; in all other cases entered data is kept.
                this.ViewModelMain.RegistrationInformation.Password = new System.Security.SecureString();
                this.ViewModelMain.RegistrationInformation.ConfirmedPassword = new System.Security.SecureString();
                this.ViewModelMain.PreExistingAccount = false;
                this.ViewModelMain.HasIntuitId = false;
            }

            // Runs in every case, after any reset above, returning the wizard to the page saved at
            // construction.
            this.ViewModelMain.CurrentViewModel = this.PreviousPageVM;
        }

        #endregion

    }
}
