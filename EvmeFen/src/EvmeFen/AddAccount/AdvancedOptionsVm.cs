/*
 * Backs the advanced add-account window, where the user picks Direct Connect, Garmevo Connect or
 * Web Connect for one institution. The constructor preselects a method from the institution's
 * preferred aggregator. Three boolean properties act as a radio group over the single
 * selectedMethod field. The visibility properties hide a choice when the institution lacks the
 * matching services. Every command except Help closes the owning window first, and Next then
 * dispatches to the app manager or a further dialog based on the selected method and the
 * institution's aggregator data.
 */
using System;
using System.Linq.Expressions;
using System.Windows;

using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.AddAccount.Models;
using EvmeFen.AddAccount.Utility;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using EvmeFen.AddAccount.Views;
using EvmeFen.Institutions;


using Aggregator = Garmevo.Capabilities.App.Aggregator;

namespace EvmeFen.AddAccount
{
    public class AdvancedOptionsVm : ViewModelBase
    {
        /// <summary>
        /// Window hosting this view model; Back, Next and Cancel each close it before doing
        /// anything else.
        /// </summary>
        private readonly Window parentWindow;
        private readonly Institution selectedInstitution;
        /// <summary>
        /// Passed through to the add-account calls; when true, Next also skips the new loan account
        /// screen.
        /// </summary>
        private readonly bool isLoanFlow;

        private enum ConnectionMethod
        {
            DirectConnect,
            GarmevoConnect,
            WebConnect
        }

        /// <summary>
        /// Sole source for the three Is...Selected properties, so exactly one of them reads true at
        /// any time.
        /// </summary>
        private ConnectionMethod selectedMethod;

        /// <summary>
        /// selectedInstitution is dereferenced at once, so it must not be null.
        /// </summary>
        public AdvancedOptionsVm(Window parentWindow, Institution selectedInstitution, bool isLoanFlow)
        {
            this.parentWindow = parentWindow;
            this.isLoanFlow = isLoanFlow;
            this.selectedInstitution = selectedInstitution;
            BankName = selectedInstitution.Name ?? string.Empty;
            // Initial selection follows the institution's preferred aggregator: "OFX" picks Direct
            // Connect, "FDP", "PLAID" or "FINICITY" pick Garmevo Connect, and anything else,
            // including null, falls back to Web Connect.
            if (selectedInstitution.PreferredAggregator == "OFX")
            {
                selectedMethod = ConnectionMethod.DirectConnect;
            }
            else if (selectedInstitution.PreferredAggregator == "FDP" ||
                selectedInstitution.PreferredAggregator == "PLAID" ||
                selectedInstitution.PreferredAggregator == "FINICITY")
            {
                selectedMethod = ConnectionMethod.GarmevoConnect;
            }
            else
            {
                selectedMethod = ConnectionMethod.WebConnect;
            }

            HelpCommand = new DelegateCommand(OnHelpCommand);
            BackCommand = new DelegateCommand(OnBackCommand);
            NextCommand = new DelegateCommand(OnNextCommand);
            CancelCommand = new DelegateCommand(OnCancelCommand);
        }

        public DelegateCommand HelpCommand { get; }
        public DelegateCommand BackCommand { get; }
        public DelegateCommand NextCommand { get; }
        public DelegateCommand CancelCommand { get; }

        public string BankName { get; set; }

        public bool IsDirectConnectSelected
        {
            get
            {
                return selectedMethod == ConnectionMethod.DirectConnect;
            }
            set
            {
                // Only a true value acts, so setting false (as a radio button does when another
                // one is checked) leaves the selection alone. All three properties are raised so
                // every bound radio button refreshes together.
                if (value == true && selectedMethod != ConnectionMethod.DirectConnect)
                {
                    selectedMethod = ConnectionMethod.DirectConnect;
                    RaisePropertyChanged(() => IsDirectConnectSelected);
                    RaisePropertyChanged(() => IsGarmevoConnectSelected);
                    RaisePropertyChanged(() => IsWebConnectSelected);
                }
            }
        }

        public bool IsGarmevoConnectSelected
        {
            get
            {
                return selectedMethod == ConnectionMethod.GarmevoConnect;
            }
            set
            {
                // Same rule as IsDirectConnectSelected: false is ignored and all three properties
                // are raised on a change.
                if (value == true && selectedMethod != ConnectionMethod.GarmevoConnect)
                {
                    selectedMethod = ConnectionMethod.GarmevoConnect;
                    RaisePropertyChanged(() => IsDirectConnectSelected);
                    RaisePropertyChanged(() => IsGarmevoConnectSelected);
                    RaisePropertyChanged(() => IsWebConnectSelected);
                }
            }
        }

        public bool IsWebConnectSelected
        {
            get
            {
                return selectedMethod == ConnectionMethod.WebConnect;
            }
            set
            {
                // Same rule as IsDirectConnectSelected: false is ignored and all three properties
                // are raised on a change.
                if (value == true && selectedMethod != ConnectionMethod.WebConnect)
                {
                    selectedMethod = ConnectionMethod.WebConnect;
                    RaisePropertyChanged(() => IsDirectConnectSelected);
                    RaisePropertyChanged(() => IsGarmevoConnectSelected);
                    RaisePropertyChanged(() => IsWebConnectSelected);
                }
            }
        }

