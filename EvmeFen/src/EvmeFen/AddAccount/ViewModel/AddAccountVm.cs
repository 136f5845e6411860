/*
 * Backs the add-account window. The constructor picks the header label, sub-label and title by
 * loan flow and region, then wires three commands. Each property setter raises a change
 * notification for the bound view. Two boolean properties also raise string-tagged events that the
 * view listens for. Going forward closes the window and passes the shared session's selected
 * institution either to the loan-account dialog or to the app manager. Going back clears the
 * shared search results and hides the pop-up and Next button.
 */
using System;
using System.Windows;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.AddAccount.Resources;
using EvmeFen.AddAccount.Utility;
using EvmeFen.AddAccount.Views;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.AddAccount.ViewModel
{
    public class AddAccountVm : ViewModelBase
    {
        /// <summary>
        /// Kept only so that forward navigation can close this window.
        /// </summary>
        private readonly Window parentWindow;
        private string labelAccountTypes;
        private bool showNextButton;
        private bool enableNextButton;
        private string subLabelAccountTypes;
        /// <summary>
        /// Never set by the constructor, so it stays null until the view or a caller assigns it.
        /// </summary>
        private string subLabelAccountTypes1;
        private bool raiseOfflineAccountEvent;
        private bool showPopUpEvent;
        private string addAccountTitle;

        public AddAccountVm(Window parentWindow, bool isLoanAccountFlow)
        {
            this.labelAccountTypes = AddAccountResource.ConnectedAccountLabel;
            this.IsLoanFlow = isLoanAccountFlow;
            // Only the non-loan sub-label differs by region; loan flows get the same loan
            // sub-label either way.
            if (Utility.Utility.IsCanada)
            {
              this.subLabelAccountTypes = isLoanAccountFlow ? AddAccountResource.ConnectedLoanAccountSubLabel : AddAccountResource.ConnectedAccountSubLabelCA;
            }
            else
            {
              this.subLabelAccountTypes = isLoanAccountFlow ? AddAccountResource.ConnectedLoanAccountSubLabel : AddAccountResource.ConnectedAccountSubLabel;
            }

            this.addAccountTitle = isLoanAccountFlow ? AddAccountResource.AddAccountLoanTitle : AddAccountResource.AddAccountTitle;
            // Set through the property rather than the field, so a change notification is raised
            // during construction.
            this.ShowNextButton = false;
            this.parentWindow = parentWindow;
            this.NavigateForwardCommand = new DelegateCommand(this.OnNavigateForwardCommand);
            this.NavigateBackwardCommand = new DelegateCommand(this.OnNavigateBackwardCommand);
            this.HelpCommand = new DelegateCommand(this.OnHelpCommand);
        }

        public bool IsLoanFlow { get; set; }

        /// <summary>
        /// Gets or sets NavigateForwardCommand.
        /// </summary>
        public DelegateCommand NavigateForwardCommand { get; set; }

        /// <summary>
        /// Gets or sets NavigateBackwardCommand.
        /// </summary>
        public DelegateCommand NavigateBackwardCommand { get; set; }

        /// <summary>
        /// Gets or sets HelpCommand.
        /// </summary>
        public DelegateCommand HelpCommand { get; set; }

        public InvestingAccount InvestingAccount { get; set; }

        public string LabelAccountTypes
        {
          get => this.labelAccountTypes;
          set
          {
            this.labelAccountTypes = value;
            this.RaisePropertyChanged(() => this.LabelAccountTypes);
          }
        }

        public string SubLabelAccountTypes
        {
          get => this.subLabelAccountTypes;
          set
          {
            this.subLabelAccountTypes = value;
            this.RaisePropertyChanged(() => this.SubLabelAccountTypes);
          }
        }

        public bool ShowNextButton
        {
          get => this.showNextButton;
          set
          {
            this.showNextButton = value;
            this.RaisePropertyChanged(() => this.ShowNextButton);
          }
        }

        public bool EnableNextButton
        {
          get => this.enableNextButton;
          set
          {
            this.enableNextButton = value;
            this.RaisePropertyChanged(() => this.EnableNextButton);
          }
        }

        /// <summary>
        /// The offline-account event fires only when the value is set to true; setting false just
        /// stores the value and notifies.
        /// </summary>
        public bool RaiseOfflineAccountEvent
        {
            get => this.raiseOfflineAccountEvent;
            set
            {
                this.raiseOfflineAccountEvent = value;
                if (this.raiseOfflineAccountEvent)
                {
                    // The handler is copied to a local first, so the null check and the call use
                    // the same delegate.
                    EventHandler<NotificationEventArgs<string>> invokeOfflineAccountEvent = this.InvokeOfflineAccountEvent;
                    invokeOfflineAccountEvent?.Invoke(this, new NotificationEventArgs<string>("InvokeOfflineAccount"));
                }

                // Subscribers to the event run before the property change notification is raised.
                this.RaisePropertyChanged(() => this.RaiseOfflineAccountEvent);
            }
        }

        /// <summary>
        /// Unlike RaiseOfflineAccountEvent, this fires its event on every set, true or false, even
        /// when the value is unchanged.
        /// </summary>
        public bool ShowPopUpEvent
        {
          get => this.showPopUpEvent;
          set
          {
            this.showPopUpEvent = value;
            EventHandler<NotificationEventArgs<string>> showPopUpEvent = this.InvokeShowPopUpEvent;
            // Listeners tell show from hide only by this tag: "ShowPopUp" for true and "HidePopUp"
            // for false.
            showPopUpEvent?.Invoke(this, new NotificationEventArgs<string>(this.showPopUpEvent ? "ShowPopUp" : "HidePopUp"));
            this.RaisePropertyChanged(() => this.ShowPopUpEvent);
          }
        }

        public string SubLabelAccountTypes1
        {
          get => this.subLabelAccountTypes1;
          set
          {
            this.subLabelAccountTypes1 = value;
            this.RaisePropertyChanged(() => this.SubLabelAccountTypes1);
          }
        }

        public string AddAccountTitle
        {
            get => this.addAccountTitle;
            set
            {
                this.addAccountTitle = value;
                this.RaisePropertyChanged(() => this.AddAccountTitle);
            }
        }

        public event EventHandler<NotificationEventArgs<string>> InvokeOfflineAccountEvent;
        public event EventHandler<NotificationEventArgs<string>> InvokeShowPopUpEvent;

        /// <summary>
        /// The on navigate forward command.
        /// </summary>
        private void OnNavigateForwardCommand()
        {
            // The pop-up is hidden and the window is closed before the selection is read. With no
            // institution selected, nothing else happens.
            this.ShowPopUpEvent = false;
            this.parentWindow.Close();
            var selectedInstitution = AddAccountHelper.SessionInfo.SelectedInstitution;
            if (selectedInstitution != null)
            {
                Utility.Utility.TrackAddAccountPick(true, false);
                var appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                // The result of IsInvestingAccount is what gets passed as the hasLoanLinks
                // argument to AddFI.
                var hasLoanLinks = selectedInstitution.IsInvestingAccount();
                if (selectedInstitution.Ofx != null)
                {
                    //If selected account is Loan Account show Info screen with additional prompt
                    if (!Utility.Utility.IsStarter() && !this.IsLoanFlow && appManager.IsNewLoanAccountScreentoShow(selectedInstitution.Ofx.Bid))
                    {
                        // The session flag is set before the loan dialog opens, so the dialog sees
                        // it through the shared session.
                        AddAccountHelper.SessionInfo.IsNewLoanAccountView = true;
                        AddAccountHelper.Instance.LoanAccountDialog();
                    }
                    else if (appManager != null)
                    {
                        // Advanced options are requested only outside the loan flow. Example:
                        // IsLoanFlow true gives false for that argument whatever
                        // IsAdvancedOptionVisible returns, and true for the final argument.
                        appManager.AddFI(selectedInstitution.Ofx.Bid, selectedInstitution.Name, false, !this.IsLoanFlow && selectedInstitution.IsAdvancedOptionVisible(), hasLoanLinks, false, this.IsLoanFlow);
                    }
                }
            }
        }

        /// <summary>
        /// The on navigate backward command.
        /// </summary>
        private void OnNavigateBackwardCommand()
        {
            // Clearing the shared results and hiding the pop-up and Next button returns the view
            // to an empty search state.
            AddAccountHelper.SearchResults.Clear();
            this.ShowPopUpEvent = false;
            this.ShowNextButton = false;
        }

        /// <summary>
        /// Help Command Handler
        /// </summary>
        private void OnHelpCommand()
        {
            var appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // If resolution yields null, the null-conditional call skips opening help.
            appManager?.OpenHelp(56157);
        }
    }
}
