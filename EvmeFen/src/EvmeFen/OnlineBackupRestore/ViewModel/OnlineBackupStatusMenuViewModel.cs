/*
 * Builds the state behind a small online-backup status window from a JSON status message and
 * carries out the actions its buttons trigger. The constructor and later updates both run
 * UpdateStatusMenu, which deserializes the payload, resets every flag and text through InitStatus,
 * then turns the server status, error code, retry count and progress into visibility flags and
 * display strings before raising change notifications. A shared INI file under the common
 * application data folder holds the hide-icon choice and a one-time expiry message flag across
 * runs. Each command handler closes and forgets the attached window, sends an analytics event and
 * asks the resolved app manager to perform the action.
 */
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Common.Utility;
using EvmeFen.Feedback;
using EvmeFen.OnlineBackupRestore.View;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.IniReader;
using CyroLix;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Authentication;
using Intuit.Dalvevik.Services.Mixpanel;
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows;

namespace EvmeFen.OnlineBackupRestore.ViewModel
{
    /// <summary>
    /// Handle information received and UI interactions for the Online Backup Status window
    /// </summary>
    public class OnlineBackupStatusMenuViewModel : ViewModelBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public OnlineBackupStatusMenuViewModel(string obuData)
        {
            // Update status and set visibility of text, buttons and images
            UpdateStatusMenu(obuData);
        }

        #region Properties

        /// <summary>
        /// Status flags read by the view. The switch in DetermineStatusAndVisibility sets at most
        /// one of IsActive, the IsActive_* state flags, IsInGracePeriod or IsExpired, while exactly
        /// one of IsActive_AllError or IsActive_OwnerError is set on every update from ErrorCode
        /// alone.
        /// </summary>
        public bool IsSubscribed { get; set; } = false;
        public bool IsActive { get; set; } = false;
        public bool IsActive_Disabled { get; set; } = false;
        public bool IsActive_Alert { get; set; } = false;
        public bool IsActive_Error { get; set; } = false;
        public bool IsActive_AllError { get; set; } = false;
        public bool IsActive_OwnerError { get; set; } = false; 
        public bool IsActive_BackupInProgress { get; set; } = false;
        public bool IsActive_BackupCompleted { get; set; } = false;
        public bool IsExpired { get; set; } = false;
        public bool IsInGracePeriod { get; set; } = false;

        /// <summary>
        /// Copied from LeftPosition and TopPosition of the payload on each update.
        /// </summary>
        public double WindowLeft { get; set; }
        public double WindowTop { get; set; }
        /// <summary>
        /// Cleared for an in-progress backup (both) and for grace or expired subscriptions (backup
        /// only); InitStatus turns both back on first.
        /// </summary>
        public bool IsBackupMenuEnabled { get; set; } = true;
        public bool IsRestoreMenuEnabled { get; set; } = true;

        /// <summary>
        /// Becomes "No online backup found" or "Last online backup: " followed by the payload's
        /// text.
        /// </summary>
        public string LastBackupTime { get; set; } = "";
        public string AlertText { get; set; } = "";
        public string ErrorText { get; set; } = "";
        public string ErrorBtnText { get; set; } = "";
        public string BackupProgress { get; set; } = "";
        /// <summary>
        /// Taken from the payload; this class does not otherwise read it.
        /// </summary>
        public bool ShouldShowWindow { get; set; } = false;
        /// <summary>
        /// True for both the grace and expired states, and it gates the date formatting.
        /// </summary>
        public bool IsSubscriptionOver { get; set; } = false;
        public string ExpiryDate { get; set; } = "";
        public string GracePeriodDate { get; set; } = "";
        /// <summary>
        /// True only when the subscription is expired and the INI flag reads 1 after the expiry
        /// bookkeeping.
        /// </summary>
        public bool OneTimeMessage { get; set; } = false;
        /// <summary>
        /// Cleared together with OneTimeMessage once the expiry message has been closed (INI flag
        /// 2).
        /// </summary>
        public bool LastBackupTextVis { get; set; } = true;

