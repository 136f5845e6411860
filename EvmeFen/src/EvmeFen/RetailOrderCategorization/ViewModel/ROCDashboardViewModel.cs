/*
 * Backs the retail order categorization dashboard. It reads merchant settings JSON from the app
 * manager to build one RetailerInfo row per merchant, shows the last download time and either a
 * 7-day or a 30-day stale banner, and routes commands to the app manager, the order helper or the
 * browser. The download command runs the order download on a background task while a modal
 * ActivateCategoriesDialog is shown. When the task ends, the dialog switches to a success,
 * no-match or error state on the UI thread. Most handlers log exceptions through the error report
 * service instead of letting them reach the UI.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json.Linq;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.RetailOrderCategorization.Views;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace EvmeFen.RetailOrderCategorization.ViewModel
{
    public class ROCDashboardViewModel : ViewModelBase
    {
        #region Private Members

        /// <summary>
        /// Merchant id that GetMerchantDisplayName maps to the name "Amazon". Any other id is shown
        /// as "Retailer " followed by the id.
        /// </summary>
        private const string AmazonMerchantId = "740052858212192256";

        private string lastDownloadText;
        private bool isDownloading;
        /// <summary>
        /// Window hosting the dashboard. It may be null; each use checks for that, and a null value
        /// changes how the download dialog is parented.
        /// </summary>
        private readonly Window parentWindow;

        #endregion Private Members

        #region Constructor

        public ROCDashboardViewModel(Window window, string windowTitle)
        {
            parentWindow = window;
            // A null, empty or whitespace title falls back to the fixed default title.
            Title = string.IsNullOrWhiteSpace(windowTitle) ? "Retail Purchase Categorization" : windowTitle;
            lastDownloadText = string.Empty;
            CancelCommand = new DelegateCommand(OnCancelCommand);
            ViewOrdersCommand = new DelegateCommand(ExecuteViewOrders);
            DownloadAndMatchOrdersCommand = new DelegateCommand(ExecuteDownloadAndMatchOrders);
            RetrieveOrdersCommand = new DelegateCommand(ExecuteRetrieveOrders);
            ToggleExpandCommand = new DelegateCommand<RetailerInfo>(ExecuteToggleExpand);
            ConnectRetailerCommand = new DelegateCommand<RetailerInfo>(ExecuteConnectRetailer);
            SaveRetailerSettingsCommand = new DelegateCommand<RetailerInfo>(ExecuteSaveRetailerSettings);
            OpenPreferencesCommand = new DelegateCommand(ExecuteOpenPreferences);

            try
            {
                var appMgr = IoC.Resolve<IQWAppManager>(ServiceNames.CQWAppManager);
                // A missing app manager gives false here, and so does any exception in this block.
                // A disabled feature keeps both stale banners off.
                IsRocEnabled = appMgr?.IsROCEnabled() ?? false;

                // Check staleness — more urgent banner wins
                bool show30 = IsRocEnabled && (appMgr?.IsROCScrapeStale(30) ?? false);
                bool show7 = IsRocEnabled && (appMgr?.IsROCScrapeStale(7) ?? false);
                IsROC30DayStaleBanner = show30;
                // This banner logic is repeated in RefreshStaleBanners, so the two must stay in
                // step. If both checks return true, only the 30-day banner shows; if only the
                // 7-day check is true, only the 7-day banner shows.
                IsROC7DayStaleBanner = show7 && !show30;
            }
            catch
            {
                // The banners are not reset here, so a value assigned before the exception stays
                // in place.
                IsRocEnabled = false;
            }
            // The collection is created after the ROC checks, so even when they fail
            // PopulateRetailers has a collection to add to.
            Retailers = new ObservableCollection<RetailerInfo>();
            PopulateRetailers();
        }

        #endregion Constructor

        #region Public Properties

        public bool IsRocEnabled { get; private set; }

        private bool isROC7DayStaleBanner;
        public bool IsROC7DayStaleBanner
        {
            get { return isROC7DayStaleBanner; }
            private set
            {
                if (isROC7DayStaleBanner != value)
                {
                    isROC7DayStaleBanner = value;
                    // The change is raised only when the value actually differs, so repeated
                    // refreshes with the same result cause no UI updates.
                    RaisePropertyChanged(() => IsROC7DayStaleBanner);
                }
            }
        }

        private bool isROC30DayStaleBanner;
        public bool IsROC30DayStaleBanner
        {
            get { return isROC30DayStaleBanner; }
            private set
            {
                if (isROC30DayStaleBanner != value)
                {
                    isROC30DayStaleBanner = value;
                    RaisePropertyChanged(() => IsROC30DayStaleBanner);
                }
            }
        }

        public string Title { get; private set; }

        public ObservableCollection<RetailerInfo> Retailers { get; private set; }

        public string LastDownloadText
        {
            get { return lastDownloadText; }
            set
            {
                if (lastDownloadText != value)
                {
                    lastDownloadText = value;
                    RaisePropertyChanged(() => LastDownloadText);
                    // HasLastDownloadText is computed from the same field and has no setter of its
                    // own, so its change is raised here.
                    RaisePropertyChanged(() => HasLastDownloadText);
                }
            }
        }

        public bool HasLastDownloadText
        {
            get { return !string.IsNullOrEmpty(lastDownloadText); }
        }

        public bool IsDownloading
        {
            get { return isDownloading; }
            set
            {
                if (isDownloading != value)
                {
                    isDownloading = value;
                    RaisePropertyChanged(() => IsDownloading);
                    // IsNotDownloading mirrors the same field, so the setter notifies both
                    // properties together.
                    RaisePropertyChanged(() => IsNotDownloading);
                }
            }
        }

        public bool IsNotDownloading
        {
            get { return !isDownloading; }
        }

        #endregion Public Properties

        #region Commands

        public DelegateCommand CancelCommand { get; }

        public DelegateCommand ViewOrdersCommand { get; }

        public DelegateCommand DownloadAndMatchOrdersCommand { get; }

        public DelegateCommand RetrieveOrdersCommand { get; }

        public DelegateCommand<RetailerInfo> ToggleExpandCommand { get; }

        public DelegateCommand<RetailerInfo> ConnectRetailerCommand { get; }

        public DelegateCommand<RetailerInfo> SaveRetailerSettingsCommand { get; }

        public DelegateCommand OpenPreferencesCommand { get; }

        #endregion Commands

        #region Command Handlers

        private void OnCancelCommand()
        {
            // Does nothing when the dashboard has no parent window.
            parentWindow?.Close();
        }

        private void ExecuteOpenPreferences()
        {
            try
            {
                ROCMixpanelTracker.SendDialogActionEvent("Open Preferences");
                var appMgr = IoC.Resolve<IQWAppManager>(ServiceNames.CQWAppManager);
                // The dashboard closes only if invoking the preferences feature did not throw.
                // Otherwise it stays open and the error is logged.
                appMgr?.InvokeFeature(Garmevo.Capabilities.App.Features.GarmevoPreferences);
                parentWindow?.Close();
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(ServiceNames.IErrorReport)
                    .LogData("ROCDashboardViewModel::ExecuteOpenPreferences - Exception: " + ex.Message);
            }
        }

        private void ExecuteViewOrders()
        {
            try
            {
                ROCMixpanelTracker.SendDialogActionEvent("View Orders");
                // View Orders and Retrieve Orders differ only in the flag passed to
                // OpenViewOrdersInChrome: false here, true in ExecuteRetrieveOrders.
                RetailOrderCategorizationHelper.Instance.OpenViewOrdersInChrome(false);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(ServiceNames.IErrorReport)
                    .LogData("ROCDashboardViewModel::ExecuteViewOrders - Exception: " + ex.Message);
            }
        }

        private void ExecuteRetrieveOrders()
        {
            try
            {
                ROCMixpanelTracker.SendDialogActionEvent("Retrieve Orders");
                RetailOrderCategorizationHelper.Instance.OpenViewOrdersInChrome(true);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(ServiceNames.IErrorReport)
                    .LogData("ROCDashboardViewModel::ExecuteRetrieveOrders - Exception: " + ex.Message);
            }
        }

        private void ExecuteDownloadAndMatchOrders()
        {
            // Re-entry guard: further invocations return immediately while a download runs.
            // IsDownloading is cleared only in the continuation or in the outer catch.
            if (IsDownloading)
            {
                return;
            }

            try
            {
                IsDownloading = true;
                ROCMixpanelTracker.SendDialogActionEvent("Download and Match Orders");

                // Open ActivateCategoriesDialog immediately in download mode
                // so the user can see progress, then show the result when done.
                var dialog = new ActivateCategoriesDialog(true, 0, false);
                // When a real window is available, parent the dialog properly so
                // ShowDialog() blocks until we explicitly Close() it. If we fall back
                // to ModalDialogHelper (which creates a hidden helper Window), parenting
                // would close the dialog as soon as the helper window resigns focus.
                if (parentWindow != null)
                {
                    dialog.Owner = parentWindow;
                }
                else
                {
                    ModalDialogHelper.SetParent(dialog, true);
                }

                // Start the download on a background thread
                Task.Run(() =>
                {
                    try
                    {
                        // Runs on a thread-pool thread. The action request goes to the app manager
                        // first, and the value returned by DownloadOrders becomes the task result.
                        var appMgr = IoC.Resolve<IQWAppManager>(ServiceNames.CQWAppManager);
                        appMgr?.PerformMerchantOrderAction(MerchantOrderAction.DownloadAndMatch, "");
                        return RetailOrderCategorizationHelper.Instance.DownloadOrders();
                    }
                    catch (Exception ex)
                    {
                        IoC.Resolve<IErrorReport>(ServiceNames.IErrorReport)
                            .LogData("ROCDashboardViewModel::ExecuteDownloadAndMatchOrders - Exception: " + ex.Message);
                        // -1 marks failure. The continuation treats any negative result as an
                        // error and any value from 0 up as a finished download.
                        return -1;
                    }
                }).ContinueWith(t =>
                {
                    // The continuation is scheduled on the captured synchronization context and
                    // also goes through the dialog's dispatcher, so all property and dialog
                    // updates happen on the UI thread. It can run while ShowDialog below is still
                    // blocking, because the modal dialog keeps processing messages.
                    dialog.Dispatcher.Invoke(() =>
                    {
                        IsDownloading = false;
                        // The banners are rechecked even when the download failed.
                        RefreshStaleBanners();

                        // Worked cases: a result of 3 sets MatchedCount to 3 and turns on success
                        // mode; 0 turns on no-matches mode; -1 goes to the else branch and turns
                        // on error mode.
                        if (t.Result >= 0)
                        {
                            // Update the last-download text
                            long lastSync = 0;
                            try
                            {
                                var appMgr = IoC.Resolve<IQWAppManager>(ServiceNames.CQWAppManager);
                                String merchantSettings = appMgr?.GetMerchantSettings();
                                if (!string.IsNullOrEmpty(merchantSettings))
                                {
                                    var root = JObject.Parse(merchantSettings);
                                    // A missing rocLastSyncTime yields 0, which skips the text
                                    // updates below. A parse failure is swallowed and also leaves
                                    // 0.
                                    lastSync = (long)(root["rocLastSyncTime"]?.Value<long>() ?? 0);
                                }
                            }
                            catch { }

                            if (lastSync > 0)
                            {
                                LastDownloadText = "Last Download: " + FormatRelativeTime(lastSync);
                                // Only connected retailers receive the new time, and they all
                                // share the single sync time from settings.
                                foreach (var r in Retailers)
                                {
                                    if (r.IsConnected)
                                    {
                                        r.LastDownloadInfo = FormatLastSyncTime(lastSync);
                                    }
                                }
                            }

                            // In every result mode the dialog stays open for the user to read.
                            // Only the error path without a view model closes it here.
                            var vm = dialog.DataContext as ActivateCategoriesDialogViewModel;
                            if (vm != null)
                            {
                                if (t.Result > 0)
                                {
                                    vm.MatchedCount = t.Result;
                                    vm.IsMatchSuccessMode = true;
                                }
                                else
                                {
                                    vm.IsNoMatchesMode = true;
                                }
                            }
                        }
                        else
                        {
                            var vm = dialog.DataContext as ActivateCategoriesDialogViewModel;
                            if (vm != null)
                            {
                                vm.IsRetrievalErrorMode = true;
                            }
                            else
                            {
                                // Fallback if no VM (e.g. ModalDialogHelper used): just close.
                                dialog.Close();
                            }
                        }
                    });
                }, TaskScheduler.FromCurrentSynchronizationContext());

                // Blocks until the dialog closes, while the continuation above updates it in
                // place. If this call throws, the outer catch clears IsDownloading, but the
                // background task is not cancelled.
                dialog.ShowDialog();
            }
            catch (Exception ex)
            {
                // Clearing the flag lets the command run again after the dialog failed to open.
                IsDownloading = false;
                IoC.Resolve<IErrorReport>(ServiceNames.IErrorReport)
                    .LogData("ROCDashboardViewModel::ExecuteDownloadAndMatchOrders - Exception: " + ex.Message);
            }
        }

        private void ExecuteToggleExpand(RetailerInfo retailer)
        {
            if (retailer != null)
            {
                retailer.IsExpanded = !retailer.IsExpanded;
            }
        }

        private void ExecuteConnectRetailer(RetailerInfo retailer)
        {
            // Nothing happens without a retailer or a connect URL.
            if (retailer == null || string.IsNullOrEmpty(retailer.ConnectUrl))
            {
                return;
            }

            try
            {
                // Opens the retailer's connect URL in a new process. A failure is logged rather
                // than shown to the user.
                System.Diagnostics.Process.Start(new ProcessStartInfo(retailer.ConnectUrl));
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(ServiceNames.IErrorReport)
                    .LogData("ROCDashboardViewModel::ExecuteConnectRetailer - Exception: " + ex.Message);
            }
        }

        private void ExecuteSaveRetailerSettings(RetailerInfo retailer)
        {
            if (retailer == null)
            {
                return;
            }

            try
            {
                // Trim whitespace from payee names
                retailer.PayeeNames = retailer.PayeeNames?.Trim();

                // Example: merchant id 123 with the memo option on produces
                // {"merchantId":"123","updateMemo":true}.
                string jsonInput = $"{{\"merchantId\":\"{retailer.MerchantId}\"," +
                                   $"\"updateMemo\":{(retailer.IncludeOrderItemDetailsInMemo ? "true" : "false")}}}";

                var appMgr = IoC.Resolve<IQWAppManager>(ServiceNames.CQWAppManager);
                appMgr?.SaveMerchantSettings(jsonInput);

                // Record the new settings as the baseline so the Save button hides.
                ROCMixpanelTracker.SendDialogActionEvent(retailer.IncludeOrderItemDetailsInMemo ? "Transaction Memo ON" : "Transaction Memo OFF");
                // MarkAsSaved runs only when nothing above threw, so a failed save leaves the
                // retailer in its changed state.
                retailer.MarkAsSaved();
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(ServiceNames.IErrorReport)
                    .LogData("ROCDashboardViewModel::ExecuteSaveRetailerSettings - Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Refreshes both stale banners: show 30-day banner if more than 30 days,
        /// show 7-day banner only if more than 7 but not yet 30.
        /// Called after a download from within the Management window.
        /// </summary>
        private void RefreshStaleBanners()
        {
            // Exceptions are swallowed, and the banners then keep their previous values.
            try
            {
                var appMgr = IoC.Resolve<IQWAppManager>(ServiceNames.CQWAppManager);
                bool show30 = IsRocEnabled && (appMgr?.IsROCScrapeStale(30) ?? false);
                bool show7  = IsRocEnabled && (appMgr?.IsROCScrapeStale(7)  ?? false);
                IsROC30DayStaleBanner = show30;
                IsROC7DayStaleBanner  = show7 && !show30;
            }
            catch { }
        }

        #endregion Command Handlers

        #region Private Methods

        private void PopulateRetailers()
        {
            try
            {
                // Builds the rows from the same merchant settings JSON that the download
                // continuation reads. An empty or missing string leaves the list empty and the
                // header text unset.
                var appMgr = IoC.Resolve<IQWAppManager>(ServiceNames.CQWAppManager);
                String merchantSettings = appMgr?.GetMerchantSettings();
                if (string.IsNullOrEmpty(merchantSettings))
                {
                    return;
                }

                var root = JObject.Parse(merchantSettings);
                var merchantsArray = root["merchants"] as JArray;
                // rocLastSyncTime is read as Unix seconds, which is how FormatRelativeTime
                // interprets it. A missing value becomes 0, so every row and the header show no
                // download text.
                long lastSyncUnix = (long)(root["rocLastSyncTime"]?.Value<long>() ?? 0);
                // Every row gets this same connect URL.
                string connectUrl = RetailOrderCategorizationHelper.Instance.GetChromeURLString("ROC", "ExtentionUrl");

                if (merchantsArray != null)
                {
                    foreach (var merchant in merchantsArray)
                    {
                        // Missing fields default to an empty string or false, so one incomplete
                        // merchant entry does not stop the loop.
                        string merchantId = merchant["merchantId"]?.ToString() ?? "";
                        string merchantIdentifier = merchant["merchantIdentifier"]?.ToString() ?? "";
                        bool updateMemo = merchant["updateMemo"]?.Value<bool>() ?? false;

                        string name = GetMerchantDisplayName(merchantId);
                        string logoPath = GetMerchantLogoPath(merchantId);
                        var info = new RetailerInfo
                        {
                            MerchantId = merchantId,
                            Name = name,
                            LogoPath = logoPath,
                            IsConnected = true,
                            LastDownloadInfo = FormatLastSyncTime(lastSyncUnix),
                            ConnectUrl = connectUrl,
                            PayeeNames = merchantIdentifier,
                            IncludeOrderItemDetailsInMemo = updateMemo
                        };
                        // Initialize snapshot so this prepopulated state isn’t detected as a change
                        info.MarkAsSaved();
                        // If a later entry throws, the rows already added stay in the list, and
                        // the exception is logged by the catch below.
                        Retailers.Add(info);
                    }
                }

                // Update the header text
                if (lastSyncUnix > 0)
                {
                    // The header uses "Last Download:" while rows use "Last Downloaded:" from
                    // FormatLastSyncTime.
                    LastDownloadText = "Last Download: " + FormatRelativeTime(lastSyncUnix);
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(ServiceNames.IErrorReport)
                    .LogData("ROCDashboardViewModel::PopulateRetailers - Exception: " + ex.Message);
            }
        }

        private static string GetMerchantDisplayName(string merchantId)
        {
            // Ids other than AmazonMerchantId never throw here; they fall through to the generic
            // label.
            if (merchantId == AmazonMerchantId)
            {
                return "Amazon";
            }
            return $"Retailer {merchantId}";
        }

        private static string GetMerchantLogoPath(string merchantId)
        {
            if (merchantId == AmazonMerchantId)
            {
                return "pack://application:,,,/EvmeFen;component/Common/Resources/Images/roc_amazon_icon.png";
            }
            return "pack://application:,,,/EvmeFen;component/Common/Resources/Images/roc_amazon_icon.png";
        }

        private static string FormatLastSyncTime(long unixTime)
        {
            // A zero or negative time gives an empty string, so a row with no sync shows no
            // download text.
            if (unixTime <= 0)
            {
                return string.Empty;
            }
            return "Last Downloaded: " + FormatRelativeTime(unixTime);
        }

        private static string FormatRelativeTime(long unixTime)
        {
            // Converts Unix seconds to local time and formats it with the "g" pattern (short date
            // plus short time). The culture comes from a newly constructed thread that is never
            // started.
            DateTime dateTime = DateTimeOffset.FromUnixTimeSeconds(unixTime).LocalDateTime;
            return dateTime.ToString("g", new System.Threading.Thread(() => { }).CurrentCulture);
        }

        #endregion Private Methods
    }
}