        /// <summary>
        /// The lifted comparison yields false when Ofx or DcServices is null, so a missing list
        /// hides the option just as an empty one does.
        /// </summary>
        public bool IsDirectConnectVisible => selectedInstitution.Ofx?.DcServices?.Length > 0;
        /// <summary>
        /// Garmevo Connect is offered when FDP has services, or Plaid or Finicity carry a
        /// non-blank widget reference.
        /// </summary>
        public bool IsGarmevoConnectVisible => selectedInstitution.Fdp?.EwcServices?.Length > 0 || (selectedInstitution.Plaid != null && !string.IsNullOrWhiteSpace(selectedInstitution.Plaid.WidgetAggInfoRef)) || (selectedInstitution.Finicity != null && !string.IsNullOrWhiteSpace(selectedInstitution.Finicity.WidgetAggInfoRef));
        /// <summary>
        /// Same null handling as IsDirectConnectVisible, applied to the Web Connect services list.
        /// </summary>
        public bool IsWebConnectVisible => selectedInstitution.Ofx?.WcServices?.Length > 0;

        private void OnHelpCommand()
        {
            // Resolves the app manager by its registration name and opens help with a fixed topic
            // number; the window stays open.
            var garmevoAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            garmevoAppManager.DoGarmevoHelp(IntPtr.Zero, 56165);
        }

        private void OnBackCommand()
        {
            //Go back to add account dialog
            parentWindow.Close();
            // The window is closed before the add account dialog is reopened, which takes the user
            // one step back.
            AddAccountHelper.Instance.ShowAddAccountDialog();
        }

        private void OnCancelCommand()
        {
            parentWindow.Close();
        }

        private void OnNextCommand()
        {
            // The window is closed before any branch runs, so the loan-screen detour and the
            // dialog paths also start with it gone.
            parentWindow.Close();
            bool isInvestingInstitution = selectedInstitution.IsInvestingAccount(false);
            var preferredAgg = selectedInstitution.PreferredAggregator;
            var hasFinicity = selectedInstitution.Finicity != null;
            var hasPlaid = selectedInstitution.Plaid != null;
            // hasFdp needs both Fdp data and an "FDP" preference. For example, an institution
            // preferring "FDP" with Fdp set takes the direct connect branch even when Garmevo
            // Connect is selected, while one preferring "PLAID" with Fdp set does not.
            var hasFdp = selectedInstitution.Fdp != null && preferredAgg == "FDP";
            var garmevoAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // Web Connect is tested first, so hasFdp never overrides an explicit Web Connect
            // choice.
            if (selectedMethod == ConnectionMethod.WebConnect)
            {
                //Do web connect flow
                if (garmevoAppManager != null)
                {
                    // A missing Ofx record sends 0 as the Bid.
                    garmevoAppManager.AddAccountFlow(0, false, isLoanFlow, selectedInstitution?.Ofx?.Bid ?? 0);
                }
            }
            else if (selectedMethod == ConnectionMethod.DirectConnect || hasFdp)
            {
                // When Utility.IsStarter() is false and this is not the loan flow, the app manager
                // may ask for the new loan account screen for this Bid. In that case the session
                // flag is set and the loan dialog is shown instead of calling AddFI.
                if (!Utility.Utility.IsStarter() && !isLoanFlow && garmevoAppManager.IsNewLoanAccountScreentoShow(selectedInstitution.Ofx?.Bid ?? 0))
                {
                    AddAccountHelper.SessionInfo.IsNewLoanAccountView = true;
                    AddAccountHelper.Instance.LoanAccountDialog();
                    return;
                }
                
                //Do direct connect flow
                if (garmevoAppManager != null)
                {
                    garmevoAppManager.AddFI(selectedInstitution.Ofx?.Bid ?? 0, selectedInstitution.CpInstitutionId, selectedInstitution.Id, Aggregator.Express, false, selectedInstitution.Name, false, false, isInvestingInstitution, false, isLoanFlow, false, false);
                }
            }
            else if (selectedMethod == ConnectionMethod.GarmevoConnect)
            {
                // Plaid is checked before Finicity regardless of the preferred aggregator, so an
                // institution carrying both goes through Plaid. The Plaid dialog takes its
                // aggregator from GetPlaidChannel(), while Finicity passes Aggregator.Finicity.
                if (hasPlaid)
                {
                    Utility.Utility.ShowDialog(new MultiAggUserInfoDialog(selectedInstitution, selectedInstitution.GetPlaidChannel()));
                }
                else if (hasFinicity)
                {
                    Utility.Utility.ShowDialog(new MultiAggUserInfoDialog(selectedInstitution, Aggregator.Finicity));
                }
                else if (garmevoAppManager != null)
                {
                    // With neither Plaid nor Finicity data, Garmevo Connect falls back to the same
                    // AddFI call as direct connect, using Aggregator.Express.
                    garmevoAppManager.AddFI(selectedInstitution.Ofx?.Bid ?? 0, selectedInstitution.CpInstitutionId, selectedInstitution.Id, Aggregator.Express, false, selectedInstitution.Name, false, false, isInvestingInstitution, false, isLoanFlow, false, false);
                }
            }
        }
    }
}