        /// <summary>
        /// Backing field loaded from the INI file in InitStatus without raising a notification; the
        /// public setter is what persists a change.
        /// </summary>
        private bool _hideIcon;

        /// <summary>
        /// Setting this is a user action with side effects, not plain storage.
        /// </summary>
        public bool HideIcon
        {
            get { return _hideIcon; }
            set
            {
                // save the setting 
                _hideIcon = value;
                // Stores "1" under OBStatusIcon whatever value was assigned, so the next
                // InitStatus reads it back as hidden.
                IniParser parser = new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + garmevoIniPath);
                parser.Write("OBStatusIcon", "1", "Garmevo");

                // Update view
                var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                // The app manager does the actual hiding; this class only asks for it.
                manager.HideOnlineBackupStatusIcon();

                OnlineBackupStatusMenuHelper.SendMixPanelEvent("onlineBackup;statusIcon:Hidden", string.Empty);

                // Raised before the window closes so bindings still see the change.
                RaisePropertyChanged(() => this.HideIcon);

                // Closes the attached window and clears the reference, so Activated then returns
                // false; it assumes a window was attached through SetParentWindow.
                _parentWindow.Close();
                _parentWindow = null;
            }
        }
        #endregion Properties

        #region Commands

        /// <summary>
        /// Created afresh in InitStatus on each update; all but ReportIssueCommand take the window
        /// as a parameter, but the handlers work on _parentWindow instead.
        /// </summary>
        public DelegateCommand ReportIssueCommand { get; set; }
        public DelegateCommand<Window> LearnMoreCommand { get; set; }
        public DelegateCommand<Window> EnableOnlineBackupCommand { get; set; }
        public DelegateCommand<Window> SettingsCommand { get; set; }
        public DelegateCommand<Window> BackupNowCommand { get; set; }
        public DelegateCommand<Window> TryAgainCommand { get; set; }
        public DelegateCommand<Window> DismissCommand { get; set; }
        public DelegateCommand<Window> CreateAnOnlineBackupCommand { get; set; }
        public DelegateCommand<Window> ViewRestoreBackupsCommand { get; set; }
        public DelegateCommand<Window> BackupSettingsCommand { get; set; }
        public DelegateCommand<Window> RenewOLBCommand { get; set; }

        public DelegateCommand<Window> HelpCommand { get; set; }

        public DelegateCommand<Window> CloseOneTimeMessageCommand { get; set; }

        public DelegateCommand<Window> CancelOLBCommand { get; set; }
        #endregion Commands

        #region Public Methods
        /// <summary>
        /// False when no window is attached or after a command has closed and cleared it; otherwise
        /// the window's own IsActive.
        /// </summary>
        public bool Activated()
        {
            if (_parentWindow == null)
                return false;

            return _parentWindow.IsActive;
        }

        /// <summary>
        /// assign the parent window property
        /// </summary>
        public void SetParentWindow(Window parent)
        {
            // Every command handler closes this window and sets the field to null, so a new window
            // has to be attached again for the next display.
            _parentWindow = parent;
        }


        /// <summary>
        /// Get the parent window property
        /// </summary>
        public Window GetParentWindow()
        {
            return _parentWindow;
        }

        #endregion Public Methods

        #region Private Members

        /// <summary>
        /// Raw status value from the payload, converted to OBUServerStatus in
        /// DetermineStatusAndVisibility.
        /// </summary>
        private string OBUStatusState = null;
        /// <summary>
        /// The window this model drives; owned here in the sense that command handlers close it.
        /// </summary>
        private Window _parentWindow = null;

        // JSON data passed to the menu
        private OnlineBackupUpdateStatsData OBUStats;

        /// <summary>
        /// Relative path appended to the common application data folder for every INI read and
        /// write.
        /// </summary>
        private const string garmevoIniPath = "\\Garmevo\\Config\\Garmevo.ini";

        // Used for manual backups
        private int ErrorCode;
        /// <summary>
        /// ErrorCode is set only for a failed backup and RetryCount only for a started backup;
        /// InitStatus does not clear them, so a value from an earlier update carries over until a
        /// later one of those states sets it again.
        /// </summary>
        private int RetryCount;

        #endregion Private Members

        /// <summary>
        /// Callable again after construction to refresh an open window from a new payload.
        /// </summary>
        public void UpdateStatusMenu(string obuData)
        {
            // A payload that fails to parse throws here, before any state is reset.
            OBUStats = JsonConvert.DeserializeObject<OnlineBackupUpdateStatsData>(obuData);

            // Must run before the fields below are copied, because it resets IsSubscribed and
            // every other flag to defaults.
            InitStatus();

            ShouldShowWindow = Convert.ToBoolean(OBUStats.ShouldShowWindow);
            IsSubscribed = Convert.ToBoolean(OBUStats.IsSubscribed);
            // Stored as raw text; a null status converts to 0 in DetermineStatusAndVisibility.
            OBUStatusState = OBUStats.StatusState;

            // New window position data
            WindowLeft = Convert.ToDouble(OBUStats.LeftPosition);
            WindowTop = Convert.ToDouble(OBUStats.TopPosition);

            // Runs last so it sees the fresh subscription state and position.
            DetermineStatusAndVisibility();
        }

        /// <summary>
        /// Initialize variable prior to determining the status and updating the UI strings
        /// </summary>
        private void InitStatus()
        {
            // Grab the hide status icon state from the ini file
            IniParser parser = new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + garmevoIniPath);
            // Falls back to "0" (shown) when the key is absent.
            string hideValue = parser.Read("OBStatusIcon", "Garmevo", "0");
            // Any non-zero integer text means hidden, e.g. "1" gives true and "0" gives false;
            // text that is not an integer throws.
            _hideIcon = Convert.ToBoolean(Convert.ToInt32(hideValue));

            // Clears everything DetermineStatusAndVisibility may set, so flags from a previous
            // status do not linger in the window.
            IsSubscribed = false;
            IsActive = false;
            IsActive_Disabled = false;
            IsActive_Alert = false;
            IsActive_Error = false;
            IsActive_AllError = false;
            IsActive_OwnerError = false;
            IsActive_BackupInProgress = false;
            IsActive_BackupCompleted = false;
            IsBackupMenuEnabled = true;
            IsRestoreMenuEnabled = true;
            IsExpired = false;
            IsInGracePeriod = false;
            IsSubscriptionOver = false;
            OneTimeMessage = false;
            LastBackupTextVis = true;

            LastBackupTime = "";
            AlertText = "";
            BackupProgress = "";
            ExpiryDate = "";
            GracePeriodDate = "";

            // Rebinds each command to its handler; handlers read the current fields when invoked,
            // not the values at creation time.
            ReportIssueCommand = new DelegateCommand(OnReportIssueCommand);
            LearnMoreCommand = new DelegateCommand<Window>(OnLearnMoreCommand);
            EnableOnlineBackupCommand = new DelegateCommand<Window>(OnEnableOnlineBackupCommand);
            SettingsCommand = new DelegateCommand<Window>(OnSettingsCommand);
            BackupNowCommand = new DelegateCommand<Window>(OnBackupNowCommand);
            TryAgainCommand = new DelegateCommand<Window>(OnTryAgainCommand);
            DismissCommand = new DelegateCommand<Window>(OnDismissCommand);
            CreateAnOnlineBackupCommand = new DelegateCommand<Window>(OnCreateAnOnlineBackupCommand);
            ViewRestoreBackupsCommand = new DelegateCommand<Window>(OnViewRestoreBackupsCommand);
            BackupSettingsCommand = new DelegateCommand<Window>(OnBackupSettingsCommand);
            RenewOLBCommand = new DelegateCommand<Window>(OnRenewOLBCommand);
            HelpCommand = new DelegateCommand<Window>(OnHelpCommand);
            CloseOneTimeMessageCommand = new DelegateCommand<Window>(OnCloseOneTimeMessageCommand);
            CancelOLBCommand = new DelegateCommand<Window>(OnCancelOLBCommand);
        }

        /// <summary>
        /// Maps the parsed payload onto flags and texts, updates the INI expiry-message flag, then
        /// notifies the view of all changed properties in one batch.
        /// </summary>
        private void DetermineStatusAndVisibility()
        {
            // Convert.ToInt32 returns 0 for null text and throws on non-numeric text; a value that
            // matches no case falls through to default and leaves every status flag false.
            OBUServerStatus statusVal = (OBUServerStatus)Convert.ToInt32(OBUStatusState);

            // Unsubscribed files skip the status switch entirely, so all status flags stay false.
            if(IsSubscribed)
            {
                switch (statusVal)
                {
                    // Each server status selects one view state; note StatusDisabled maps to the
                    // plain IsActive view while StatusNotOnLatestHRInvoked maps to
                    // IsActive_Disabled.
                    case OBUServerStatus.StatusDisabled:
                        IsActive = true;
                        break;
                    case OBUServerStatus.StatusNotOnLatestHRInvoked:
                        IsActive_Disabled = true;
                        break;
                    case OBUServerStatus.StatusFileNotBackedUp:
                        IsActive_Alert = true;
                        break;
                    case OBUServerStatus.StatusBackupFailed:
                        IsActive_Error = true;
                        // Captured here so the error text below and OnTryAgainCommand pick the
                        // matching message and action.
                        ErrorCode = Convert.ToInt32(OBUStats.ErrorCode);
                        break;
                    // Disable the backup and restore menus
                    case OBUServerStatus.StatusBackupStarted:
                        IsActive_BackupInProgress = true;
                        // A positive RetryCount switches the progress text to the "Retrying"
                        // variants.
                        RetryCount = Convert.ToInt32(OBUStats.RetryCount);
                        IsBackupMenuEnabled = false;
                        IsRestoreMenuEnabled = false;
                        break;
                    case OBUServerStatus.StatusBackupCompleted:
                        IsActive_BackupCompleted = true;
                        break;
                    // Display expiry and show min view with dates
                    case OBUServerStatus.StatusSubscriptionGrace:
                        // Grace period disables only the backup menu; restore stays available.
                        IsInGracePeriod = true;
                        IsBackupMenuEnabled = false;
                        IsSubscriptionOver = true;
                        break;
                    // Display expiry and show min view with dates
                    case OBUServerStatus.StatusSubscriptionExpired:
                        // Same menu effect as grace, but also drives the one-time expiry message
                        // below.
                        IsExpired = true;
                        IsBackupMenuEnabled = false;
                        IsSubscriptionOver = true;
                        break;
                    // Unknown statuses leave every flag false, so the window shows none of the
                    // status views.
                    default:
                        break;
                }
            }
            else
            {
                // The other properties are raised at the end of this method; only HideIcon is
                // notified here.
                RaisePropertyChanged(() => this.HideIcon);
            }


            // Update text on window
            // Display last file backup 
            if (string.IsNullOrEmpty(OBUStats.LastBackupTime))
            {
                // Covers both a missing and an empty last backup time.
                LastBackupTime = "No online backup found";
            }
            else
            {
                LastBackupTime = "Last online backup: ";
                LastBackupTime += OBUStats.LastBackupTime;
            }
            
            // Show alert on whether or not error was due to connectivity or file ownership mismatch
            if(ErrorCode == 1)
            {
                // ErrorCode 1 is a general backup failure whose button retries; this chain always
                // runs, so an error text is ready even when the error view is not shown.
                IsActive_AllError = true;
                ErrorText = "There was an error creating the online backup.";
                ErrorBtnText = "Try Again";
            }
            else if(ErrorCode == 2)
            {
                IsActive_OwnerError = true;
                ErrorText = "This file is owned by a different Garmevo ID. To perform an Online Backup change the file owner.";
                ErrorBtnText = "Change Owner";
            }
            else
            {
                // Any other code, including 0 when no failure has been reported, falls here and
                // offers sign-in.
                IsActive_AllError = true;
                ErrorText = "We could not retrieve your Garmevo profile information";
                ErrorBtnText = "Sign In";
            }

            // Alert how many days the file has gone without an online backup
            AlertText = string.Format("This file has not been backed up online for {0} days.", OBUStats.LastBackupGap);

            // Show either backup percentage or text indicating backup in progress
            if(RetryCount > 0)
            {
                // Fallback texts used when ProgressPercent is absent, non-numeric or out of range.
                BackupProgress = string.Format("Retrying Backup...");
            }
            else
            {
                BackupProgress = string.Format("Backup in progress...");
            }

            // For example, ProgressPercent "45" with RetryCount 0 gives "Backup in progress
            // (45%)", with RetryCount 2 it gives "Retrying Backup... (45%)", while "150" or "abc"
            // keeps the fallback text.
            int numVal = -1;
            if(Int32.TryParse(OBUStats.ProgressPercent, out numVal))
            {
                // Only 0 to 100 inclusive counts as a percentage; the original payload text is
                // shown, not the parsed number.
                if(numVal >= 0 && numVal <= 100)
                {
                    if (RetryCount > 0)
                    {
                        BackupProgress = string.Format("Retrying Backup... ({0}%)", OBUStats.ProgressPercent);
                    }
                    else
                    {
                        BackupProgress = string.Format("Backup in progress ({0}%)", OBUStats.ProgressPercent);
                    }
                }
            }

            // Dates are formatted only for grace or expired states; FormattedDateString needs text
            // with at least three parts split by '-'.
            if(IsSubscriptionOver)
            {
                // Parse Date to display properly for Grace Period
                GracePeriodDate = FormattedDateString(OBUStats.GracePeriodExpiry);
                ExpiryDate = FormattedDateString(OBUStats.SubscriptionExpiry);
            }

            // Reset flag that keeps track of the one time message shown 
            if (IsInGracePeriod && Convert.ToInt32(new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + garmevoIniPath).Read("OneTimeOLBExpiryMessage", "Garmevo", "0")) != 0)
                new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + garmevoIniPath).Write("OneTimeOLBExpiryMessage", "0", "Garmevo");

            // Keep track of the one time message shown
            if(IsExpired)
            {
                // The INI flag OneTimeOLBExpiryMessage holds 0 (not yet shown), 1 (show it) or 2
                // (closed by the user); a grace period resets any non-zero value to 0 so a later
                // expiry shows the message again, and here an expiry turns 0 into 1.
                if (Convert.ToInt32(new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + garmevoIniPath).Read("OneTimeOLBExpiryMessage", "Garmevo", "0")) == 0)
                    new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + garmevoIniPath).Write("OneTimeOLBExpiryMessage", "1", "Garmevo");

                // Read again after the possible write, so a value of 1 shows the message and 2
                // keeps it hidden.
                if (Convert.ToInt32(new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + garmevoIniPath).Read("OneTimeOLBExpiryMessage", "Garmevo", "0")) == 1)
                    OneTimeMessage = true;
                else
                {
                    // After the message has been closed (flag 2) the last backup line is hidden as
                    // well, matching OnCloseOneTimeMessageCommand.
                    OneTimeMessage = false;
                    LastBackupTextVis = false;
                }
            }


            // Update the view
            RaisePropertyChanged(() => this.IsSubscribed);
            // The properties are plain auto-properties that raise nothing on their own, so
            // bindings refresh only through this batch.
            RaisePropertyChanged(() => this.IsActive);
            RaisePropertyChanged(() => this.IsActive_Disabled);
            RaisePropertyChanged(() => this.IsActive_Alert);
            RaisePropertyChanged(() => this.IsActive_Error);
            RaisePropertyChanged(() => this.IsActive_AllError);
            RaisePropertyChanged(() => this.IsActive_OwnerError);
            RaisePropertyChanged(() => this.IsActive_BackupInProgress);
            RaisePropertyChanged(() => this.IsActive_BackupCompleted);
            RaisePropertyChanged(() => this.LastBackupTime);
            RaisePropertyChanged(() => this.AlertText);
            RaisePropertyChanged(() => this.BackupProgress);
            RaisePropertyChanged(() => this.IsBackupMenuEnabled);
            RaisePropertyChanged(() => this.IsRestoreMenuEnabled);
            RaisePropertyChanged(() => this.ErrorText);
            RaisePropertyChanged(() => this.ErrorBtnText);
            RaisePropertyChanged(() => this.IsSubscriptionOver);
            RaisePropertyChanged(() => this.ExpiryDate);
            RaisePropertyChanged(() => this.GracePeriodDate);
            RaisePropertyChanged(() => this.OneTimeMessage);
            RaisePropertyChanged(() => this.LastBackupTextVis);
        }

        /// <summary>
        /// Expects year-month-day text joined by '-'; the month number becomes an English
        /// three-letter abbreviation and the other two parts are copied verbatim.
        /// </summary>
        private string FormattedDateString(string date)
        {
            // Parse Date to display properly
            string[] datePortions = date.Split('-');
            // The current year and day 1 only make a valid DateTime for the month name; a month of
            // "07" gives "Jul", a month outside 1 to 12 throws, and InvariantCulture keeps the
            // abbreviation in English on any system locale.
            string month = (new DateTime(DateTime.Now.Year, Convert.ToInt32(datePortions[1]), 1)).ToString("MMM", CultureInfo.InvariantCulture);

            // Day and year keep their original text, so a day of "05" prints as "05" and the
            // result ends with a period, e.g. "Jul 05, <year>.".
            return String.Format("{0} {1}, {2}.", month, datePortions[2], datePortions[0]);
        }

        /// <summary>
        /// Close existing window and open Learn more page
        /// </summary>
        private void OnLearnMoreCommand(Window parentWindow)
        {
            // Close the existing window
            if(_parentWindow != null)
            {
                // The same close-and-clear step starts most handlers, so the status window goes
                // away before the requested page or dialog opens.
                _parentWindow.Close();
                _parentWindow = null;
            }

            // Analytics events are tagged strings passed with an empty second argument throughout
            // this class.
            OnlineBackupStatusMenuHelper.SendMixPanelEvent("onlineBackup;linkClicked:LearnMore", string.Empty);
            // Launch the request to launch the url
            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // The app manager is resolved by its registered name on each call rather than held in
            // a field.
            manager.LearnMoreOnlineBackup();
        }

        /// <summary>
        /// Close existing window and open feedback form
        /// </summary>
        private void OnReportIssueCommand()
        {
            // Close the existing window
            if (_parentWindow != null)
            {
                _parentWindow.Close();
                _parentWindow = null;
            }

            // Event is sent after the window closes; the feedback dialog is then opened with this
            // feature's tag.
            OnlineBackupStatusMenuHelper.SendMixPanelEvent("onlinebackup:statusIcon:reportAnIssue", string.Empty);
            // Open the feedback dialog
            FeedbackHelper.ShowFeedbackDialog("online_backup", 13, false);
        }

        /// <summary>
        /// Launch the online backup enablement page
        /// </summary>
        private void OnEnableOnlineBackupCommand(Window parentWindow)
        {
            // Close the existing window
            if (_parentWindow != null)
            {
                _parentWindow.Close();
                _parentWindow = null;
            }

            // Launch the request to launch the page
            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // No analytics event is sent for this action.
            manager.EnableOnlineBackup();
        }

        /// <summary>
        /// Close and launch the backup settings page
        /// </summary>
        private void OnSettingsCommand(Window parentWindow)
        {
            // Close the existing window
            if (_parentWindow != null)
            {
                _parentWindow.Close();
                _parentWindow = null;
            }

            // Opens the same settings page as OnBackupSettingsCommand, but its event carries no
            // file id.
            OnlineBackupStatusMenuHelper.SendMixPanelEvent("onlinebackup:statusIcon:settings", string.Empty);
            // Launch the request to launch the backup page
            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            manager.BackupSettings();
        }

        /// <summary>
        /// Close and launch a backup request
        /// </summary>
        private void OnBackupNowCommand(Window parentWindow)
        {
            // Close the existing window
            if (_parentWindow != null)
            {
                _parentWindow.Close();
                _parentWindow = null;
            }

            OnlineBackupStatusMenuHelper.SendMixPanelEvent("onlinebackup:statusIcon:backupNow", string.Empty);
            // Send the request to start a backup
            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // The backup itself runs elsewhere; a later status payload reports its progress.
            manager.BackupNow();
        }

        /// <summary>
        /// Close and launch a backup retry request
        /// </summary>
        private void OnTryAgainCommand(Window parentWindow)
        {
            // Close the existing window
            if (_parentWindow != null)
            {
                _parentWindow.Close();
                _parentWindow = null;
            }

            // Chooses the action by the same ErrorCode that chose the button text, so "Try Again",
            // "Change Owner" and "Sign In" each do what they say.
            if(ErrorCode == 1)
            {
                OnlineBackupStatusMenuHelper.SendMixPanelEvent("onlinebackup:statusIcon:tryAgain", string.Empty);
                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").TryAgainOnlineBackup();
            }
            else if(ErrorCode == 2)
            {
                OnlineBackupStatusMenuHelper.SendMixPanelEvent("onlinebackup:statusIcon:changeOwner", string.Empty);
                // Shows the file-owner mismatch dialog for the ownership error.
                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").ShowMismatchDlg(false);
            }
            else
            {
                OnlineBackupStatusMenuHelper.SendMixPanelEvent("onlinebackup:statusIcon:signIn", string.Empty);
                // Any other code is treated as missing profile information and starts a sign-in.
                IAuthenticationServices authService = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
                // The OAuth version is set on the shared service before requesting headers.
                authService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.V1OAuth;

                RequestAuthHeadersEventArgs args = new RequestAuthHeadersEventArgs();
                // Asks for the sign-in UI to be shown even if headers could otherwise be supplied
                // without it.
                args.ShowUIAlways = true;

                authService.RequestAuthHeaders(args);
            }
        }

        ///<summary>
        ///Confirm the backup failure has been reported and close the window
        ///</summary>
        private void OnDismissCommand(Window parentWindow)
        {
            // Close the existing window
            if (_parentWindow != null)
            {
                _parentWindow.Close();
                _parentWindow = null;
            }

            OnlineBackupStatusMenuHelper.SendMixPanelEvent("onlinebackup:statusIcon:dismiss", string.Empty);
            // Send the dismiss request
            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // Tells the app manager the failure has been acknowledged.
            manager.DismissOnlineBackup();
        }

        ///<summary>
        ///Launch the backup creation request
        ///</summary>
        private void OnCreateAnOnlineBackupCommand(Window parentWindow)
        {
            // The file id is appended only when the analytics helper has one, e.g.
            // "...saveAnOnlineBackup;fileID:<guid>".
            string valueString = "onlinebackup:statusIcon:saveAnOnlineBackup";
            if (MixpanelHelper.Instance.FileGuid != string.Empty)
            {
                valueString += ";fileID:";
                valueString += MixpanelHelper.Instance.FileGuid;
            }

            // In this handler and the ones that add a file id, the event is sent before the window
            // closes.
            OnlineBackupStatusMenuHelper.SendMixPanelEvent(valueString, string.Empty);

            // Close the existing window
            if (_parentWindow != null)
            {
                _parentWindow.Close();
                _parentWindow = null;
            }

            // Send the request to create a backup
            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            manager.CreateAnOnlineBackup();
        }

        ///<summary>
        ///Launch the restore backup request
        ///</summary>
        private void OnViewRestoreBackupsCommand(Window parentWindow)
        {
            string valueString = "onlinebackup:statusIcon:viewRestoreBackups";
            if (MixpanelHelper.Instance.FileGuid != string.Empty)
            {
                valueString += ";fileID:";
                valueString += MixpanelHelper.Instance.FileGuid;       
            }
            OnlineBackupStatusMenuHelper.SendMixPanelEvent(valueString, string.Empty);

            // Close the existing window
            if (_parentWindow != null)
            {
                _parentWindow.Close();
                _parentWindow = null;
            }

            // Send the request to open the view restore backups dialog
            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // Opens the dialog listing restorable backups.
            manager.ViewRestoreBackups();
        }

        ///<summary>
        ///Launch the backup settings request
        ///</summary>
        private void OnBackupSettingsCommand(Window parentWindow)
        {
            string valueString = "onlinebackup:statusIcon:backupSettings";
            if (MixpanelHelper.Instance.FileGuid != string.Empty)
            {
                valueString += ";fileID:";
                valueString += MixpanelHelper.Instance.FileGuid;
            }

            OnlineBackupStatusMenuHelper.SendMixPanelEvent(valueString, string.Empty);

            // Close the existing window
            if (_parentWindow != null)
            {
                _parentWindow.Close();
                _parentWindow = null;
            }

            // Send the request to open the backup settings page
            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // Same app manager call as OnSettingsCommand, differing only in the analytics event.
            manager.BackupSettings();
        }

        /// <summary>
        /// Closes the window and opens the account page for renewal.
        /// </summary>
        private void OnRenewOLBCommand(Window parentWindow)
        {
            // Close the existing window
            if (_parentWindow != null)
            {
                _parentWindow.Close();
                _parentWindow = null;
            }

            OnlineBackupStatusMenuHelper.SendMixPanelEvent("onlinebackup:statusIcon:RenewOLB", string.Empty);
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").OpenMyAccountPage();
        }

        /// <summary>
        /// Closes the window and opens the help topic tied to this feature.
        /// </summary>
        private void OnHelpCommand(Window parentWindow)
        {
            // Close the existing window
            if (_parentWindow != null)
            {
                _parentWindow.Close();
                _parentWindow = null;
            }

            OnlineBackupStatusMenuHelper.SendMixPanelEvent("onlinebackup:statusIcon:help", string.Empty);

            // Send the request to open the help context
            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            manager.OpenHelp(Help.IDH_FILES_PRINTING_TASK_OnlineBackupRestoreFile);
        }

        /// <summary>
        /// Unlike the other handlers, this one leaves the window open and only updates the message
        /// state.
        /// </summary>
        private void OnCloseOneTimeMessageCommand(Window parentWindow)
        {
            // Write flag to indicate that the message has been previously shown
            new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + garmevoIniPath).Write("OneTimeOLBExpiryMessage", "2", "Garmevo");

            // Hides the message and the last backup line at once, matching what the next update
            // shows while the flag stays at 2.
            OneTimeMessage = false;
            LastBackupTextVis = false;
            RaisePropertyChanged(() => this.OneTimeMessage);
            RaisePropertyChanged(() => this.LastBackupTextVis);
        }

        ///<summary>
        ///Cancel the backup that is in progress right now
        ///</summary>
        private void OnCancelOLBCommand(Window parentWindow)
        {
            // The file id is appended the same way as in the other file-tagged events.
            string cancelOLBValue = "onlinebackup:statusIcon:CancelOnlineBackup";
            if (MixpanelHelper.Instance.FileGuid != string.Empty)
            {
                cancelOLBValue += ";fileID:";
                cancelOLBValue += MixpanelHelper.Instance.FileGuid;
            }
            OnlineBackupStatusMenuHelper.SendMixPanelEvent(cancelOLBValue, string.Empty);
            
            // Close the existing window
            if (_parentWindow != null)
            {
                _parentWindow.Close();
                _parentWindow = null;
            }

            // Send the request to cancel backup
            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // Asks the app manager to stop the backup in progress; the next status payload
            // reflects the result.
            manager.CancelOnlineBackup();
        }
    }
}
