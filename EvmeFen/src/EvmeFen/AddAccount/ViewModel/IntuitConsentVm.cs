using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.AddAccount.Resources;
using EvmeFen.AddAccount.Utility;
using EvmeFen.AddAccount.Views;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Windows;

namespace EvmeFen.AddAccount.ViewModel
{
    /// <summary>
    /// IntuitConsentVm class is being coded to bind data to the IntuitConsent view.
    /// It contains the command handlers for back, continue and help, which are invoked upon the corresponding action performed on the UI.
    /// </summary>
    internal class IntuitConsentVm : ViewModelBase
    {
        /// <summary>
        /// View model for the consent screen. The window holds it so the screen can be closed from
        /// the command handlers.
        /// </summary>
        private IntuitConsent selfWnd;
        private bool isBusy;

        private bool IsCancel { get; set; }

        /// <summary>
        /// Initializes a new instance of the IntuitConsentVm class.
        /// </summary>
        /// <param name="self">Access the current window</param>
        /// <param name="isLoanFlow">True if loan flow.</param>
        public IntuitConsentVm(IntuitConsent self, bool isLoanFlow,bool enableBackButton,bool invokeFromBackButtonPress)
        {
            this.selfWnd = self;
            this.IsLoanFlow = isLoanFlow;
            this.EnableBackButton = enableBackButton;
            this.InvokeFromBackButtonPress = invokeFromBackButtonPress;
            this.IsPageLoadedSuccessfully = false;
            this.ErrorInLoading = false;
            
            // Starts as true so that any close other than Continue, including the title-bar close,
            // counts as no consent.
            this.IsCancel = true;

            this.BackCommand = new DelegateCommand(OnBackCommand);
            this.ContinueCommand = new DelegateCommand(OnContinueCommand);
            this.HelpCommand = new DelegateCommand(OnHelpCommand);
            // Consent is cleared whenever this screen opens, so it has to be given again on each
            // visit.
            AddAccountHelper.SessionInfo.IsIntuitConsentClicked = false;
        }

        private bool IsLoanFlow { get; set; }

        public bool ErrorInLoading { get; set; }

        public bool IsPageLoadedSuccessfully { get; set; }

        public bool EnableBackButton { get; set; }

        public bool InvokeFromBackButtonPress { get; set; }

        /// <summary>
        /// Gets or sets on back command to navigate to the previous screen.
        /// </summary>
        public DelegateCommand BackCommand { get; set; }

        /// <summary>
        /// Gets or sets the on continue command.
        /// </summary>
        public DelegateCommand ContinueCommand { get; set; }

        /// <summary>
        /// Gets or sets the on help command.
        /// </summary>
        public DelegateCommand HelpCommand { get; set; }

        public bool IsBusy
        {
            get
            {
                return this.isBusy;
            }

            set
            {
                this.isBusy = value;
                this.RaisePropertyChanged(() => this.IsBusy);
            }
        }

        /// <summary>
        /// Raises change events for state whose setters do not raise them, ErrorInLoading and
        /// IsPageLoadedSuccessfully, so the view picks up values assigned directly.
        /// </summary>
        public void UpdateUi()
        {
            RaisePropertyChanged(() => IsBusy);
            RaisePropertyChanged(() => this.ErrorInLoading);
            RaisePropertyChanged(() => this.IsPageLoadedSuccessfully);
        }

        /// <summary>
        /// Method to close the current window and navigate to the previous screen.
        /// </summary>
        private void OnBackCommand()
        {
            EvmeFen.Institutions.Institution selectedInstitution = AddAccountHelper.SessionInfo.SelectedInstitution;
            if(selectedInstitution != null)
            {
                string eventLabel = "intuitconsent;action:back;bid:";
                // Ofx may be null here, as OnContinueCommand also allows for further down.
                eventLabel += selectedInstitution.Ofx?.Bid;
                eventLabel += ";finame:" + selectedInstitution.Name;

                Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker behavior = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                behavior.TrackFeatureEvent(eventLabel);
            }
            // This window closes before the add-account dialog reopens, so the two screens are
            // never shown together.
            this.selfWnd.Close();

            AddAccountHelper.Instance.AddAccountDialog(this.IsLoanFlow, AccountType.Connected);
        }

        /// <summary>
        /// Method to record the consent, close the current window and continue adding the selected institution.
        /// </summary>
        private void OnContinueCommand()
        {
            EvmeFen.Institutions.Institution selectedInstitution = AddAccountHelper.SessionInfo.SelectedInstitution;
            if (selectedInstitution != null)
            {
                string eventLabel = "intuitconsent;action:continue;bid:";
                eventLabel += selectedInstitution.Ofx?.Bid;
                eventLabel += ";finame:" + selectedInstitution.Name;

                Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker behavior = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                behavior.TrackFeatureEvent(eventLabel);
            }

            // The flag must be set, and IsCancel cleared, before Close, because Close runs
            // OnWindowClosing, which would otherwise clear the flag again.
            AddAccountHelper.SessionInfo.IsIntuitConsentClicked = true;

            this.IsCancel = false;
            this.selfWnd.Close();

            // The institution is added from here only when this screen was reached by going back.
            // Otherwise nothing further happens after the window closes.
            if (InvokeFromBackButtonPress && selectedInstitution != null)
            {
                Utility.Utility.TrackAddAccountPick(true, false);

                IQWAppManager qwAppMgr = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                bool isInvestingAccount = selectedInstitution.IsInvestingAccount(false);
                if (selectedInstitution.Ofx != null)
                {
                    // Outside starter mode and outside the loan flow, institutions that qualify
                    // get the banking-or-loan choice screen first instead of being added directly.
                    if (!(Utility.Utility.IsStarter() || this.IsLoanFlow) && qwAppMgr.IsNewLoanAccountScreentoShow(selectedInstitution.Ofx.Bid))
                    {
                        AddAccountHelper.SessionInfo.IsNewLoanAccountView = true;
                        AddAccountHelper.Instance.LoanAccountDialog();
                    }
                    else  if (qwAppMgr != null)
                    {
                        qwAppMgr.AddFI(selectedInstitution.Ofx.Bid, selectedInstitution.Name, false, !this.IsLoanFlow && selectedInstitution.IsAdvancedOptionVisible(), isInvestingAccount, false, this.IsLoanFlow, false);
                    }
                }
            }
        }

        /// <summary>
        /// Method to open the Help topic.
        /// </summary>
        private void OnHelpCommand()
        {
            IQWAppManager qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            qwAppManager?.OpenHelp(56157);
        }

        /// <summary>
        /// Hooked to the window's Closing event. It keeps the consent flag false unless Continue
        /// set IsCancel to false.
        /// </summary>
        public void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.IsCancel)
            {
                AddAccountHelper.SessionInfo.IsIntuitConsentClicked = false;
            }
        }
    }
}
