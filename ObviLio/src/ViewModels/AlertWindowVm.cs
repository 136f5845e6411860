/*
 * A view model for a window that lists pending setup items: mobile sync, alerts, document
 * migration, credit score, IQC, LYTO, X-ray, a mobile app update and a move to new bill pay. It
 * reads each item's state from the CQWAppManager and CSyncInterface singletons into one shared
 * AlertsData object, and exposes those fields through properties that raise change notifications.
 * Each command asks the app manager to act on or skip an item, re-reads the flags that action can
 * change, recounts the pending items, raises notifications and refreshes the main view model's
 * bell counter. AlertsData must be filled before any property or count is read, so the constructor
 * builds it before anything else.
 */
using System;
using System.Windows;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using QuickenInteropNS;
using ObviLio.Views;
using UseCases.MigrateToNewBillPayHelper;
using InsideQuicken;
using System.Windows.Interop;

namespace ObviLio.ViewModels
{
    public class AlertWindowVm : ViewModelBase
    {
        /// <summary>
        /// AlertsData is built before the commands so that bindings and a ShouldShow call never see
        /// a null AlertsData. The two commands typed on Window get the hosting window as their
        /// parameter so they can close it.
        /// </summary>
        public AlertWindowVm(MainViewModel mainViewModel)
        {
            MainViewModel = mainViewModel;

            InitializeAlertsData();

            CancelCommand = new DelegateCommand<Window>(OnCancelCommand);
            SkipAllCommand = new DelegateCommand<Window>(OnSkipAllCommand);
            StartMobileSyncCommand = new DelegateCommand(OnStartMobileSyncCommand);
            SetAlertsCommand = new DelegateCommand(OnSetAlertsCommand);
            ReUploadDocsCommand = new DelegateCommand(OnReUploadDocsCommand);
            RegisterCreditScoreCommand = new DelegateCommand(OnRegisterCreditScoreCommand);
            RegisterLifeYieldTaxOptimizerCommand = new DelegateCommand(OnRegisterLifeYieldTaxOptimizerCommand);
            RegisterIQCCommand = new DelegateCommand(OnRegisterIQCCommand);
            RegisterXRayCommand = new DelegateCommand(OnRegisterXRayCommand);
            UpdateMobileAppCommand = new DelegateCommand(OnUpdateMobileAppCommand);
            MigrateNewBillPayCommand = new DelegateCommand(OnMigrateNewBillPayCommand);

            SkipMobileSyncCommand = new DelegateCommand(OnSkipMobileSyncCommand);
            SkipAlertsCommand = new DelegateCommand(OnSkipAlertsCommand);
            SkipDocMigrationCommand = new DelegateCommand(OnSkipDocMigrationCommand);
            SkipCreditScoreCommand = new DelegateCommand(OnSkipCreditScoreCommand);
            SkipIQCCommand = new DelegateCommand(OnSkipIQCCommand);
            SkipLYTOCommand = new DelegateCommand(OnSkipLYTOCommand);
            SkipXrayCommand = new DelegateCommand(OnSkipXrayCommand);
        }

