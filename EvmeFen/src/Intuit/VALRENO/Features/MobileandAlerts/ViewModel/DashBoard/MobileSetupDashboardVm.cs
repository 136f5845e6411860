using System;
using EvmeFen.MobileandAlerts.Views.Common;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using EvmeFen.MobileandAlerts.Models;
using System.Windows.Interop;

namespace EvmeFen.MobileandAlerts.ViewModel.DashBoard
{
    /// <summary>
    /// viewmodel for MobileSetupDashboard User control
    /// </summary>
    public class MobileSetupDashboardVm : ViewModelBase
    {
        #region commands

        /// <summary>
        /// Click on Get started button and navigate to corresponding windows
        /// </summary>
        public DelegateCommand GetStartedCommand { get; set; }

        /// <summary>
        /// Click on Sync now button and navigate to corresponding windows
        /// </summary>
        public DelegateCommand SyncNowCommand { get; set; }

        /// <summary>
        /// Click on edit icon to edit cloud account name
        /// </summary>
        public DelegateCommand EditCloudAcctNmCommand { get; set; }
        /// <summary>
        /// Click on Preferences Window to edit cloud account name
        /// </summary>
        public DelegateCommand PreferencesWindowCommand { get; set; }
        #endregion

        /// <summary>
        /// Contructor
        /// </summary>
        public MobileSetupDashboardVm()
        {
            // Commands are created here so they exist before any binding in the view reads them.
            InitializeViewModel();
        }

        
        /// <summary>
        /// Initialize Command when loaded
        /// </summary>
        private void InitializeViewModel()
        {
            GetStartedCommand = new DelegateCommand(OnGetStartedBtnClick);
            SyncNowCommand = new DelegateCommand(OnSyncNowBtnClick);
            EditCloudAcctNmCommand = new DelegateCommand(OnEditCloudAcctNmBtnClick);
            PreferencesWindowCommand = new DelegateCommand(OnPreferencesWindowBtnClick);
        }

        /// <summary>
        /// Gets the account Synced status from presentation model
        /// to decide the viable for UI elements
        /// </summary>
        public bool IsAccountSynced
        {
            // Reads the static model state, so every dashboard instance sees the same value and
            // only learns of changes through RefreshData.
            get { return MobileDashBoardDetails.IsAcctSynced; }
        }

        /// <summary>
        /// Gets the zero data state displaying status
        /// </summary>
        public bool DisplayZeroDataState
        {
            // Always the inverse of IsAccountSynced; the zero-data panel and the synced panel are
            // never shown together.
            get { return !MobileDashBoardDetails.IsAcctSynced; }
        }

        /// <summary>
        /// Gets the Registered UserId field to display in UI Element
        /// </summary>
        public string CloudUserId
        {
            get { return MobileDashBoardDetails.CloudAccountId; }
            // The empty setter discards any value the binding pushes back; the displayed text only
            // changes when the model's static field changes.
            set { }
        }


        /// <summary>
        /// Gets the Last sync Time details to display in UI Element
        /// </summary>
        public string LastSyncTime
        {
            get { return MobileDashBoardDetails.LastSyncTime; }
        }

        /// <summary>
        /// Gets the Cloud Account Name field to display in UI Element
        /// </summary>
        public string CloudAcctName
        {
            get { return MobileDashBoardDetails.CloudAcctName; }
            // The empty setter ignores edits from the view; renaming goes through the rename
            // dialog instead.
            set { }
        }


        /// <summary>
        /// Request for refreshing dashboard data
        /// </summary>
        public void RefreshData()
        {
            // DisplayZeroDataState is raised on every refresh because it flips when sync state
            // changes.
            RaisePropertyChanged(() => DisplayZeroDataState);
            if (IsAccountSynced)
            {
                // Name and last-sync time are only re-read when synced, since they are hidden
                // otherwise.
                RaisePropertyChanged(() => CloudAcctName);
                RaisePropertyChanged(() => LastSyncTime);
            }
        }

        /// <summary>
        /// Event handler for 
        /// Get Started button click
        /// it navigate to GainStart window when
        ///  1. if is not already synced,
        ///  2. Is Data file has any account. 
        ///         if the datafile doesn't have any account it navigate to Addaccount window
        ///         otherwise it navigate tp GetStarted window
        /// </summary>
        private void OnGetStartedBtnClick()
        {
            // Call native call to check whether Data file is empty
            if (MobileandAlertsHelper.Instance.DashBoardDetails.IsDataFileEmpty)
            {
                // The add-account prompt is modal; the owner is set before the handle is taken so
                // it opens over the main window.
                var newWindow = new MobileAddAccount();
                ModalDialogHelper.SetParent(newWindow);

                IQWAppManager qwManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
                if (qwManager != null)
                {
                    // The handle is registered as the managed child window while the dialog is up
                    // and the main window is dimmed; both steps are reversed after ShowDialog
                    // returns.
                    qwManager.SetManagedChildWindow(new WindowInteropHelper(newWindow).EnsureHandle());
                    qwManager.DimWindow(false);
                }
                newWindow.ShowDialog();

                if (qwManager != null)
                {
                    qwManager.DimWindow(true);
                    // Clearing the child handle after the dialog closes keeps a closed window from
                    // being treated as the managed child.
                    qwManager.SetManagedChildWindow(IntPtr.Zero);
                }

            }
            // The data-file flag is read again here because the add-account prompt may have added
            // an account, so one click can move straight on to setup.
            if (!MobileandAlertsHelper.Instance.DashBoardDetails.IsDataFileEmpty && !IsAccountSynced)
            {
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
                if (appManager != null)
                {
                    appManager.ShowMobileAndWebDashBoard();
                    // Refreshing after the dashboard call lets the check below see whether setup
                    // finished with the account synced.
                    RefreshData();
                    if (IsAccountSynced)
                    {
                        // The first-use message only appears when this click changed the account
                        // from unsynced to synced.
                        appManager.ShowMobileFirstUseMsg();
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for Sync now button click
        /// </summary>
        private void OnSyncNowBtnClick()
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            if (appManager != null)
            {
                appManager.GoForMobileSyncNow();
                // Refreshing after the native sync updates the last-sync time shown.
                RefreshData();
            }
        }
        /// <summary>
        /// Event handler for Edit icon click for Cloud Account name edit 
        /// </summary>
        private void OnEditCloudAcctNmBtnClick()
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            if (appManager != null)
            {
                appManager.GetDatasetRenameDialog();
            }
        }

        /// <summary>
        /// Event handler for Preferences Window
        /// </summary>
        private void OnPreferencesWindowBtnClick()
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            if (appManager != null)
            {
                appManager.GetMobilePreferenceWindow();
            }
        }
    }
}
