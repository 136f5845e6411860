/*
 * Backs the entity-management page: it reads a shared management snapshot from the
 * FamilyEnterpriseManagementHelper singleton, turns it into font sizes, window dimensions, a sync
 * switch and account-count texts for binding, and exposes commands that hand user actions to the
 * app manager resolved through IoC. Loading data and the user toggling sync both pass through the
 * SyncTurnedOn setter, and a suppress flag tells the two apart so that only user changes are
 * written back. Every command body catches its exceptions and logs them through the resolved error
 * report, so a failing action never escapes to the UI. The view calls RefreshFromManagementData
 * after it has replaced the shared data.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.FamilyEnterpriseManagement;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;
using System.Windows;

namespace EvmeFen.FamilyEnterpriseManagement.ViewModel
{
    public class FamilyEnterpriseManagerViewModel : ViewModelBase
    {
        /// <summary>
        /// Help topic passed in by the host; a value of zero or less makes the help command do
        /// nothing.
        /// </summary>
        private readonly int helpTopicId;
        private bool syncTurnedOn = true;
        /// <summary>
        /// True only while ApplyManagementData copies the stored sync state in, so that the load is
        /// not treated as a user change and written back.
        /// </summary>
        private bool suppressSyncPreferenceUpdate;
        private int noOfAccountsSynced;
        private int noOfAccountsNotSynced;

        /// <summary>
        /// The size and dimension properties are set only by ApplyFontSizing, which raises their
        /// change notifications after it has assigned all of them.
        /// </summary>
        public int FontSize { get; private set; }
        public int FontSizeMedium { get; private set; }
        public int FontSizeSmallHeader { get; private set; }
        public int FontSizeTitle { get; private set; }
        public int WindowWidth { get; private set; }
        public int WindowHeight { get; private set; }
        public DelegateCommand<Window> HelpCommand { get; }
        public DelegateCommand<Window> DoneCommand { get; }
        public DelegateCommand ManageEntitiesCommand { get; }
        public DelegateCommand LearnAboutCfeCommand { get; }
        public DelegateCommand SwitchToEntitySharingCommand { get; }
        public DelegateCommand SyncNowCommand { get; }
        public DelegateCommand PreferencesWindowCommand { get; }
        /// <summary>
        /// Raised by the done command; the view subscribes to it and closes whatever window hosts
        /// it.
        /// </summary>
        public event EventHandler RequestClose;
        public string Title { get; }

        public bool SyncTurnedOn
        {
            get
            {
                return syncTurnedOn;
            }

            set
            {
                // Only a real change raises notification and updates the preference, so binding
                // the same value again has no side effects.
                if ((syncTurnedOn != value))
                {
                    syncTurnedOn = value;
                    this.RaisePropertyChanged(() => this.SyncTurnedOn);
                    // When the user flips the switch from false to true, the value is stored in
                    // the shared data and an UpdateSync action is requested. When
                    // ApplyManagementData loads true, only the notification is raised.
                    if (!this.suppressSyncPreferenceUpdate)
                    {
                        this.UpdateSyncPreference(value);
                    }
                }
            }
        }

        public int NoOfAccountsSynced
        {
            get
            {
                return noOfAccountsSynced;
            }

            set
            {
                noOfAccountsSynced = value;
                // Change notification goes to the derived text, which is what displays this count,
                // and not to NoOfAccountsSynced itself.
                this.RaisePropertyChanged(() => this.AccountsSyncedText);
            }
        }

        public int NoOfAccountsNotSynced
        {
            get
            {
                return noOfAccountsNotSynced;
            }

            set
            {
                noOfAccountsNotSynced = value;
                this.RaisePropertyChanged(() => this.AccountsNotSyncedText);
                // The visibility flag depends on this count, so it is notified here as well. For
                // example, going from 0 to 2 turns ShowLeftOutAccounts from false to true.
                this.RaisePropertyChanged(() => this.ShowLeftOutAccounts);
            }
        }

        public bool ShowLeftOutAccounts
        {
            get { return NoOfAccountsNotSynced > 0; }
        }

        public string AccountsSyncedText
        {
            get
            {
                return $"{this.noOfAccountsSynced} Accounts";
            }
        }

        public string AccountsNotSyncedText
        {
            get
            {
                // The count picks the wording: 1 gives "1 eligible Account not synced", 3 gives "3
                // eligible Accounts not synced", and 0 or a negative value gives an empty string.
                if (this.noOfAccountsNotSynced >= 1)
                {
                    return this.noOfAccountsNotSynced > 1 ?
                        $"{this.noOfAccountsNotSynced} eligible Accounts not synced" :
                        $"{this.noOfAccountsNotSynced} eligible Account not synced";
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FamilyEnterpriseManagerViewModel"/> class.
        /// </summary>
        /// <param name="windowTitle">The window title.</param>
        public FamilyEnterpriseManagerViewModel(string windowTitle, int helpTopicId)
        {
            // A null, empty or whitespace-only title such as "  " falls back to "Entity
            // Management".
            this.Title = string.IsNullOrWhiteSpace(windowTitle) ? "Entity Management" : windowTitle;
            this.helpTopicId = helpTopicId;
            this.noOfAccountsSynced = 0;
            this.noOfAccountsNotSynced = 0;
            this.syncTurnedOn = false;
            // Reads whatever the helper singleton holds at construction time. If that is null, the
            // counts and sync flag keep the values set just above and the sizes stay at zero until
            // a later refresh.
            this.ApplyManagementData();
            this.HelpCommand = new DelegateCommand<Window>(this.ExecuteHelpCommand);
            this.DoneCommand = new DelegateCommand<Window>(this.ExecuteDoneCommand);
            this.ManageEntitiesCommand = new DelegateCommand(this.ExecuteManageEntitiesCommand);
            this.LearnAboutCfeCommand = new DelegateCommand(this.ExecuteLearnAboutCfeCommand);
            this.SwitchToEntitySharingCommand = new DelegateCommand(this.ExecuteSwitchToEntitySharingCommand);
            this.SyncNowCommand = new DelegateCommand(this.ExecuteSyncNowCommand);
            this.PreferencesWindowCommand = new DelegateCommand(this.ExecutePreferencesWindowCommand);
        }

        /// <summary>
        /// Executes the help command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteHelpCommand(object parameter)
        {
            try
            {
                // Non-positive topic ids are ignored rather than passed to the help system.
                if (this.helpTopicId <= 0)
                {
                    return;
                }

                var appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                // The null-conditional call means an unresolved app manager skips help without
                // raising an error.
                appManager?.OpenHelp(this.helpTopicId);
            }
            catch (Exception ex)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport?.LogData("Exception in FamilyEnterpriseManagerViewModel::ExecuteHelpCommand - " + ex.Message, logType.OtherLog);
            }
        }

        /// <summary>
        /// Executes the done command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteDoneCommand(object parameter)
        {
            try
            {
                this.RequestClose?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport?.LogData("Exception in FamilyEnterpriseManagerViewModel::ExecuteDoneCommand - " + ex.Message, logType.OtherLog);
            }
        }

        private void ExecuteManageEntitiesCommand()
        {
            try
            {
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                appManager?.PerformFamilyEnterpriseAction(FamilyEnterpriseManagementUserAction.ManageEntities, string.Empty);
            }
            catch (Exception ex)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport?.LogData("Exception in FamilyEnterpriseManagerViewModel::ExecuteManageEntitiesCommand - " + ex.Message, logType.OtherLog);
            }
        }

        private void ExecuteLearnAboutCfeCommand()
        {
            try
            {
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                appManager?.PerformFamilyEnterpriseAction(FamilyEnterpriseManagementUserAction.LearnAboutCfe, string.Empty);
            }
            catch (Exception ex)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport?.LogData("Exception in FamilyEnterpriseManagerViewModel::ExecuteLearnAboutCfeCommand - " + ex.Message, logType.OtherLog);
            }
        }

        private void ExecuteSwitchToEntitySharingCommand()
        {
            try
            {
                // Tracking runs first and its result is not null-checked, so a failure there lands
                // in the catch and the entity-sharing action is not performed.
                var userBehaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                userBehaviorTracker.TrackUserEvent("familyEnterprise:switchToEntitySharing;launchedFrom:Entity Management");
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                appManager?.PerformFamilyEnterpriseAction(FamilyEnterpriseManagementUserAction.SwitchToEntitySharing, string.Empty);
            }
            catch (Exception ex)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport?.LogData("Exception in FamilyEnterpriseManagerViewModel::ExecuteSwitchToEntitySharingCommand - " + ex.Message, logType.OtherLog);
            }
        }

        private void ExecuteSyncNowCommand()
        {
            try
            {
                var userBehaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                userBehaviorTracker.TrackUserEvent("familyEnterprise:syncNow");
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                appManager?.GoForMobileSyncNow(false, true);
            }
            catch (Exception ex)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport?.LogData("Exception in FamilyEnterpriseManagerViewModel::ExecuteSyncNowCommand - " + ex.Message, logType.OtherLog);
            }
        }

        private void ExecutePreferencesWindowCommand()
        {
            try
            {
                // Menu command id handed unchanged to DoGarmevoMenu; it has no other meaning in
                // this code.
                const int menuItemId = 6707; 

                IBehaviorTracker userBehaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                userBehaviorTracker.TrackUserEvent("familyEnterprise:accountSyncPreferenceWindow");

                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                // Runs the menu command with no owning window handle.
                appManager?.DoGarmevoMenu(IntPtr.Zero, menuItemId);
            }
            catch (Exception ex)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport?.LogData("Exception in FamilyEnterpriseManagerViewModel::ExecuteSyncNowCommand - " + ex.Message, logType.OtherLog);
            }
        }

        /// <summary>
        /// Refreshes the displayed data from management data.
        /// </summary>
        public void RefreshFromManagementData()
        {
            this.ApplyManagementData();
        }

        private void ApplyManagementData()
        {
            CfeManagementData managementData = FamilyEnterpriseManagementHelper.Instance.ManagementData;
            if (managementData == null)
            {
                return;
            }

            this.ApplyFontSizing(managementData.IsLargeFont);
            // The flag brackets only the SyncTurnedOn assignment, so that loading the stored value
            // does not call UpdateSyncPreference and write the same value back.
            this.suppressSyncPreferenceUpdate = true;
            this.SyncTurnedOn = managementData.SyncTurnedOn;
            this.suppressSyncPreferenceUpdate = false;
            this.NoOfAccountsSynced = managementData.SyncedAccounts;
            // Set last, so the not-synced text and the visibility flag are notified from the final
            // count.
            this.NoOfAccountsNotSynced = managementData.LeftOutAccounts;
        }

        /// <summary>
        /// Large font gives body 18, medium 20, small header 19, title 26 and an 1153 by 800
        /// window; otherwise 12, 14, 13 and 20 with an 837 by 676 window.
        /// </summary>
        private void ApplyFontSizing(bool isLargeFont)
        {
            if (isLargeFont)
            {
                this.FontSize = 18;
                this.FontSizeMedium = 20;
                this.FontSizeSmallHeader = 19;
                this.FontSizeTitle = 26;
                this.WindowWidth = 1153;
                this.WindowHeight = 800;
            }
            else
            {
                this.FontSize = 12;
                this.FontSizeMedium = 14;
                this.FontSizeSmallHeader = 13;
                this.FontSizeTitle = 20;
                this.WindowWidth = 837;
                this.WindowHeight = 676;
            }

            this.RaisePropertyChanged(() => this.FontSize);
            this.RaisePropertyChanged(() => this.FontSizeMedium);
            this.RaisePropertyChanged(() => this.FontSizeSmallHeader);
            this.RaisePropertyChanged(() => this.FontSizeTitle);
            this.RaisePropertyChanged(() => this.WindowWidth);
            this.RaisePropertyChanged(() => this.WindowHeight);
        }

        private void UpdateSyncPreference(bool isSyncOn)
        {
            // The shared data is updated for both on and off, but only turning sync on asks the
            // app manager to perform UpdateSync.
            FamilyEnterpriseManagementHelper.Instance.ManagementData.SyncTurnedOn = isSyncOn;
            if (isSyncOn)
            {
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                appManager?.PerformFamilyEnterpriseAction(FamilyEnterpriseManagementUserAction.UpdateSync, string.Empty);
            }
        }
    }
}