        /// <summary>
        /// Builds a new AlertsData from fresh singleton queries and replaces the old object;
        /// nothing here raises a change notification. Both the constructor and the skip-all path
        /// call it to resync every flag with the app manager.
        /// </summary>
        private void InitializeAlertsData()
        {
            AlertsData = new AlertsData()
            {
                MobileSyncSkipped = CQWAppManager.Instance().IsMobileSyncSkipped(),
                MobileSyncActivated = CSyncInterface.Instance().IsCloudSyncEnabled(),
                AlertsSkipped = CQWAppManager.Instance().IsAlertsSkipped(),
                AlertsActivated = CQWAppManager.Instance().IsAlertsMigrated(),
                DocMigrationSkipped = CQWAppManager.Instance().IsDocMigrationSkipped(),
                DocMigrationNeeded = CQWAppManager.Instance().IsDocMigrationNeeded(),
                CreditScoreSkipped = CQWAppManager.Instance().IsCreditScoreSkipped(),
                CreditScoreActivated = CQWAppManager.Instance().IsCreditScoreMigrated(),
                IqcSkipped = CQWAppManager.Instance().IsIQCSkipped(),
                IqcActivated = CSyncInterface.Instance().IsIqcActivated(),
                LytoSkipped = CQWAppManager.Instance().IsLYTOSkipped(),
                LytoActivated = CSyncInterface.Instance().IsLytoActivated(),
                XraySkipped = CQWAppManager.Instance().IsXraySkipped(),
                XrayActivated = CSyncInterface.Instance().IsXrayActivated(),
                MobileAppUpdated = CQWAppManager.Instance().IsMobileAppUpdated(),
                MigrateToNewBillPayNeeded = CQWAppManager.Instance().IsMigrateToNewBillPayNeeded(),
                MigrateToNewBillPayActivated = CQWAppManager.Instance().IsMigrateToNewBillPayActivated()
            };
            // Each "ActivationNeeded" flag is false whenever its item was skipped, and otherwise
            // follows a live query. For example, MobileSyncSkipped = true gives
            // MobileSyncActivationNeeded = false even if IsCloudSyncMigrationNeeded returns true.
            AlertsData.MobileSyncActivationNeeded = !AlertsData.MobileSyncSkipped && CSyncInterface.Instance().IsCloudSyncMigrationNeeded();
            // Alerts and document migration become needed only once cloud sync is enabled, so they
            // stay off until mobile sync has been turned on.
            AlertsData.AlertsActivationNeeded = !AlertsData.AlertsSkipped && CSyncInterface.Instance().IsCloudSyncEnabled();
            AlertsData.DocMigrationActivationNeeded = !AlertsData.DocMigrationSkipped && CSyncInterface.Instance().IsCloudSyncEnabled();
            // Credit score depends on the app manager, not the sync interface: it is needed only
            // when IsCreditScorePresent reports true.
            AlertsData.CreditScoreActivationNeeded = !AlertsData.CreditScoreSkipped && CQWAppManager.Instance().IsCreditScorePresent();
            AlertsData.LytoActivationNeeded = !AlertsData.LytoSkipped && CSyncInterface.Instance().IsLytoActivationNeeded();
            AlertsData.XrayActivationNeeded = !AlertsData.XraySkipped && CSyncInterface.Instance().IsXrayActivationNeeded();
            AlertsData.IqcActivationNeeded = !AlertsData.IqcSkipped && CSyncInterface.Instance().IsIqcActivationNeeded();

            // This must run after all the Needed flags above, because the count reads them. The
            // count is stored as text for display.
            AlertsData.PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            // True only for a count of exactly 1, e.g. 1 → true, while 0 or 2 → false. The count
            // is worked out again here rather than reusing the value above.
            AlertsData.ShowSingular = GetPendingUpdatesCount() == 1;
        }

        /// <summary>
        /// The single backing store behind every bool property below. InitializeAlertsData can swap
        /// it for a new instance.
        /// </summary>
        public AlertsData AlertsData { get; set; }
        /// <summary>
        /// Used to refresh the bell counter after each change and to clear AlertWindowShown when
        /// the window closes.
        /// </summary>
        public MainViewModel MainViewModel { get; set; }

        /// <summary>
        /// These receive the window itself as the command parameter, which they close once they
        /// finish.
        /// </summary>
        public DelegateCommand<Window> CancelCommand { get; set; }
        public DelegateCommand<Window> SkipAllCommand { get; set; }
        /// <summary>
        /// Action commands. Each one runs an app-manager operation and then re-reads the affected
        /// flags.
        /// </summary>
        public DelegateCommand StartMobileSyncCommand { get; set; }
        public DelegateCommand SetAlertsCommand { get; set; }
        public DelegateCommand ReUploadDocsCommand { get; set; }
        public DelegateCommand RegisterCreditScoreCommand { get; set; }
        public DelegateCommand MigrateNewBillPayCommand { get; set; }
        public DelegateCommand RegisterLifeYieldTaxOptimizerCommand { get; set; }
        public DelegateCommand RegisterIQCCommand { get; set; }
        public DelegateCommand RegisterXRayCommand { get; set; }

        /// <summary>
        /// Skip commands. Each one records a skip with the app manager and re-reads the skip flag
        /// rather than assuming it is now true.
        /// </summary>
        public DelegateCommand SkipMobileSyncCommand { get; set; }
        public DelegateCommand SkipAlertsCommand { get; set; }
        public DelegateCommand SkipDocMigrationCommand { get; set; }
        public DelegateCommand SkipCreditScoreCommand { get; set; }
        public DelegateCommand SkipIQCCommand { get; set; }
        public DelegateCommand SkipLYTOCommand { get; set; }
        public DelegateCommand SkipXrayCommand { get; set; }

        /// <summary>
        /// The mobile app update item has an action command but no skip command.
        /// </summary>
        public DelegateCommand UpdateMobileAppCommand { get; set; }

