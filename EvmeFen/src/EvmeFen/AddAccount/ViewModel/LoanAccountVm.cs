/*
 * View model for a screen where the user decides whether a new account at the selected institution
 * is a loan or a banking account, and then goes forward into adding the institution or back. The
 * two selection properties are always set to opposite values, and each setter copies the choice
 * into AddAccountHelper.SessionInfo.IsNewLoanBankingAccountType. The constructor reads that stored
 * choice back when the last search results and the new loan account view both apply.
 * AddAccountHelper.Instance.SelectConnectionFlow, set here for the advanced flow, decides where
 * Back leads and what Forward passes to AddFI.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.AddAccount.Resources;
using EvmeFen.Common;
using EvmeFen.Institutions;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Windows;

namespace EvmeFen.AddAccount.ViewModel
{
    public class LoanAccountVm : ViewModelBase
    {
        public LoanAccountVm(Window parentWindow, Institution selectedInstitution, bool fromAdvancedFlow)
        {
            this.Window = parentWindow;
            this.SelectedInstitution = selectedInstitution;
            this.NavigateForwardCommand = new DelegateCommand(OnNavigateForwardCommand);
            this.NavigateBackwardCommand = new DelegateCommand(OnNavigateBackwardCommand);
            this.CancelCommand = new DelegateCommand(OnCancelCommand);
            this.HelpCommand = new DelegateCommand(OnHelpCommand);
            // Banking is the default choice; loanAccountSelection keeps its false default.
            this.bankingAccountSelection = true;
            if (Utility.Utility.GetLastSearchResults() && AddAccountHelper.SessionInfo.IsNewLoanAccountView)
            {
                this.bankingAccountSelection = AddAccountHelper.SessionInfo.IsNewLoanBankingAccountType;
                // The backing fields are written directly, so no change notification is raised and
                // the session value is not written again.
                this.loanAccountSelection = !this.bankingAccountSelection;
            }
            
            if(fromAdvancedFlow)
            {
                AddAccountHelper.Instance.SelectConnectionFlow = true;
            }
        }
        
        public Window Window { get; set; }

        public Institution SelectedInstitution { get; set; }

        private bool bankingAccountSelection;
        private bool loanAccountSelection;

        public bool IsBackButtonExecuted { get; set; }

        public DelegateCommand NavigateForwardCommand { get; set; }

        public DelegateCommand NavigateBackwardCommand { get; set; }

        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand HelpCommand { get; set; }

        /// <summary>
        /// Setting either choice sets the other to its opposite, stores the banking flag in the
        /// session and raises both notifications so both options refresh in the view.
        /// </summary>
        public bool LoanAccountSelection
        {
            get { return this.loanAccountSelection; }
            set
            {
                this.loanAccountSelection = value;
                AddAccountHelper.SessionInfo.IsNewLoanBankingAccountType = !this.loanAccountSelection;
                this.bankingAccountSelection = !this.loanAccountSelection;
                this.RaisePropertyChanged(() => this.LoanAccountSelection);
                this.RaisePropertyChanged(() => this.BankingAccountSelection);
            }
        }

        public bool BankingAccountSelection
        {
            get { return this.bankingAccountSelection; }
            set
            {
                this.bankingAccountSelection = value;
                AddAccountHelper.SessionInfo.IsNewLoanBankingAccountType = this.bankingAccountSelection;
                this.loanAccountSelection = !this.bankingAccountSelection;
                this.RaisePropertyChanged(() => this.LoanAccountSelection);
                this.RaisePropertyChanged(() => this.BankingAccountSelection);
            }
        }

        /// <summary>
        /// Closes this window before opening the next screen. In the connection flow it reopens the
        /// add-institution step for the same institution with the third argument true; otherwise it
        /// returns to the add account dialog and clears the connection flow flag.
        /// </summary>
        private void OnNavigateBackwardCommand()
        {
            this.IsBackButtonExecuted = true;
            this.Window.Close();

            if (AddAccountHelper.Instance.SelectConnectionFlow)
            {
                IQWAppManager qwAppMgr = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                qwAppMgr?.AddFI(SelectedInstitution.Ofx.Bid, SelectedInstitution.Name, true, false, false, false, false, false);
            }

            else
            {
                if (!AddAccountHelper.Instance.SelectConnectionFlow)
                {
                    AddAccountHelper.Instance.ShowAddAccountDialog();
                }

                AddAccountHelper.Instance.SelectConnectionFlow = false;
            }
        }

        private void OnCancelCommand()
        {
            Utility.Utility.TrackCloseEvent("cancelButton");
            this.Window.Close();
        }

        private void OnHelpCommand()
        {
            IQWAppManager qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            qwAppManager?.OpenHelp(56157);
        }

        /// <summary>
        /// Does nothing unless an institution with Ofx data is selected. It closes the window and
        /// records a tracking label such as "addDCLoanAccount;accountpick:Loan" before calling
        /// AddFI.
        /// </summary>
        public void OnNavigateForwardCommand()
        {
            if (this.SelectedInstitution != null && this.SelectedInstitution.Ofx != null)
            {
                IQWAppManager qwAppMgr = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                this.Window?.Close();

                bool boolLoanAccount = this.SelectedInstitution.IsLoanAccount(false);

                string accountType = this.LoanAccountSelection ? "Loan" : "Banking";
                string eventLabel = "addDCLoanAccount;accountpick:" + accountType;
                Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker behavior = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                behavior.TrackFeatureEvent(eventLabel);

                bool invokeFromBackCommand = AddAccountHelper.Instance.SelectConnectionFlow;
                bool isAdvancedOptionVisible = this.SelectedInstitution.IsAdvancedOptionVisible();
                // A loan choice forces both the back-flow flag and the advanced option off. A
                // banking choice keeps the connection flow state and the institution's advanced
                // option setting.
                if (this.LoanAccountSelection)
                {
                    invokeFromBackCommand = false;
                    isAdvancedOptionVisible = false;
                }

                qwAppMgr?.AddFI(SelectedInstitution.Ofx.Bid, SelectedInstitution.Name, invokeFromBackCommand, isAdvancedOptionVisible, false, false, this.LoanAccountSelection, true);
            }
        }
    }
}
