using System;
using EvmeFen.MobileandAlerts.Models;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Collections.Generic;
using System.Linq;

namespace EvmeFen.MobileandAlerts.ViewModel.DashBoard
{
    /// <summary>
    /// viewmodel for MobileSummaryDashboard User control
    /// </summary>
    internal class MobileSummaryDashboardVm : ViewModelBase
    {
        #region Commands

        /// <summary>
        /// Click on Edit Accounts setting button and navigate to corresponding windows
        /// </summary>
        public DelegateCommand EditAcctSettingCommand { get; set; }

        /// <summary>
        /// Click on explore alertBtn and navigate to corresponding windows
        /// </summary>
        public DelegateCommand MobileAlertSettingsCommand { get; set; }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public MobileSummaryDashboardVm()
        {
            // Assigning this property only raises change notification; the value always comes from
            // the helper instance.
            SyncAccountsInfo = (MobileandAlertsHelper.Instance.SyncAccountsInfo);
              
            InitializeViewModel();
        }


        /// <summary>
        /// Initialize Command when loaded
        /// </summary>
        private void InitializeViewModel()
        {
            EditAcctSettingCommand = new DelegateCommand(OnEditAcctSettingBtnClick);
            MobileAlertSettingsCommand = new DelegateCommand(OnMobileAlertSettingsBtnClick);
        }

        /// <summary>
        /// Gets the account Synced status from presentation model
        /// to decide the viable for UI elements
        /// </summary>
        public bool IsAccountSynced
        {
            get { return MobileDashBoardDetails.IsAcctSynced; }
        }

        /// <summary>
        /// Gets the Zero data state displaying status from presentation model
        /// to decide the viable for UI elements
        /// </summary>
        public bool DisplayZeroDataState
        {
            get { return !MobileDashBoardDetails.IsAcctSynced; }
        }

        /// <summary>
        /// Gets the visibility details for the UI elemnts
        /// </summary>
        public double VisibilityRatio
        {
            // Controls are drawn at 30 percent opacity until the account is synced, then fully
            // opaque.
            get { return IsAccountSynced ? 1.0 : 0.3; }
        }



        /// <summary>
        /// Request for refreshing dashboard data
        /// </summary>
        public void RefreshData()
        {
            RaisePropertyChanged(() => IsAccountSynced);
            RaisePropertyChanged(() => SyncAccountsNames);
            RaisePropertyChanged(() => VisibilityRatio);
            RaisePropertyChanged(() => DisplayZeroDataState);
            // All count strings are raised together because each one reads the same static
            // counters.
            RaisePropertyChanged(() => GetSyncableAccounts);
            RaisePropertyChanged(() => GetActualSyncedAccounts);
            RaisePropertyChanged(() => GetAccountsNotSynced);
            RaisePropertyChanged(() => SyncAccountsInfo);
        }

        /// <summary>
        /// Gets number of sync enabled accounts.
        /// </summary>
        /// <value>
        /// The get sync enabled accounts.
        /// </value>
        public string GetSyncableAccounts
        {
            get
            {
                int lTmp = MobileDashBoardDetails.TotalSyncableAccounts;
                // Zero and one both take the singular, so 0 gives "0 eligible account" and 2 gives
                // "2 eligible accounts".
                return Convert.ToString(lTmp) + ((lTmp <= 1) ? " eligible account" : " eligible accounts");
            }
        }

        /// <summary>
        /// Gets the number of actual synced accounts.(Accounts that are enabled for sync but not synced yet).
        /// </summary>
        /// <value>
        /// The get actual synced accounts.
        /// </value>
        public string GetActualSyncedAccounts
        {
            get
            {
                int lTmp = MobileDashBoardDetails.ActualSyncedAccounts;
                // Wrapped in parentheses, so 3 synced accounts shows as "(3)".
                return "(" + Convert.ToString(lTmp) + ")";
            }
        }

        /// <summary>
        /// Gets synaccounts not yet synced to cloud
        /// </summary>
        public string GetAccountsNotSynced
        {
            get
            {
                // Accounts still to sync are eligible minus synced; with 5 eligible and 3 synced
                // this shows "2 eligible accounts".
                int lTmp = MobileDashBoardDetails.TotalSyncableAccounts - MobileDashBoardDetails.ActualSyncedAccounts;
                return Convert.ToString(lTmp) + ((lTmp <= 1) ? " eligible account" : " eligible accounts");
            }
        }

        /// <summary>
        /// Gets the sync accounts to sync.
        /// </summary>
        public List<SyncAccountInfo> SyncAccountsInfo
        {
            get => MobileandAlertsHelper.Instance.SyncAccountsInfo;
            // The setter ignores its value and only raises a change notification, so assigning the
            // property works as a refresh signal.
            set { RaisePropertyChanged(() => SyncAccountsInfo); }
        }

        /// <summary>
        /// Each read raises a SyncAccountsInfo change notification before projecting the account
        /// names.
        /// </summary>
        public List<string> SyncAccountsNames
        {
            get
            {
                SyncAccountsInfo = (MobileandAlertsHelper.Instance.SyncAccountsInfo);
                return SyncAccountsInfo.Select(x => x.AccountName).ToList();
            }
        }

        /// <summary>
        /// Event handler for Add Edit Accounts button
        /// </summary>
        private void OnEditAcctSettingBtnClick()
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            if (appManager != null)
            {
                //Native call to update sync accounts List
                appManager.SyncMobileAccount();
                // The native call may change the sync account list, so every count and the list
                // are raised again.
                RefreshData();
            }
        }

        /// <summary>
        /// Event handler for Mobile Alert settings button
        /// </summary>
        private void OnMobileAlertSettingsBtnClick()
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            if (appManager != null)
            {
                appManager.GetMobileAlertSettings();
            }
        }
    }
}