        /// <summary>
        /// Every property below follows one pattern: the getter reads AlertsData and the setter
        /// writes AlertsData and raises its own change notification. Most command handlers write
        /// the AlertsData fields directly instead, so they raise these notifications by hand.
        /// </summary>
        public bool IsMobileSyncActivationNeeded
        {
            get => AlertsData.MobileSyncActivationNeeded;
            set
            {
                AlertsData.MobileSyncActivationNeeded = value;
                RaisePropertyChanged(() => IsMobileSyncActivationNeeded);
            }
        }

        public bool IsMobileSyncActivated
        {
            get => AlertsData.MobileSyncActivated;
            set
            {
                AlertsData.MobileSyncActivated = value;
                RaisePropertyChanged(() => IsMobileSyncActivated);
            }
        }

        public bool IsMobileSyncSkipped
        {
            get => AlertsData.MobileSyncSkipped;
            set
            {
                AlertsData.MobileSyncSkipped = value;
                RaisePropertyChanged(() => IsMobileSyncSkipped);
            }
        }

        public bool IsAlertsActivationNeeded
        {
            get => AlertsData.AlertsActivationNeeded;
            set
            {
                AlertsData.AlertsActivationNeeded = value;
                RaisePropertyChanged(() => IsAlertsActivationNeeded);
            }
        }
        
        public bool IsAlertsActivated
        {
            get => AlertsData.AlertsActivated;
            set
            {
                AlertsData.AlertsActivated = value;
                RaisePropertyChanged(() => IsAlertsActivated);
            }
        }

        public bool IsAlertsSkipped
        {
            get => AlertsData.AlertsSkipped;
            set
            {
                AlertsData.AlertsSkipped = value;
                RaisePropertyChanged(() => IsAlertsSkipped);
            }
        }

        public bool IsDocMigrationActivationNeeded
        {
            get => AlertsData.DocMigrationActivationNeeded;
            set
            {
                AlertsData.DocMigrationActivationNeeded = value;
                RaisePropertyChanged(() => IsDocMigrationActivationNeeded);
            }
        }

        /// <summary>
        /// Unlike the other "Activated" flags, this one counts toward pending items while it is
        /// true.
        /// </summary>
        public bool IsDocMigrationNeeded
        {
            get => AlertsData.DocMigrationNeeded;
            set
            {
                AlertsData.DocMigrationNeeded = value;
                RaisePropertyChanged(() => IsDocMigrationNeeded);
            }
        }

        public bool IsDocMigrationSkipped
        {
            get => AlertsData.DocMigrationSkipped;
            set
            {
                AlertsData.DocMigrationSkipped = value;
                RaisePropertyChanged(() => IsDocMigrationSkipped);
            }
        }

        public bool IsCreditScoreActivationNeeded
        {
            get => AlertsData.CreditScoreActivationNeeded;
            set
            {
                AlertsData.CreditScoreActivationNeeded = value;
                RaisePropertyChanged(() => IsCreditScoreActivationNeeded);
            }
        }

        /// <summary>
        /// Besides the pending count, this value is passed to the skip-all confirmation dialog.
        /// </summary>
        public bool MigrateToNewBillPayNeeded
        {
            get => AlertsData.MigrateToNewBillPayNeeded;
            set
            {
                AlertsData.MigrateToNewBillPayNeeded = value;
                RaisePropertyChanged(() => MigrateToNewBillPayNeeded);
            }
        }

        /// <summary>
        /// Only the bill pay command writes this through the property setter.
        /// </summary>
        public bool MigrateToNewBillPayActivated
        {
            get => AlertsData.MigrateToNewBillPayActivated;
            set
            {
                AlertsData.MigrateToNewBillPayActivated = value;
                RaisePropertyChanged(() => MigrateToNewBillPayActivated);
            }
        }

        public bool IsCreditScoreActivated
        {
            get => AlertsData.CreditScoreActivated;
            set
            {
                AlertsData.CreditScoreActivated = value;
                RaisePropertyChanged(() => IsCreditScoreActivated);
            }
        }

        public bool IsCreditScoreSkipped
        {
            get => AlertsData.CreditScoreSkipped;
            set
            {
                AlertsData.CreditScoreSkipped = value;
                RaisePropertyChanged(() => IsCreditScoreSkipped);
            }
        }

        public bool IsLytoActivationNeeded
        {
            get => AlertsData.LytoActivationNeeded;
            set
            {
                AlertsData.LytoActivationNeeded = value;
                RaisePropertyChanged(() => IsLytoActivationNeeded);
            }
        }

        public bool IsLytoActivated
        {
            get => AlertsData.LytoActivated;
            set
            {
                AlertsData.LytoActivated = value;
                RaisePropertyChanged(() => IsLytoActivated);
            }
        }

