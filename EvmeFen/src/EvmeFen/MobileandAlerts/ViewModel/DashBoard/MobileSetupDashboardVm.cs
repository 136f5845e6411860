/*
 * Exposes the mobile setup dashboard to its view. Read-only properties pass through to the shared
 * DashboardVm held by the MobileandAlertsHelper singleton. Four commands forward clicks to the app
 * manager, which is resolved from the IoC container. No state lives in this class, so bound values
 * change on screen only when RefreshData raises property-change notifications after a handler has
 * let the manager update the shared state. Every handler first logs a tracking event and then acts
 * only if the manager resolved.
 */
using System;
using System.Windows.Interop;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using EvmeFen.MobileandAlerts.Utilities;
using EvmeFen.MobileandAlerts.Views.Common;

namespace EvmeFen.MobileandAlerts.ViewModel.DashBoard
{
    public class MobileSetupDashboardVm : ViewModelBase
    {
        #region Commands

        /// <summary>
        /// Gets or Sets Get Started Command
        /// </summary>
        public DelegateCommand GetStartedCommand { get; set; }

        /// <summary>
        /// Gets or Sets Sync Now Command
        /// </summary>
        public DelegateCommand SyncNowCommand { get; set; }

        /// <summary>
        /// Gets or Sets Edit Cloud Account Name Command
        /// </summary>
        public DelegateCommand EditCloudAcctNmCommand { get; set; }

        /// <summary>
        /// Gets or Sets Preferences Window Command
        /// </summary>
        public DelegateCommand PreferencesWindowCommand { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public MobileSetupDashboardVm()
        {
            InitializeViewModel();
        }

       #endregion Commands

        /// <summary>
        /// Initialize View Model
        /// </summary>
        private void InitializeViewModel()
        {
            GetStartedCommand = new DelegateCommand(OnGetStartedBtnClick);
            SyncNowCommand = new DelegateCommand(OnSyncNowBtnClick);
            EditCloudAcctNmCommand = new DelegateCommand(OnEditCloudAcctNmBtnClick);
            PreferencesWindowCommand = new DelegateCommand(OnPreferencesWindowBtnClick);
        }

        /// <summary>
        /// Each getter reads the shared state anew on every call, and nothing is cached here.
        /// </summary>
        public bool IsAccountSynced
        {
            get { return MobileandAlertsHelper.Instance.DashboardVm.IsAcctSynced; }
        }

        /// <summary>
        /// This is always the inverse of IsAccountSynced, so exactly one of the two is true.
        /// </summary>
        public bool DisplayZeroDataState
        {
            get { return !MobileandAlertsHelper.Instance.DashboardVm.IsAcctSynced; }
        }

        public string CloudUserId
        {
            get { return MobileandAlertsHelper.Instance.DashboardVm.CloudAccountId; }
            // Assignments from a binding are discarded, and the value always comes from the shared
            // state.
            set { }
        }

        public string LastSyncTime 
        {
            get { return MobileandAlertsHelper.Instance.DashboardVm.LastSyncTime; }
        }

        /// <summary>
        /// Re-reads bound state after an action. LastSyncTime is re-announced only while the
        /// account is synced. CloudUserId and IsAccountSynced get no notification here.
        /// </summary>
        public void RefreshData()
        {
            RaisePropertyChanged(() => DisplayZeroDataState);

            if (IsAccountSynced)
            {
              RaisePropertyChanged(() => LastSyncTime);
            }    
        }

        private void OnGetStartedBtnClick()
        {
            // Track behaviour in-case of Get Started button click
            IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackUserEvent("mwDashboard:getStarted");

            // When the data file has no accounts, a modal add-account dialog is shown first. The
            // check below reads IsDataFileEmpty again, so if the dialog's flow adds data, the same
            // click goes on to open the dashboard.
            if (MobileandAlertsHelper.Instance.DashboardVm.IsDataFileEmpty)
            {
                MobileAddAccount addAccountDialog = new MobileAddAccount();
                ModalDialogHelper.SetParent(addAccountDialog, true);

                var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");

                if (manager != null)
                {
                    // EnsureHandle creates the dialog's native handle before ShowDialog, so the
                    // manager can register it as its managed child. These two calls are undone in
                    // reverse order once the modal dialog returns.
                    manager.SetManagedChildWindow(new WindowInteropHelper(addAccountDialog).EnsureHandle());
                    manager.DimWindow(false);
                }
                addAccountDialog.ShowDialog();

                if (manager != null)
                {
                    manager.DimWindow(true);
                    manager.SetManagedChildWindow(IntPtr.Zero);
                }
            }
       
            if (!MobileandAlertsHelper.Instance.DashboardVm.IsDataFileEmpty && !IsAccountSynced)
            {
                var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                if (manager != null)
                {
                    manager.ShowMobileAndWebDashBoard();
                    // RefreshData runs before IsAccountSynced is tested, so the first-use message
                    // appears only when showing the dashboard has left the account synced.
                    RefreshData();
                    if (IsAccountSynced)
                    {
                        manager.ShowMobileFirstUseMsg();
                    }
                }
            }
        }

        private void OnSyncNowBtnClick()
        {
            // Track behaviour in-case of Sync Now button click
            IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackUserEvent("mwDashboard:syncNow");

            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            if (manager != null)
            {
                // After the sync call the view is refreshed, so DisplayZeroDataState is re-read,
                // and LastSyncTime too if the account is now synced.
                manager.GoForMobileSyncNow(false, true);
                RefreshData();
            }
        }

        private void OnEditCloudAcctNmBtnClick()
        {
            // Track behaviour in-case of Edit Cloud Account Name link is clicked
            IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackUserEvent("mwDashboard:editCloudAccount");

            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            if (manager != null)
            {
                manager.GetDatasetRenameDialog();
            }
        }

        private void OnPreferencesWindowBtnClick()
        {
            // Track behaviour in-case of Preferences link is clicked
            IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackUserEvent("mwDashboard:preferences");

            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            if (manager != null)
            {
                manager.GetMobilePreferenceWindow();
            }
        }

    }
}
