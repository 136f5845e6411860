/*
 * Backs the normalize balance popup. From one AccountInfo it works out the pending total and two
 * candidate balances, and it keeps the choices LeaveAsIs and ExcludePending opposite to each
 * other. Save is enabled only when the chosen option differs from the account's current setting.
 * Save closes the window, asks for confirmation, and on Yes passes the account handle and the
 * ExcludePending choice to the app manager. Cancel, expand and save are each recorded as user
 * events.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Common.Resources;
using EvmeFen.NormalizeBalance.Model;
using EvmeFen.NormalizeBalance.View;
using EvmeFen.UserMessage;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.NormalizeBalance.ViewModel
{
    /// <summary>
    /// This is the view model for the Normalize Balance Pop up
    /// </summary>
    public class NormalizeBalanceVm : ViewModelBase
    {
        private readonly NormalizeBalanceWindow normalizeBalanceWindow;
        private bool leaveAsIs;
        private bool excludePending;
        private bool showDetailedInfo;
        public NormalizeBalanceVm(AccountInfo accountInfo, NormalizeBalanceWindow normalizeBalanceWindow)
        {
            this.normalizeBalanceWindow = normalizeBalanceWindow;
            // A null account and a null pending list are replaced with empty ones, so the Sum here
            // and the Count in PendingEnabled never see null.
            AccountInfo = accountInfo ?? new AccountInfo();
            if (AccountInfo.PendingTransaction == null)
            {
                AccountInfo.PendingTransaction = new List<PendingTransaction>();
            }

            showDetailedInfo = false;
            // When NormalizeOnlineBalance is 1, ExcludePending starts selected; any other value
            // starts with LeaveAsIs selected.
            leaveAsIs = AccountInfo.NormalizeOnlineBalance != 1;
            excludePending = !leaveAsIs;
            // Example: pending amounts of -20 and -30 give a PendingBalance of -50; an empty list
            // gives 0.
            PendingBalance = AccountInfo.PendingTransaction.Sum(pendingTransaction => pendingTransaction.Amount);
            CancelCommand = new DelegateCommand<Window>(OnCancelCommand);
            ExpandInfoCommand = new DelegateCommand(OnExpandInfoCommand);
            SaveCommand = new DelegateCommand(OnSaveCommand, CanSaveCommand);

            LeaveAsIsText = "Leave as is:";
            ExcludePendingText = "Exclude pending:";
            // In both branches LeaveAsIsBalance exceeds OnlineBalanceUpdated by exactly
            // PendingBalance. Example with normalizing off, an OnlineBalance of 1000 and pending
            // of -50: LeaveAsIsBalance is 1000 and OnlineBalanceUpdated is 1050.
            if (AccountInfo.NormalizeOnlineBalance == 1)
            {
                LeaveAsIsBalance = AccountInfo.OnlineBalance + PendingBalance;
                OnlineBalanceUpdated = AccountInfo.OnlineBalance;
            }
            else
            {
                LeaveAsIsBalance = AccountInfo.OnlineBalance;
                OnlineBalanceUpdated = AccountInfo.OnlineBalance - PendingBalance;
            }
        }

        public AccountInfo AccountInfo { get; set; }

        public bool ShowDetailedInfo
        {
            get
            {
                // The detail panel shows only when pending is enabled and there is at least one
                // pending transaction, whatever the toggle says.
                return PendingEnabled && showDetailedInfo;
            }

            set
            {
                showDetailedInfo = value;
            }
        }

        public bool LeaveAsIs
        {
            get
            {
                return leaveAsIs;
            }

            set
            {
                // Setting either choice also sets the other to its opposite, raises the change
                // only for the other property, and re-evaluates Save, whose enabled state depends
                // on the choice.
                leaveAsIs = value;
                excludePending = !leaveAsIs;
                RaisePropertyChanged(() => ExcludePending);
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public bool ExcludePending
        {
            get
            {
                return excludePending;
            }

            set
            {
                excludePending = value;
                leaveAsIs = !excludePending;
                RaisePropertyChanged(() => LeaveAsIs);
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public string LeaveAsIsText { get; set; }

        public string ExcludePendingText { get; set; }
        public bool PendingEnabled
        {
            // Needs both the account flag and a non-empty pending list.
            get { return AccountInfo.PendingEnabled && AccountInfo.PendingTransaction.Count > 0; }
        }

        public string BankName
        {
            get { return AccountInfo.BankName; }
        }

        public double OnlineBalance
        {
            get { return AccountInfo.OnlineBalance; }
        }

        public double PendingBalance { get; set; }

        public double OnlineBalanceUpdated { get; set; }

        public double LeaveAsIsBalance { get; set; }

        public string LastUpdatedTime
        {
            get { return AccountInfo.LastUpdatedTime; }
        }

        public Visibility LastUpdatedTimeVisibility
        {
            get
            {
                // Collapsed when the time is null, empty or whitespace.
                return !string.IsNullOrWhiteSpace(LastUpdatedTime)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        public List<PendingTransaction> PendingTransactions
        {
            get { return AccountInfo.PendingTransaction; }
        }

        public DelegateCommand<Window> CancelCommand { get; set; }

        public DelegateCommand ExpandInfoCommand { get; set; }

        public DelegateCommand SaveCommand { get; set; }

        private void OnCancelCommand(Window window)
        {
            var popup = window as NormalizeBalanceWindow;
            if (popup != null)
            {
                // CanClose is cleared before Close so the window's lost-focus handler does not
                // close the window a second time. A parameter that is not a NormalizeBalanceWindow
                // is left open, but the event is still tracked.
                popup.CanClose = false;
                popup.Close();
            }

            IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackUserEvent("pendingTransactionNormalizeUIClose");
        }

        private void OnExpandInfoCommand()
        {
            // Toggles the backing field directly; the getter still combines it with
            // PendingEnabled.
            showDetailedInfo = !showDetailedInfo;
            RaisePropertyChanged(() => ShowDetailedInfo);
            IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackUserEvent("pendingTransactionNormalizeShowDetails");
        }

        private bool CanSaveCommand()
        {
            // True only when the choice differs from the current setting. Example: with
            // NormalizeOnlineBalance 1 the left side is false, so Save stays disabled until
            // LeaveAsIs becomes true.
            return (AccountInfo.NormalizeOnlineBalance != 1) != LeaveAsIs;
        }

        private void OnSaveCommand()
        {
            // The popup is closed before the confirmation box appears, which is why CanClose is
            // cleared first.
            normalizeBalanceWindow.CanClose = false;
            normalizeBalanceWindow.Close();
            if (YesNoMessageBox.ShowYesNoMessageBox(
                    FeaturesCommon.NormalizeOnlineBalance, 
                    AccountInfo.NormalizeOnlineBalance == 1 ? FeaturesCommon.NormalizeBalanceAdjustMessage: FeaturesCommon.NormalizeBalanceUnadjustMessage, 
                    false, 
                    "Update", 
                    "Cancel") == 
                YesNo.Yes)
            {
                // This runs only on Yes; ExcludePending carries the new choice.
                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").TurnOnNormalizeOnlineBalance(AccountInfo.AccountHandle, ExcludePending);
            }

            // The tracked event depends only on the state when the popup opened, and it fires even
            // when the user picks Cancel.
            if (AccountInfo.NormalizeOnlineBalance == 1)
            {
                IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackUserEvent("pendingTransactionNormalizeBalanceTurnOff");
            }
            else
            {
                IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackUserEvent("pendingTransactionNormalizeBalanceTurnOn");
            }
        }
    }
}