        public bool IsLytoSkipped
        {
            get => AlertsData.LytoSkipped;
            set
            {
                AlertsData.LytoSkipped = value;
                RaisePropertyChanged(() => IsLytoSkipped);
            }
        }

        public bool IsIqcActivationNeeded
        {
            get => AlertsData.IqcActivationNeeded;
            set
            {
                AlertsData.IqcActivationNeeded = value;
                RaisePropertyChanged(() => IsIqcActivationNeeded);
            }
        }

        public bool IsIqcActivated
        {
            get => AlertsData.IqcActivated;
            set
            {
                AlertsData.IqcActivated = value;
                RaisePropertyChanged(() => IsIqcActivated);
            }
        }

        public bool IsIqcSkipped
        {
            get => AlertsData.IqcSkipped;
            set
            {
                AlertsData.IqcSkipped = value;
                RaisePropertyChanged(() => IsIqcSkipped);
            }
        }


        public bool IsXRayActivationNeeded
        {
            get => AlertsData.XrayActivationNeeded;
            set
            {
                AlertsData.XrayActivationNeeded = value;
                RaisePropertyChanged(() => IsXRayActivationNeeded);
            }
        }

        public bool IsXRayActivated
        {
            get => AlertsData.XrayActivated;
            set
            {
                AlertsData.XrayActivated = value;
                RaisePropertyChanged(() => IsXRayActivated);
            }
        }

        public bool IsXRaySkipped
        {
            get => AlertsData.XraySkipped;
            set
            {
                AlertsData.XraySkipped = value;
                RaisePropertyChanged(() => IsXRaySkipped);
            }
        }

        public bool IsMobileAppUpdated
        {
            get => AlertsData.MobileAppUpdated;
            set
            {
                AlertsData.MobileAppUpdated = value;
                RaisePropertyChanged(() => IsMobileAppUpdated);
            }
        }

        /// <summary>
        /// Holds the pending count as a string. Handlers keep it in step by recomputing it after
        /// each change.
        /// </summary>
        public string PendingUpdatesCount
        {
            get => AlertsData.PendingUpdatesCount;
            set
            {
                AlertsData.PendingUpdatesCount = value;
                RaisePropertyChanged(() => PendingUpdatesCount);
            }
        }

        /// <summary>
        /// Lets the view choose singular wording when exactly one item is pending.
        /// </summary>
        public bool ShowSingular
        {
            get => AlertsData.ShowSingular;
            set
            {
                AlertsData.ShowSingular = value;
                RaisePropertyChanged(() => ShowSingular);
            }
        }

        /// <summary>
        /// Counts the items that still need attention, from 0 up to 9. A brand-new data file always
        /// gives 0. Example: mobile sync needed, not skipped and not activated, plus mobile app not
        /// updated, with every other flag false → 2.
        /// </summary>
        public int GetPendingUpdatesCount()
        {
            int pendingCount = 0;
            
            // If in a new data file situation (i.e. the one created at First Run) then, by definition, we have
            // nothing to show.
            if (CQWAppManager.Instance().IsNewDataFile())
                return pendingCount;

            // The skip check matters even though the Needed flags already fold skips in at load
            // time. OnStartMobileSyncCommand and the register handlers reset the Needed flags
            // without the skip term.
            if (AlertsData.MobileSyncActivationNeeded && !AlertsData.MobileSyncSkipped && !AlertsData.MobileSyncActivated)
                pendingCount++;

            if (AlertsData.AlertsActivationNeeded && !AlertsData.AlertsSkipped && !AlertsData.AlertsActivated)
                pendingCount++;

            // Document migration counts while DocMigrationNeeded is true, not while it is not
            // activated. Re-uploading clears it once the app manager reports that no migration is
            // needed.
            if (AlertsData.DocMigrationActivationNeeded && !AlertsData.DocMigrationSkipped && AlertsData.DocMigrationNeeded)
                pendingCount++;

            if (AlertsData.CreditScoreActivationNeeded && !AlertsData.CreditScoreSkipped && !AlertsData.CreditScoreActivated)
                pendingCount++;

            if (AlertsData.LytoActivationNeeded && !AlertsData.LytoSkipped && !AlertsData.LytoActivated)
                pendingCount++;

            if (AlertsData.IqcActivationNeeded && !AlertsData.IqcSkipped && !AlertsData.IqcActivated)
                pendingCount++;

            if (AlertsData.XrayActivationNeeded && !AlertsData.XraySkipped && !AlertsData.XrayActivated)
                pendingCount++;

            // This item has no skip or needed check. It counts until IsMobileAppUpdated reports
            // true.
            if (!AlertsData.MobileAppUpdated)
                pendingCount++;

            // The bill pay item has no skip flag, so only activation removes it from the count.
            if (AlertsData.MigrateToNewBillPayNeeded && !AlertsData.MigrateToNewBillPayActivated)
                pendingCount++;

            return pendingCount;
        }

        /// <summary>
        /// Gives false for a new data file, or when every item is done, skipped or not needed.
        /// </summary>
        public bool ShouldShow()
        {
            return GetPendingUpdatesCount() != 0;
        }

        /// <summary>
        /// Closes the window without changing any item's state. The flag on the main view model
        /// lets the window be opened again.
        /// </summary>
        private void OnCancelCommand(Window parentWindow)
        {
            parentWindow.Close();
            MainViewModel.AlertWindowShown = false;
        }

        /// <summary>
        /// Asks for confirmation in a modal dialog owned by the main window, then skips every item
        /// at once.
        /// </summary>
        private void OnSkipAllCommand(Window parentWindow)
        {
            var dialog = new AlertsSkipAllMessage(MigrateToNewBillPayNeeded)
            {
                Owner = Application.Current.MainWindow
            };
            // The app manager service is resolved from the container by its string key.
            var srv = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Garmevo.Interface.App.ICQWAppManager");

            // EnsureHandle creates the dialog's native window handle before ShowDialog, so that
            // the app manager can be given it. The two DimWindow calls bracket the modal dialog,
            // and the managed child window is cleared afterwards.
            srv.SetManagedChildWindow(new WindowInteropHelper(dialog).EnsureHandle());
            srv.DimWindow(false);
            var dialogResult = dialog.ShowDialog();
            srv.DimWindow(true);
            srv.SetManagedChildWindow(IntPtr.Zero);

            // Only an explicit false result stops here. A true result or a null result goes on to
            // skip everything.
            if (dialogResult.HasValue && !dialogResult.Value)
                return;

            // Each skippable item is skipped. The mobile app item has no skip, so it is cleared by
            // marking the app updated. Bill pay gets no call, so it can stay pending after
            // skip-all.
            CQWAppManager.Instance().SkipMobileSync();
            CQWAppManager.Instance().SkipAlerts();
            CQWAppManager.Instance().SkipDocMigration();
            CQWAppManager.Instance().SkipCreditScore();
            CQWAppManager.Instance().SkipIQC();
            CQWAppManager.Instance().SkipLYTO();
            CQWAppManager.Instance().SkipXray();
            CQWAppManager.Instance().UpdateMobileApp();

            // When skipping all we want to also reset all "Needed" fields from above.
            InitializeAlertsData();
            // Refreshes the bell counter from the re-read state before the window closes.
            MainViewModel.UpdateBellCounter();

            parentWindow.Close();
            MainViewModel.AlertWindowShown = false;
        }

        /// <summary>
        /// Starts mobile sync through the app manager, then returns focus to the main window and
        /// re-reads the sync-related flags.
        /// </summary>
        private void OnStartMobileSyncCommand()
        {
            CQWAppManager.Instance().StartSyncTSAExit();
            Application.Current.MainWindow.Focus();
            // Unlike initialization, these assignments leave out the skip term. A skipped alerts
            // item can therefore become "needed" again here, but GetPendingUpdatesCount still
            // excludes it through its own skip check.
            AlertsData.MobileSyncActivationNeeded = CSyncInterface.Instance().IsCloudSyncMigrationNeeded();
            AlertsData.MobileSyncActivated = CSyncInterface.Instance().IsCloudSyncEnabled();
            AlertsData.AlertsActivationNeeded = CSyncInterface.Instance().IsCloudSyncEnabled();
            AlertsData.DocMigrationActivationNeeded = CSyncInterface.Instance().IsCloudSyncEnabled();
            // The flags are updated first, because the count and the singular flag are derived
            // from them.
            AlertsData.PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            AlertsData.ShowSingular = GetPendingUpdatesCount() == 1;

            // These notifications are raised by hand because the fields above were written
            // directly on AlertsData, which skips the property setters.
            RaisePropertyChanged(() => IsMobileSyncActivationNeeded);
            RaisePropertyChanged(() => IsMobileSyncActivated);
            RaisePropertyChanged(() => IsAlertsActivationNeeded);
            RaisePropertyChanged(() => IsDocMigrationActivationNeeded);
            RaisePropertyChanged(() => PendingUpdatesCount);
            RaisePropertyChanged(() => ShowSingular);

            MainViewModel.UpdateBellCounter();
        }

        /// <summary>
        /// Records the skip, then re-reads the skip flag from the app manager. The Needed flag is
        /// computed with the same formula as at load time, so a successful skip forces it to false.
        /// </summary>
        private void OnSkipMobileSyncCommand()
        {
            CQWAppManager.Instance().SkipMobileSync();
            AlertsData.MobileSyncSkipped = CQWAppManager.Instance().IsMobileSyncSkipped();
            AlertsData.MobileSyncActivationNeeded = !CQWAppManager.Instance().IsMobileSyncSkipped() && CSyncInterface.Instance().IsCloudSyncMigrationNeeded();
            AlertsData.PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            AlertsData.ShowSingular = GetPendingUpdatesCount() == 1;

            RaisePropertyChanged(() => IsMobileSyncSkipped);
            RaisePropertyChanged(() => IsMobileSyncActivationNeeded);
            RaisePropertyChanged(() => PendingUpdatesCount);
            RaisePropertyChanged(() => ShowSingular);

            MainViewModel.UpdateBellCounter();
        }

        /// <summary>
        /// Runs the alerts setup, then re-reads only the activated flag. The pending count drops
        /// once IsAlertsMigrated reports true.
        /// </summary>
        private void OnSetAlertsCommand()
        {
            CQWAppManager.Instance().SetAlerts();
            Application.Current.MainWindow.Focus();
            AlertsData.AlertsActivated = CQWAppManager.Instance().IsAlertsMigrated();
            AlertsData.PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            AlertsData.ShowSingular = GetPendingUpdatesCount() == 1;

            RaisePropertyChanged(() => IsAlertsActivated);
            RaisePropertyChanged(() => PendingUpdatesCount);
            RaisePropertyChanged(() => ShowSingular);

            MainViewModel.UpdateBellCounter();
        }

        /// <summary>
        /// Same pattern as the mobile sync skip: the skip flag is re-read and the Needed flag is
        /// recomputed from it and from the cloud sync state.
        /// </summary>
        private void OnSkipAlertsCommand()
        {
            CQWAppManager.Instance().SkipAlerts();
            AlertsData.AlertsSkipped = CQWAppManager.Instance().IsAlertsSkipped();
            AlertsData.AlertsActivationNeeded = !CQWAppManager.Instance().IsAlertsSkipped() && CSyncInterface.Instance().IsCloudSyncEnabled();
            AlertsData.PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            AlertsData.ShowSingular = GetPendingUpdatesCount() == 1;

            RaisePropertyChanged(() => IsAlertsSkipped);
            RaisePropertyChanged(() => IsAlertsActivationNeeded);
            RaisePropertyChanged(() => PendingUpdatesCount);
            RaisePropertyChanged(() => ShowSingular);

            MainViewModel.UpdateBellCounter();
        }

        /// <summary>
        /// Runs document migration, then re-reads whether migration is still needed. The item
        /// leaves the count when that turns false.
        /// </summary>
        private void OnReUploadDocsCommand()
        {
            CQWAppManager.Instance().DocMigration();
            Application.Current.MainWindow.Focus();
            AlertsData.DocMigrationNeeded = CQWAppManager.Instance().IsDocMigrationNeeded();
            AlertsData.PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            AlertsData.ShowSingular = GetPendingUpdatesCount() == 1;

            RaisePropertyChanged(() => IsDocMigrationNeeded);
            RaisePropertyChanged(() => PendingUpdatesCount);
            RaisePropertyChanged(() => ShowSingular);

            MainViewModel.UpdateBellCounter();
        }

        /// <summary>
        /// Records the document migration skip. The Needed flag again depends on the skip flag and
        /// on cloud sync being enabled.
        /// </summary>
        private void OnSkipDocMigrationCommand()
        {
            CQWAppManager.Instance().SkipDocMigration();
            AlertsData.DocMigrationSkipped = CQWAppManager.Instance().IsDocMigrationSkipped();
            AlertsData.DocMigrationActivationNeeded = !CQWAppManager.Instance().IsDocMigrationSkipped() && CSyncInterface.Instance().IsCloudSyncEnabled();
            AlertsData.PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            AlertsData.ShowSingular = GetPendingUpdatesCount() == 1;

            RaisePropertyChanged(() => IsDocMigrationSkipped);
            RaisePropertyChanged(() => IsDocMigrationActivationNeeded);
            RaisePropertyChanged(() => PendingUpdatesCount);
            RaisePropertyChanged(() => ShowSingular);

            MainViewModel.UpdateBellCounter();
        }

        /// <summary>
        /// Registers credit score, then re-reads presence and activation. Presence becomes the
        /// Needed flag directly, without the skip term.
        /// </summary>
        private void OnRegisterCreditScoreCommand()
        {
            CQWAppManager.Instance().RegisterCreditScore();
            Application.Current.MainWindow.Focus();
            AlertsData.CreditScoreActivationNeeded = CQWAppManager.Instance().IsCreditScorePresent();
            AlertsData.CreditScoreActivated = CQWAppManager.Instance().IsCreditScoreMigrated();
            AlertsData.PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            AlertsData.ShowSingular = GetPendingUpdatesCount() == 1;

            RaisePropertyChanged(() => IsCreditScoreActivated);
            RaisePropertyChanged(() => IsCreditScoreActivationNeeded);
            RaisePropertyChanged(() => PendingUpdatesCount);
            RaisePropertyChanged(() => ShowSingular);

            MainViewModel.UpdateBellCounter();
        }

        /// <summary>
        /// Shows the bill pay migration dialog, which is handed the main view model, then returns
        /// focus to the main window.
        /// </summary>
        private void OnMigrateNewBillPayCommand()
        {
            MigrateToNewBillPayHelper.Instance.ShowMigrateToNewBillPayDialog(MainViewModel);

            Application.Current.MainWindow.Focus();

            // update the viewmodel on if it was actually clicked by user or not. Needed so that 
            // running total of 'pending items' is correct.
            MigrateToNewBillPayActivated = CQWAppManager.Instance().IsMigrateToNewBillPayActivated();
            RaisePropertyChanged(() => MigrateToNewBillPayActivated);            
            // These go through the property setters, which raise their own change notifications,
            // so no separate calls are needed.
            PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            ShowSingular = GetPendingUpdatesCount() == 1;

            // Refreshes the bell counter so it agrees with the pending count shown in this window.
            MainViewModel.UpdateBellCounter();
        }

        /// <summary>
        /// Records the credit score skip. The Needed flag is recomputed from the skip flag and from
        /// IsCreditScorePresent, matching initialization.
        /// </summary>
        private void OnSkipCreditScoreCommand()
        {
            CQWAppManager.Instance().SkipCreditScore();
            AlertsData.CreditScoreSkipped = CQWAppManager.Instance().IsCreditScoreSkipped();
            AlertsData.CreditScoreActivationNeeded = !CQWAppManager.Instance().IsCreditScoreSkipped() && CQWAppManager.Instance().IsCreditScorePresent();
            AlertsData.PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            AlertsData.ShowSingular = GetPendingUpdatesCount() == 1;

            RaisePropertyChanged(() => IsCreditScoreSkipped);
            RaisePropertyChanged(() => IsCreditScoreActivationNeeded);
            RaisePropertyChanged(() => PendingUpdatesCount);
            RaisePropertyChanged(() => ShowSingular);

            MainViewModel.UpdateBellCounter();
        }

        /// <summary>
        /// The app-manager call here is ResetSSOItems, not a dedicated register method. LYTO state
        /// is then re-read from the sync interface.
        /// </summary>
        private void OnRegisterLifeYieldTaxOptimizerCommand()
        {
            CQWAppManager.Instance().ResetSSOItems();
            Application.Current.MainWindow.Focus();
            AlertsData.LytoActivationNeeded = CSyncInterface.Instance().IsLytoActivationNeeded();
            AlertsData.LytoActivated = CSyncInterface.Instance().IsLytoActivated();
            AlertsData.PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            AlertsData.ShowSingular = GetPendingUpdatesCount() == 1;

            RaisePropertyChanged(() => IsLytoActivated);
            RaisePropertyChanged(() => IsLytoActivationNeeded);
            RaisePropertyChanged(() => PendingUpdatesCount);
            RaisePropertyChanged(() => ShowSingular);

            MainViewModel.UpdateBellCounter();
        }

        /// <summary>
        /// Records the LYTO skip and recomputes its Needed flag with the load-time formula, so the
        /// item drops from the count.
        /// </summary>
        private void OnSkipLYTOCommand()
        {
            CQWAppManager.Instance().SkipLYTO();
            AlertsData.LytoSkipped = CQWAppManager.Instance().IsLYTOSkipped();
            AlertsData.LytoActivationNeeded = !CQWAppManager.Instance().IsLYTOSkipped() && CSyncInterface.Instance().IsLytoActivationNeeded();
            AlertsData.PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            AlertsData.ShowSingular = GetPendingUpdatesCount() == 1;

            RaisePropertyChanged(() => IsLytoSkipped);
            RaisePropertyChanged(() => IsLytoActivationNeeded);
            RaisePropertyChanged(() => PendingUpdatesCount);
            RaisePropertyChanged(() => ShowSingular);

            MainViewModel.UpdateBellCounter();
        }

        /// <summary>
        /// Registers IQC, then re-reads both IQC flags from the sync interface. The Needed flag is
        /// taken without the skip term.
        /// </summary>
        private void OnRegisterIQCCommand()
        {
            CQWAppManager.Instance().RegisterIQC();
            Application.Current.MainWindow.Focus();
            AlertsData.IqcActivationNeeded = CSyncInterface.Instance().IsIqcActivationNeeded();
            AlertsData.IqcActivated = CSyncInterface.Instance().IsIqcActivated();
            AlertsData.PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            AlertsData.ShowSingular = GetPendingUpdatesCount() == 1;

            RaisePropertyChanged(() => IsIqcActivated);
            RaisePropertyChanged(() => IsIqcActivationNeeded);
            RaisePropertyChanged(() => PendingUpdatesCount);
            RaisePropertyChanged(() => ShowSingular);

            MainViewModel.UpdateBellCounter();
        }

        /// <summary>
        /// Records the IQC skip. The Needed flag becomes false whenever the app manager reports the
        /// skip.
        /// </summary>
        private void OnSkipIQCCommand()
        {
            CQWAppManager.Instance().SkipIQC();
            AlertsData.IqcSkipped = CQWAppManager.Instance().IsIQCSkipped();
            AlertsData.IqcActivationNeeded = !CQWAppManager.Instance().IsIQCSkipped() && CSyncInterface.Instance().IsIqcActivationNeeded();
            AlertsData.PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            AlertsData.ShowSingular = GetPendingUpdatesCount() == 1;

            RaisePropertyChanged(() => IsIqcSkipped);
            RaisePropertyChanged(() => IsIqcActivationNeeded);
            RaisePropertyChanged(() => PendingUpdatesCount);
            RaisePropertyChanged(() => ShowSingular);

            MainViewModel.UpdateBellCounter();
        }

        /// <summary>
        /// Registers X-ray, then re-reads both X-ray flags from the sync interface, the same way as
        /// IQC.
        /// </summary>
        private void OnRegisterXRayCommand()
        {
            CQWAppManager.Instance().RegisterXRay();
            Application.Current.MainWindow.Focus();
            AlertsData.XrayActivationNeeded = CSyncInterface.Instance().IsXrayActivationNeeded();
            AlertsData.XrayActivated = CSyncInterface.Instance().IsXrayActivated();
            AlertsData.PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            AlertsData.ShowSingular = GetPendingUpdatesCount() == 1;

            RaisePropertyChanged(() => IsXRayActivated);
            RaisePropertyChanged(() => IsXRayActivationNeeded);
            RaisePropertyChanged(() => PendingUpdatesCount);
            RaisePropertyChanged(() => ShowSingular);

            MainViewModel.UpdateBellCounter();
        }

        /// <summary>
        /// Records the X-ray skip and recomputes its Needed flag from the skip flag and the sync
        /// interface.
        /// </summary>
        private void OnSkipXrayCommand()
        {
            CQWAppManager.Instance().SkipXray();
            AlertsData.XraySkipped = CQWAppManager.Instance().IsXraySkipped();
            AlertsData.XrayActivationNeeded = !CQWAppManager.Instance().IsXraySkipped() && CSyncInterface.Instance().IsXrayActivationNeeded();
            AlertsData.PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            AlertsData.ShowSingular = GetPendingUpdatesCount() == 1;

            RaisePropertyChanged(() => IsXRaySkipped);
            RaisePropertyChanged(() => IsXRayActivationNeeded);
            RaisePropertyChanged(() => PendingUpdatesCount);
            RaisePropertyChanged(() => ShowSingular);

            MainViewModel.UpdateBellCounter();
        }

        /// <summary>
        /// Marks the mobile app as updated. This is also the only way to clear that item, because
        /// it has no skip.
        /// </summary>
        private void OnUpdateMobileAppCommand()
        {
            CQWAppManager.Instance().UpdateMobileApp();
            AlertsData.MobileAppUpdated = CQWAppManager.Instance().IsMobileAppUpdated();
            AlertsData.PendingUpdatesCount = GetPendingUpdatesCount().ToString();
            AlertsData.ShowSingular = GetPendingUpdatesCount() == 1;

            RaisePropertyChanged(() => IsMobileAppUpdated);
            RaisePropertyChanged(() => PendingUpdatesCount);
            RaisePropertyChanged(() => ShowSingular);

            MainViewModel.UpdateBellCounter();
        }
    }
}
