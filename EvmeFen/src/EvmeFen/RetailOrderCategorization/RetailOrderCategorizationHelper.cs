/*
 * Backs the retail order categorization feature. It opens the feature's WPF windows and keeps a
 * lock-guarded static list of them so CloseOpenWindows can close them later. It pages order data
 * from the cloud service and hands the merged result to the app manager, asks the service to reset
 * an old dataset, and launches Chrome, Edge or the shell's default handler for extension pages and
 * links. DownloadOrders drives the private helpers in order: base endpoint and incremental filter
 * first, then one BuildPagedEndPoint and FetchOrdersPage pair per page, with a single 401-retry
 * flag shared by all pages. The static ROCMixpanelTracker holds setup-dialog choices in static
 * fields between Reset and SendSetupEvent, and also sends one-shot events, including the
 * orders-retrieved event that DownloadOrders fires with counts from ParseProductStats.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.Common.RestClient;
using EvmeFen.Common.Utility;
using EvmeFen.RetailOrderCategorization.Views;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using EvmeFen.ClientConfig;
using Intuit.Dalvevik.Services.Mixpanel;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System.Linq;


namespace EvmeFen.RetailOrderCategorization
{
    /// <summary>
    /// Retail Order Categorization service helper class to handle Retail Order Categorization service
    /// </summary>
    public class RetailOrderCategorizationHelper
    {
        /// <summary>
        /// Stays at -1 until a DownloadOrders call gets at least one page. After that it holds the
        /// number of orders that call gathered, including a partial set when a later page failed.
        /// Calls that get no page at all leave the previous value in place.
        /// </summary>
        public int LastFetchedOrderCount { get; private set; } = -1;

        // Track open windows to programmatically close them
        private static readonly object openWindowsLock = new object();
        /// <summary>
        /// Shared by every instance, including Instance. ShowAsDialog adds each window before
        /// showing it and removes it afterwards, and CloseOpenWindows closes whatever is listed.
        /// All access goes through openWindowsLock because closing can be requested from a
        /// different thread than the one showing the window.
        /// </summary>
        private static readonly List<Window> openWindows = new List<Window>();

        public const string LearnMoreUrl = "https://info.vendor.example/win/using-retail-purchase-categorization";
        public const int LearnMoreHelpId = 60436;

        #region --Constructors--
        /// <summary>
        /// Default public constructor for the Retail Order Categorization helper class
        /// </summary>
        public RetailOrderCategorizationHelper()
        {
        }

        /// <summary>
        /// Return a singleton of the Retail Order Categorization helper class
        /// </summary>
        public static RetailOrderCategorizationHelper Instance { get; } = new RetailOrderCategorizationHelper();
        #endregion
        #region Operations

        /// <summary>
        /// Track a window opened via ShowAsDialog
        /// </summary>
        private static void TrackOpenWindow(Window window)
        {
            lock (openWindowsLock)
            {
                openWindows.Add(window);
            }
        }

        /// <summary>
        /// Remove a window from tracking when it closes
        /// </summary>
        private static void UntrackOpenWindow(Window window)
        {
            lock (openWindowsLock)
            {
                openWindows.Remove(window);
            }
        }

        /// <summary>
        /// Close all open Retail Order Categorization windows programmatically
        /// </summary>
        public void CloseOpenWindows()
        {
            Window[] windowsToClose;
            lock (openWindowsLock)
            {
                // Copies the list under the lock and iterates the copy outside it. This way
                // ShowAsDialog's finally block can untrack a window while closes are still being
                // queued, without changing the collection being enumerated.
                windowsToClose = openWindows.ToArray();
            }

            foreach (Window window in windowsToClose)
            {
                try
                {
                    Window windowToClose = window;
                    // BeginInvoke queues the close on the dispatcher that owns the window and
                    // returns at once. So this method can be called from any thread and does not
                    // wait for the window to close. Background priority lets pending input and
                    // rendering run first.
                    windowToClose.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        TryCloseWindow(windowToClose);
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
                catch (Exception ex)
                {
                    // A failure to queue one window is logged and the loop goes on with the rest.
                    IErrorReport logService = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                    logService.LogData("RetailOrderCategorizationHelper::CloseOpenWindows - Exception: " + ex.Message, logType.Follow);
                }
            }
        }

        /// <summary>
        /// Closes the window on its own dispatcher.
        /// If the window is disabled for modal interaction, the close is retried
        /// on subsequent timer ticks (up to 40 times) until it can happen.
        ///
        /// Do NOT call Hide() first, because hide on a modal window with a pending modal skips 
        /// Window.Closed and can deadlock main dispatcher
        /// </summary>
        private static void TryCloseWindow(Window window)
        {
            try
            {
                // A window that is not loaded, for example one already closed, needs no close.
                if (!window.IsLoaded)
                {
                    return;
                }

                IntPtr windowHandle = new WindowInteropHelper(window).Handle;
                // A zero handle means no Win32 window exists, so the window is closed directly. A
                // disabled handle is what Windows reports while a modal dialog owned by this
                // window is open, so the close is put off and polled instead.
                if (windowHandle != IntPtr.Zero && !IsWindowEnabled(windowHandle))
                {
                    int tickCount = 0;
                    // The timer is bound to the window's own dispatcher, so each Tick runs on the
                    // thread that owns the window and may touch it directly. It fires every 250
                    // ms.
                    var retryTimer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Background, window.Dispatcher)
                    {
                        Interval = TimeSpan.FromMilliseconds(250)
                    };
                    retryTimer.Tick += (s, e) =>
                    {
                        // If the window went away while waiting, polling stops without a close.
                        if (!window.IsLoaded)
                        {
                            retryTimer.Stop();
                            return;
                        }

                        IntPtr hwnd = new WindowInteropHelper(window).Handle;
                        // Keeps waiting while the window is still disabled and fewer than 40
                        // disabled ticks have passed. tickCount only rises on disabled ticks, and
                        // the 40th one makes 40 < 40 false. So after about 40 × 250 ms = 10
                        // seconds the window is closed even if still disabled. An enabled window
                        // or a lost handle ends the wait at once.
                        if (hwnd != IntPtr.Zero && !IsWindowEnabled(hwnd) && ++tickCount < 40)
                        {
                            return;
                        }
                        // The timer is stopped before closing so no further Tick can try to close
                        // the same window again.
                        retryTimer.Stop();
                        if (window.IsLoaded)
                        {
                            window.Close();
                        }
                    };
                    retryTimer.Start();
                }
                else
                {
                    // An enabled window, or one with no handle, is closed during this call.
                    window.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors from the close are logged here, so they do not propagate out of the
                // dispatcher callback.
                IErrorReport logService = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                logService.LogData("RetailOrderCategorizationHelper::TryCloseWindow - Exception: " + ex.Message, logType.Follow);
            }
        }

        /// <summary>
        /// Win32 call that reports whether a window accepts mouse and keyboard input.
        /// TryCloseWindow uses it to detect a window blocked by its own modal child.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "IsWindowEnabled")]
        private static extern bool IsWindowEnabled(IntPtr hWnd);

        /// <summary>
        /// Invoke the window as an app dialog.
        /// </summary>
        public void ShowAsDialog(string windowTitle, int screenMode = 0, IntPtr ownerHwnd = default(IntPtr))
        {
            try
            {
                // The app manager decides whether the feature may open. When InvokeFeature returns
                // false, no window is created or tracked.
                IQWAppManager garmevoAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                if (!garmevoAppManager.InvokeFeature(Garmevo.Capabilities.App.Features.RetailCategorization))
                {
                    return;
                }

                Window viewObj;
                // Modes 0 and 2 open the categorization view, which also receives the mode. Any
                // other value, such as 1, opens the dashboard view with only the title.
                if (screenMode == 0 ||
                    screenMode == 2)
                {
                    viewObj = new Views.RetailOrderCategorization(windowTitle, screenMode);
                }
                else
                {
                    viewObj = new ROCDashboardView(windowTitle);
                }

                // Tracked before it is shown so CloseOpenWindows can reach it while it is on
                // screen.
                TrackOpenWindow(viewObj);

                try
                {
                    // With a native owner handle the dialog is parented to that window; the zero
                    // default uses the helper that takes no explicit owner.
                    if (ownerHwnd != IntPtr.Zero)
                    {
                        UtilityClass.ShowDialogWithOwnerWnd(viewObj, ownerHwnd, true);
                    }
                    else
                    {
                        UtilityClass.ShowDialog(viewObj, true);
                    }
                }
                finally
                {
                    // Runs whether the show call returns or throws, so the window always leaves
                    // the list; a thrown error is then logged by the outer catch.
                    UntrackOpenWindow(viewObj);
                }
            }
            catch (Exception ex)
            {
                IErrorReport logService = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                logService.LogData("RetailOrderCategorizationHelper::ShowAsDialog - Exception: " + ex.Message, logType.Follow);
            }
        }

        /// <summary>
        /// Shows the scrape warning dialog, parented to ownerHwnd when it is non-zero, and returns
        /// true only when the dialog result is true. A null result and any exception, which is
        /// logged, both give false.
        /// </summary>
        public bool ShowROCScrapeWarningDialog(IntPtr ownerHwnd)
        {
            try
            {
                var warningDialog = new ROCScrapeWarningDialog();
                bool? result = ownerHwnd != IntPtr.Zero
                    ? UtilityClass.ShowDialogWithOwnerWnd(warningDialog, ownerHwnd, true)
                    : UtilityClass.ShowDialog(warningDialog, true);
                return result.GetValueOrDefault();
            }
            catch (Exception ex)
            {
                IErrorReport logService = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                logService.LogData("RetailOrderCategorizationHelper::ShowROCScrapeWarningDialog - Exception: " + ex.Message, logType.Follow);
                return false;
            }
        }

        /// <summary>
        /// Fetches all orders page by page, merges them into one "resources" array, passes it to
        /// the app manager's Retrieve action and returns that action's result. Returns -1 when the
        /// first page fails or anything throws. A page failing after earlier successes stops the
        /// loop, but the orders gathered so far are still passed on and the stored sync time is
        /// left unchanged. Also sets LastFetchedOrderCount, exports the last download date and
        /// sends the orders-retrieved analytics event.
        /// </summary>
        public int DownloadOrders()
        {
            try
            {
                RestClientServiceHandler restClient = new RestClientServiceHandler(false);
                string baseEndPoint = GetOrdersBaseEndPoint();
                string modifiedAfterParam = GetModifiedAfterParam();

                JArray allOrders = new JArray();
                // Orders from every page are collected here before any of them is handed on.
                int currentPage = 0;
                // Starts at 0 so the loop stops after the first page unless the response carries
                // metaData.
                int totalPages = 0;
                // Running offset for the next request. It grows by the server's reported pageSize,
                // not by pageLimit.
                int offset = 0;
                // Requested page size, sent as limit on every request.
                const int pageLimit = 200;
                // anySuccess separates a total failure, which returns -1, from a partial one;
                // pageFailed keeps a partial fetch from advancing the sync time.
                bool anySuccess = false;
                bool pageFailed = false;
                bool datasetRefreshed = false;  // retry flag — refresh the dataset id once on 401

                do
                {
                    // The offset is sent from the second page on
                    string endPoint = BuildPagedEndPoint(baseEndPoint, currentPage, offset, pageLimit, modifiedAfterParam);
                    // datasetRefreshed is passed by reference so the dataset is re-checked at most
                    // once for the whole download, not once per page.
                    JObject responseObj = FetchOrdersPage(restClient, endPoint, ref datasetRefreshed);
                    // A null page ends the loop at once; orders from earlier pages stay in
                    // allOrders.
                    if (responseObj == null)
                    {
                        pageFailed = true;
                        break;
                    }

                    anySuccess = true;

                    // Read pagination metadata from the response
                    JToken metaData = responseObj["metaData"];
                    if (metaData != null)
                    {
                        // A missing totalPages means a single page. Example: totalPages 3 and
                        // pageSize 200 give page 0 with no offset, page 1 with offset 200 and page
                        // 2 with offset 400; then currentPage 3 ends the loop.
                        totalPages = metaData["totalPages"]?.Value<int>() ?? 1;
                        offset += metaData["pageSize"]?.Value<int>() ?? 0;
                    }

                    // Accumulate the orders from this page
                    JArray pageOrders = responseObj["resources"] as JArray;
                    // A page without a "resources" array adds no orders but still counts as a
                    // fetched page.
                    if (pageOrders != null)
                    {
                        foreach (JToken order in pageOrders)
                        {
                            allOrders.Add(order);
                        }
                    }

                    currentPage++;
                }
                while (currentPage < totalPages);

                // anySuccess is false only when the first page failed. Nothing is stored and
                // LastFetchedOrderCount keeps its old value.
                if (!anySuccess)
                {
                    return -1;
                }

                // Record the sync time locally
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                // The sync time is updated only when every page arrived, so a partial download
                // does not move it forward.
                if (!pageFailed)
                {
                    appManager.UpdateROCLastSyncTime();
                }

                // Read back the updated settings and export the last download date
                string settingsJson = appManager.GetMerchantSettings();
                // An empty settings string skips the date export but not the rest of the method.
                if (!string.IsNullOrEmpty(settingsJson))
                {
                    JObject settings = JObject.Parse(settingsJson);
                    // rocLastSyncTime holds Unix seconds, read the same way as in
                    // GetModifiedAfterParam. A missing value becomes 0 and nothing is exported.
                    long lastSyncTimestamp = (long)(settings["rocLastSyncTime"] ?? 0);
                    if (lastSyncTimestamp > 0)
                    {
                        RestClientServiceHelper.ExportROCLastDownloadDate(lastSyncTimestamp);
                    }
                }

                // Remember the number of orders fetched
                int totalCount = allOrders.Count;
                // Set before the Retrieve action runs, so it reflects what was fetched even if a
                // later step throws.
                LastFetchedOrderCount = totalCount;

                // Pass the aggregated orders to the app manager
                JObject aggregatedResponse = new JObject { ["resources"] = allOrders };
                // The merged orders are serialized without indentation as {"resources": [...]},
                // the same shape ParseProductStats reads.
                int result = appManager.PerformMerchantOrderAction(MerchantOrderAction.Retrieve, aggregatedResponse.ToString(Newtonsoft.Json.Formatting.None));

                // Product counts come from the same merged object, and the event is tagged
                // "Manual" as its download type.
                ROCMixpanelTracker.ParseProductStats(aggregatedResponse, out int productsCount, out int[] productsPerOrder);
                ROCMixpanelTracker.SendOrdersRetrievedEvent("Manual", totalCount, productsCount, productsPerOrder);

                return result;
            }
            catch (Exception ex)
            {
                IErrorReport logService = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                logService.LogData("DownloadOrders - Exception: " + ex.Message, logType.Follow);
            }

            // Reached only through the catch. Any exception, including invalid JSON in a page or
            // in the settings, gives -1 even if orders had been fetched.
            return -1;
        }

        /// <summary>
        /// Asks the cloud service to reset the orders of the old dataset
        /// via the bulk "reset-dataset" endpoint, keyed by the OLD dataset id.
        /// Best-effort: failure is logged and false is returned.
        /// </summary>
        public static bool ResetDatasetInCloud(string oldDatasetId)
        {
            try
            {
                // The request is only sent for a real id that ROCPreferenceService reports as
                // enabled. Every early exit returns false without any network call.
                if (string.IsNullOrWhiteSpace(oldDatasetId) || oldDatasetId == "0")
                {
                    return false; // no prior context to reset
                }

                // Only reset a dataset the user had ROC enabled for.
                if (!ROCPreferenceService.IsROCEnabledForDataset(oldDatasetId))
                {
                    return false; // not enabled: do not reset
                }

                RestClientServiceHandler restClient = new RestClientServiceHandler(false);
                // The base URL loses a trailing slash so the path joins with exactly one. The POST
                // body is a compact JSON object holding the old id.
                string endPoint = ServiceEndpoints.Instance.ServiceBaseUrl?.TrimEnd('/') + "/merchant-orders/reset-dataset";
                JObject body = new JObject { ["oldDatasetId"] = oldDatasetId };

                WebResult webResponse = restClient.MakeHttpsRequest(
                    endPoint,
                    HttpsMethod.Post,
                    body.ToString(Newtonsoft.Json.Formatting.None),
                    "*/*",
                    string.Empty,
                    true,
                    string.Empty,
                    false);

                // 200, 201 and 204 count as success. A null result or any other status is logged
                // with its code, or "null", and gives false without recording a reset pair.
                if (webResponse == null || ((int)webResponse.StatusCode != 200 &&
                    (int)webResponse.StatusCode != 201 && (int)webResponse.StatusCode != 204))
                {
                    IErrorReport log = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                    log.LogData("RetailOrderCategorizationHelper::ResetDatasetInCloud - POST failed, status=" +
                        (webResponse != null ? ((int)webResponse.StatusCode).ToString() : "null"), logType.Follow);

                    return false;
                }

                // Record the old-to-new dataset pair, using the current dataset id as the new one.
                IAuth auth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                // The new id is the one the auth service reports now. If IAuth cannot be resolved,
                // auth?. yields null and the pair is skipped.
                string newDatasetId = auth?.GetQCSDatasetID().ToString();
                // A pair is stored only for a valid id that differs from the old one. The method
                // still returns true when the pair is skipped, because the cloud reset itself
                // succeeded.
                if (!string.IsNullOrWhiteSpace(newDatasetId) && newDatasetId != "0" && newDatasetId != oldDatasetId)
                {
                    ROCPreferenceService.AppendResetDatasetInfo(oldDatasetId, newDatasetId);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Best-effort by design
                IErrorReport logService = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                logService.LogData("RetailOrderCategorizationHelper::ResetDatasetInCloud - Exception: " + ex.Message, logType.Follow);
                return false;
            }
        }

        #region Private helpers for DownloadOrders
        /// <summary>
        /// Base endpoint for the merchant-orders endpoint
        /// </summary>
        private static string GetOrdersBaseEndPoint()
        {
            // Example: a base ending in "/api/" becomes ".../api/merchant-orders/orders" with a
            // single slash.
            string serviceBase = ServiceEndpoints.Instance.ServiceBaseUrl?.TrimEnd('/');
            return $"{serviceBase}/merchant-orders/orders";
        }

        /// <summary>
        /// Returns an incremental-sync parameter derived from the last download timestamp
        /// </summary>
        private static string GetModifiedAfterParam()
        {
            // Reads the same settings JSON that DownloadOrders reads back after a fetch. An
            // unresolved app manager also gives null here.
            string settingsJson = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.GetMerchantSettings();  // returns "" if never synced
            if (string.IsNullOrEmpty(settingsJson))
            {
                // No settings means a full download with no filter.
                return "";  
            }

            JObject settings = JObject.Parse(settingsJson);
            long lastSyncTimestamp = (long)(settings["rocLastSyncTime"] ?? 0);
            // A missing, zero or negative timestamp also means a full download.
            if (lastSyncTimestamp <= 0)
            {
                return "";
            }

            // Convert unix seconds back to UTC ISO-8601 for the API filter
            DateTime lastSync = DateTimeOffset.FromUnixTimeSeconds(lastSyncTimestamp).UtcDateTime;
            // Seconds since the Unix epoch become a UTC time formatted as yyyy-MM-ddTHH:mm:ssZ.
            // The parameter is returned without a leading ampersand, which BuildPagedEndPoint
            // adds.
            return "modifiedAfter=" + lastSync.ToString("yyyy-MM-ddTHH:mm:ssZ");
        }

        /// <summary>
        /// Constructs a paginated endpoint URL for the order fetch loop
        /// </summary>
        private static string BuildPagedEndPoint(string baseEndPoint, int currentPage, int offset, int pageLimit, string modifiedAfterParam)
        {
            // Example: page 0 with no filter gives base?limit=200, and page 2 at offset 400 with a
            // filter gives base?limit=200&offset=400&modifiedAfter=... .
            string queryParams = "limit=" + pageLimit;
            if (currentPage > 0)
            {
                queryParams += "&offset=" + offset;
            }
            if (!string.IsNullOrEmpty(modifiedAfterParam))
            {
                queryParams += "&" + modifiedAfterParam;
            }

            return baseEndPoint + "?" + queryParams;
        }

        /// <summary>
        /// Fetches a single page of orders.
        /// On the first 401 response, the dataset is refreshed through the app manager
        /// and the request is retried once.
        /// </summary>
        private static JObject FetchOrdersPage(RestClientServiceHandler restClient, string endPoint,
            ref bool datasetRefreshed)
        {
            // The first attempt for every page; the same request is repeated at most once below.
            WebResult webResponse = restClient.MakeHttpsRequest(
                endPoint,
                HttpsMethod.Get,
                string.Empty,
                "*/*",
                string.Empty,
                true,
                string.Empty,
                false);

            // Only the first 401 of the whole download triggers a dataset check, because
            // datasetRefreshed belongs to the caller. A 401 on any later page is treated as a
            // plain failure.
            if (!datasetRefreshed && webResponse != null && (int)webResponse.StatusCode == 401)  // UnAuthorized type exception 401
            {
                datasetRefreshed = true;
                // ok is null when the app manager cannot be resolved. Like any value other than 1,
                // that skips the retry and leaves the 401 to fail below.
                int? ok = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.PerformMerchantOrderAction(MerchantOrderAction.CheckDataset, "");
                if (ok == 1)
                {
                    webResponse = restClient.MakeHttpsRequest(
                        endPoint,
                        HttpsMethod.Get,
                        string.Empty,
                        "*/*",
                        string.Empty,
                        true,
                        string.Empty,
                        false);
                }
            }

            // Only 200 with a non-blank body counts. Anything else, including 201 or 204, is
            // logged with its status and returns null, which ends the DownloadOrders loop.
            if (webResponse == null || (int)webResponse.StatusCode != 200 || string.IsNullOrWhiteSpace(webResponse.Response))
            {
                IErrorReport logService = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                logService.LogData("RetailOrderCategorizationHelper::FetchOrdersPage - GET failed, status=" +
                    (webResponse != null ? ((int)webResponse.StatusCode).ToString() : "null"), logType.Follow);

                return null;
            }

            // Invalid JSON throws here; DownloadOrders catches it and returns -1.
            return JObject.Parse(webResponse.Response);
        }
        #endregion

        /// <summary>
        /// Checking if Chrome is installed
        /// </summary>
        public bool IsChromeInstalled()
        {
            // Looks for chrome.exe in the per-user install folder and the Program Files folders,
            // including the 64-bit one named by ProgramW6432. The default profile's cookies file
            // also counts as a sign of Chrome. Unlike GetChromePath, this check does not consult
            // the registry.
            try
            {
                string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                string programFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
                // The empty fallback keeps Path.Combine from throwing when ProgramW6432 is not
                // set.
                string programW6432 = Environment.GetEnvironmentVariable("ProgramW6432") ?? string.Empty;

                string[] candidates = new[]
                {
                    Path.Combine(localAppData, "Google", "Chrome", "Application", "chrome.exe"),
                    Path.Combine(programFiles, "Google", "Chrome", "Application", "chrome.exe"),
                    Path.Combine(programFilesX86, "Google", "Chrome", "Application", "chrome.exe"),
                    Path.Combine(programW6432, "Google", "Chrome", "Application", "chrome.exe"),
                    Path.Combine(localAppData, "Google", "Chrome", "User Data", "Default", "cookies")
                };
                foreach (string p in candidates)
                {
                    if (File.Exists(p))
                    {
                        return true;
                    }
                }
            }
            catch { }
            // Reached when no candidate exists or when any check threw.
            return false;
        }

        /// <summary>
        /// Checking if Edge is installed
        /// </summary>
        public bool IsEdgeInstalled()
        {
            // Checks the two standard msedge.exe locations, then calls GetEdgePath, which repeats
            // them and falls back to the registry. Any exception gives false.
            try
            {
                string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                string programFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);

                string[] candidates = new[]
                {
                    Path.Combine(programFilesX86, "Microsoft", "Edge", "Application", "msedge.exe"),
                    Path.Combine(programFiles,  "Microsoft", "Edge", "Application", "msedge.exe")
                };

                foreach (string p in candidates)
                {
                    if (File.Exists(p))
                    {
                        return true;
                    }
                }

                // Registry fallback for custom install paths
                return GetEdgePath() != null;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Open the extension orders page in a Chrome new tab.
        /// </summary>
        public void OpenViewOrdersInChrome(bool startScraping = false)
        {
            // The extension id comes from the Windows client config. Without one no page can be
            // addressed, so nothing opens.
            string extensionId = ClientConfigHelper.Instance.GetWindowsConfig().RocExtensionId;
            if (string.IsNullOrWhiteSpace(extensionId))
            {
                return;
            }


            // ?action=get-orders tells the extension to start getting orders when the page loads.
            // Without it the page is only opened, so no new fetch is started.
            string url = $"chrome-extension://{extensionId}/dashboard.html#/orders";
            // startScraping adds the get-orders query before the hash route.
            if (startScraping)
                url = $"chrome-extension://{extensionId}/dashboard.html?action=get-orders#/orders";

            // The launch runs on the thread pool, so the method returns immediately and failures
            // are only logged from that task.
            Task.Run(() =>
            {
                try
                {
                    string rocBrowser = RestClientServiceHelper.GetROCBrowser() ?? "";
                    // A stored ROC browser value of "EDGE", in any casing, selects Edge; any other
                    // or missing value selects Chrome.
                    var browserPath = string.Equals(rocBrowser, "EDGE", StringComparison.OrdinalIgnoreCase)
                        ? GetEdgePath()
                        : GetChromePath();

                    if (!string.IsNullOrEmpty(browserPath))
                    {
                        // The URL is quoted so it stays one argument after --new-tab.
                        Process.Start(browserPath, "--new-tab \"" + url + "\"");
                    }
                    else
                    {
                        // With no browser executable found, the shell is asked to open the URL
                        // instead.
                        Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                        
                    }
                }
                catch (Exception ex)
                {
                    IErrorReport log = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                    log.LogData("RetailOrderCategorizationHelper::OpenViewOrdersInChrome - Exception: " + ex.Message, logType.Follow);
                }
                return;
            });
        }

        /// <summary>
        /// Returns the full file path to chrome.exe 
        /// </summary>
        public string GetChromePath()
        {
            // Search order: per-user install, Program Files, Program Files (x86), the ProgramW6432
            // folder, then the registry. The first existing file wins, and null means none was
            // found.
            string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string programFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            string programW6432 = Environment.GetEnvironmentVariable("ProgramW6432") ?? string.Empty;

            // 1. Standard hardcoded paths
            string[] candidates = new[]
            {
            Path.Combine(localAppData,  "Google", "Chrome", "Application", "chrome.exe"),
            Path.Combine(programFiles,  "Google", "Chrome", "Application", "chrome.exe"),
            Path.Combine(programFilesX86, "Google", "Chrome", "Application", "chrome.exe"),
            Path.Combine(programW6432,  "Google", "Chrome", "Application", "chrome.exe")
        };
            foreach (string p in candidates)
            {
                if (File.Exists(p))
                {
                    return p;
                }
            }

            // 2. Registry fallback
            string regPath = GetChromePathFromRegistry();
            // A registry path is only returned when the file exists on disk.
            if (!string.IsNullOrEmpty(regPath) && File.Exists(regPath))
            {
                return regPath;
            }

            return null;
        }

        /// <summary>
        /// Returns the full path to msedge.exe
        /// </summary>
        public string GetEdgePath()
        {
            // Same search as GetChromePath, for msedge.exe: the x86 Program Files folder first,
            // then Program Files, then the registry.
            string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string programFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);

            string[] candidates = new[]
            {
                Path.Combine(programFilesX86, "Microsoft", "Edge", "Application", "msedge.exe"),
                Path.Combine(programFiles, "Microsoft", "Edge", "Application", "msedge.exe"),
            };
            foreach (string p in candidates)
            {
                if (File.Exists(p))
                {
                    return p;
                }
            }

            string regPath = GetEdgePathFromRegistry();
            if (!string.IsNullOrEmpty(regPath) && File.Exists(regPath))
            {
                return regPath;
            }

            return null;
        }

        /// <summary>
        /// Reads chrome.exe path from Windows registry App Paths
        /// </summary>
        private static string GetChromePathFromRegistry()
        {
            // Checked under both the current user and the local machine
            string[] registryPaths = new[]
            {
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\chrome.exe",
                @"SOFTWARE\Clients\StartMenuInternet\Google Chrome\shell\open\command"
            };

            // The current user is searched before the local machine. Within each hive, the App
            // Paths key comes before the Start Menu command key, and the first value naming an
            // existing file wins.
            foreach (Microsoft.Win32.RegistryKey hive in new[] { Microsoft.Win32.Registry.CurrentUser, Microsoft.Win32.Registry.LocalMachine, })
            {
                foreach (string subKey in registryPaths)
                {
                    // Errors reading one key, such as denied access, are ignored and the search
                    // goes on with the next key.
                    try
                    {
                        using (var key = hive.OpenSubKey(subKey))
                        {
                            // GetValue(null) reads the key's default value. A missing key gives
                            // null through key?. and is skipped.
                            string value = key?.GetValue(null) as string;
                            if (string.IsNullOrWhiteSpace(value))
                            {
                                continue;
                            }

                            // The value may be a quoted path with arguments
                            // e.g. "C:\Program Files\Google\Chrome\Application\chrome.exe"
                            // Strip surrounding quotes and any trailing arguments
                            string exe = value.Trim().Trim('"');
                            // Example: a value "X\chrome.exe" --flag %1 loses only its leading
                            // quote to Trim, since the trailing %1 shields the closing quote.
                            // Cutting after the first .exe then leaves X\chrome.exe.
                            int exeIdx = exe.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
                            // A ".exe" at position 0, or none at all, leaves the string unchanged,
                            // and File.Exists then decides.
                            if (exeIdx > 0)
                            {
                                exe = exe.Substring(0, exeIdx + 4);
                            }

                            if (File.Exists(exe))
                            {
                                return exe;
                            }
                        }
                    }
                    catch { /* ignore */ }
                }
            }

            return null;
        }

        /// <summary>
        /// Reads msedge.exe path from the Windows registry App Paths key.
        /// </summary>
        private static string GetEdgePathFromRegistry()
        {
            // Mirrors the Chrome lookup with the Edge App Paths and Start Menu keys, current user
            // first.
            string[] registryPaths = new[]
            {
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\msedge.exe",
                @"SOFTWARE\Clients\StartMenuInternet\Microsoft Edge\shell\open\command"
            };

            foreach (Microsoft.Win32.RegistryKey hive in new[] { Microsoft.Win32.Registry.CurrentUser, Microsoft.Win32.Registry.LocalMachine })
            {
                foreach (string subKey in registryPaths)
                {
                    try
                    {
                        using (var key = hive.OpenSubKey(subKey))
                        {
                            string value = key?.GetValue(null) as string;
                            if (string.IsNullOrWhiteSpace(value))
                            {
                                continue;
                            }

                            // The value may be a quoted path with arguments
                            // e.g. "C:\Program Files (x86)\Microsoft\Edge\Application\msedge.exe"
                            // Strip surrounding quotes and any trailing arguments
                            string exe = value.Trim().Trim('"');
                            // Same quote stripping and cut after the first .exe as in the Chrome
                            // lookup.
                            int exeIdx = exe.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
                            if (exeIdx > 0)
                            {
                                exe = exe.Substring(0, exeIdx + 4);
                            }

                            if (File.Exists(exe))
                            {
                                return exe;
                            }
                        }
                    }
                    catch { /* ignore */ }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the full path to the user's default browser, resolved from the registry.
        /// </summary>
        public string GetDefaultBrowserPath()
        {
            try
            {
                // The https UserChoice ProgId names the handler the user picked as default for
                // https links. A missing key or ProgId gives null.
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                    @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\https\UserChoice"))
                {
                    string progId = key?.GetValue("ProgId") as string;
                    if (string.IsNullOrEmpty(progId))
                    {
                        return null;
                    }

                    // The ProgId's open command under the classes root holds the program path,
                    // usually followed by arguments.
                    using (var cmdKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(progId + @"\shell\open\command"))
                    {
                        string command = cmdKey?.GetValue(null) as string;
                        if (string.IsNullOrWhiteSpace(command))
                        {
                            return null;
                        }

                        // Parsed like the registry browser paths: leading quote stripped, text cut
                        // after the first .exe, and null returned unless that file exists.
                        string exe = command.Trim().Trim('"');
                        int exeIdx = exe.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
                        if (exeIdx > 0)
                        {
                            exe = exe.Substring(0, exeIdx + 4);
                        }
                        return File.Exists(exe) ? exe : null;
                    }
                }
            }
            catch { }
            // Any registry or path error also yields null.
            return null;
        }

        /// <summary>
        /// Opens a URL in either Chrome or Edge, using the preferred browser setting.
        /// </summary>
        public void OpenUrlInPreferredBrowser(string url)
        {
            try
            {
                // If the user's default browser is Chrome or Edge, hand the link to Windows so it opens in that profile
                var defaultBrowser = GetDefaultBrowserPath();
                // When Chrome or Edge is the default, handing the URL to the shell keeps the
                // user's default choice. Any other default, or none found, falls through to the
                // explicit browser search.
                if (!string.IsNullOrEmpty(defaultBrowser))
                {
                    // Matched anywhere in the path, ignoring case.
                    bool isChrome = defaultBrowser.IndexOf("chrome.exe", StringComparison.OrdinalIgnoreCase) >= 0;
                    bool isEdge = defaultBrowser.IndexOf("msedge.exe", StringComparison.OrdinalIgnoreCase) >= 0;
                    if (isChrome || isEdge)
                    {
                        Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                        return;
                    }
                }

                // Quotes are encoded so the URL stays a single argument
                string quotedUrl = "\"" + url?.Replace("\"", "%22") + "\"";

                // Otherwise try to open it in one of the installed browsers.
                string chromePath = GetChromePath();
                // Embedded double quotes were turned into %22 so they cannot end the quoted
                // argument early. Chrome is tried before Edge.
                if (!string.IsNullOrEmpty(chromePath))
                {
                    Process.Start(chromePath, quotedUrl);
                    return;
                }

                string edgePath = GetEdgePath();
                if (!string.IsNullOrEmpty(edgePath))
                {
                    Process.Start(edgePath, quotedUrl);
                    return;
                }

                // none of those — let Windows decide.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                // Launch errors, including from the final shell fallback, are logged and not
                // rethrown.
                IErrorReport log = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                log.LogData("RetailOrderCategorizationHelper::OpenUrlInPreferredBrowser - Exception: " + ex.Message, logType.Follow);
            }
        }

        /// <summary>
        /// Reads a string value from BullseyeSettings.ini.
        /// Returns the Chrome Web Store extensions URL when the key has not been set.
        /// </summary>
        public string GetChromeURLString(string section, string key)
        {
            string settingsIniPath = EvmeFen.Common.Utility.UtilityClass.GetINETFolderPath();
            settingsIniPath += "\\Common\\Localweb\\Bullseye\\BullseyeSettings.ini";

            string value = string.Empty;
            IAuth iAuth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
            // The value is only read when IAuth resolves and the file exists; otherwise value
            // stays empty.
            if (iAuth != null && File.Exists(settingsIniPath))
            {
                value = iAuth.GetINIValue(settingsIniPath, section, key);
            }

            // An empty result, from any of those cases or from an empty INI entry, falls back to
            // the Chrome Web Store extensions page.
            if (value == string.Empty)
            {
                value = "https://chromewebstore.google.com/category/extensions";
            }

            return value;
        }
        #endregion
    }

    /// <summary>
    /// Static helper class for tracking Retail Order Categorization Mixpanel events
    /// </summary>
    public static class ROCMixpanelTracker
    {
        #region --Constants--

        /// <summary>
        /// The setup event is assembled from the session fields below, while the retrieved event is
        /// built and sent in a single call.
        /// </summary>
        private const string SetupEventName = "retailOrdersSetup";
        private const string OrdersRetrievedEventName = "retailOrdersRetrieved";

        #endregion

        #region --Private Fields for Setup Event--

        /// <summary>
        /// Setup session state, static and shared by the whole process: Reset clears it, the Track
        /// methods fill it in as the user acts, and SendSetupEvent reads it. activateCategories is
        /// nullable so an unanswered choice can be left out of the event.
        /// </summary>
        private static bool carouselViewed;
        private static bool? activateCategories;
        private static bool chromeInstalled;
        private static bool learnMoreClicked;
        private static bool youTubeVideoClicked;
        private static string action;
        private static string extensionSetUp;

        #endregion

        #region --Public Methods--

        /// <summary>
        /// Reset all tracked fields for a new setup session
        /// </summary>
        public static void Reset()
        {
            // Call at the start of each setup session; without it, values from an earlier session
            // would be sent again.
            carouselViewed = false;
            activateCategories = null;
            chromeInstalled = false;
            learnMoreClicked = false;
            youTubeVideoClicked = false;
            action = null;
            extensionSetUp = null;
        }

        /// <summary>
        /// Track that the carousel was viewed
        /// </summary>
        public static void TrackCarouselViewed(bool viewed)
        {
            carouselViewed = viewed;
        }

        /// <summary>
        /// Track whether the user selected to activate retail categories
        /// </summary>
        public static void TrackActivateCategories(bool activated)
        {
            activateCategories = activated;
        }

        /// <summary>
        /// Track whether Chrome was installed at launch
        /// </summary>
        public static void TrackChromeInstalled(bool installed)
        {
            chromeInstalled = installed;
        }

        /// <summary>
        /// Track that Learn More was clicked
        /// </summary>
        public static void TrackLearnMoreClicked()
        {
            learnMoreClicked = true;
        }

        /// <summary>
        /// Track that the YouTube setup video was clicked
        /// </summary>
        public static void TrackYouTubeVideoClicked()
        {
            youTubeVideoClicked = true;
        }

        /// <summary>
        /// Track the dialog action button pressed
        /// (setup, getOrders, closeWindow, viewOrders, activateCategories)
        /// </summary>
        public static void TrackAction(string value)
        {
            action = value;
        }

        /// <summary>
        /// Track the final extension set up result
        /// (connectionSuccess, connectionFailed, userCancelled)
        /// </summary>
        public static void TrackExtensionSetUp(string status)
        {
            extensionSetUp = status;
        }

        /// <summary>
        /// Retrieve the last recorded extension set up result
        /// </summary>
        public static string GetExtensionSetUp()
        {
            // Null until TrackExtensionSetUp runs, and again after each Reset.
            return extensionSetUp;
        }

        /// <summary>
        /// Send the retailOrdersSetup Mixpanel event with all tracked data
        /// </summary>
        public static void SendSetupEvent()
        {
            try
            {
                // The timestamp is UTC in yyyy-MM-ddTHH:mm:ss with quoted literal separators, so
                // culture settings do not change them. It carries no zone suffix.
                MixpanelData mixpanelData = new MixpanelData(
                    SetupEventName,
                    DateTime.UtcNow.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss"),
                    false);

                mixpanelData.AddProperty("carouselViewed", carouselViewed);

                // Left out entirely when the user never answered, rather than sent as false.
                if (activateCategories.HasValue)
                {
                    mixpanelData.AddProperty("activateCategories", activateCategories.Value);
                }

                mixpanelData.AddProperty("chromeInstalled", chromeInstalled);
                mixpanelData.AddProperty("learnMoreClicked", learnMoreClicked);
                mixpanelData.AddProperty("youTubeVideoClicked", youTubeVideoClicked);

                // action is sent only when one was tracked.
                if (!string.IsNullOrEmpty(action))
                {
                    mixpanelData.AddProperty("action", action);
                }

                // A missing status is reported as userCancelled, so every setup event carries an
                // extensionSetUp value.
                if (!String.IsNullOrEmpty(extensionSetUp))
                {
                    mixpanelData.AddProperty("extensionSetUp", extensionSetUp);
                }
                else
                {
                    mixpanelData.AddProperty("extensionSetUp", "userCancelled");
                }

                MixpanelHelper.Instance.TrackEvent(mixpanelData);
            }
            catch (Exception)
            {
                // Silently fail - analytics should not break the user experience
            }
        }

        /// <summary>
        /// Send the retailOrdersRetrieved Mixpanel event
        /// </summary>
        public static void SendOrdersRetrievedEvent(string downloadType, int ordersCount,
            int productsCount, int[] productsPerOrder)
        {
            try
            {
                MixpanelData mixpanelData = new MixpanelData(
                    OrdersRetrievedEventName,
                    DateTime.UtcNow.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss"),
                    false);

                mixpanelData.AddProperty("downloadType", downloadType);
                mixpanelData.AddProperty("ordersCount", ordersCount);
                mixpanelData.AddProperty("productsCount", productsCount);
                // A null array is sent as empty, so the property is always present.
                mixpanelData.AddProperty("productsPerOrder", productsPerOrder ?? new int[0]);

                MixpanelHelper.Instance.TrackEvent(mixpanelData);
            }
            catch (Exception)
            {
                // Silently fail - analytics should not break the user experience
            }
        }

        /// <summary>
        /// Sends a retailOrdersDialog event with one action value. Unlike SendSetupEvent, it uses
        /// none of the tracked session fields, and errors are swallowed.
        /// </summary>
        public static void SendDialogActionEvent(string actionValue)
        {
            try
            {
                MixpanelData mixpanelData = new MixpanelData(
                    "retailOrdersDialog",
                    DateTime.UtcNow.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss"),
                    false);

                mixpanelData.AddProperty("action", actionValue);

                MixpanelHelper.Instance.TrackEvent(mixpanelData);
            }
            catch (Exception)
            {
                // Silently fail - analytics should not break the user experience
            }
        }

        /// <summary>
        /// Sends a notifications event with the type, the viewed notifications (empty when null)
        /// and ctaClicked as given. Errors are swallowed.
        /// </summary>
        public static void SendNotificationEvent(string notificationType, string[] notificationsViewed, string ctaClicked)
        {
            try
            {
                MixpanelData mixpanelData = new MixpanelData(
                    "notifications",
                    DateTime.UtcNow.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss"),
                    false);

                mixpanelData.AddProperty("notificationType", notificationType);
                mixpanelData.AddProperty("notificationsViewed", notificationsViewed ?? new string[0]);
                mixpanelData.AddProperty("ctaClicked", ctaClicked);

                MixpanelHelper.Instance.TrackEvent(mixpanelData);
            }
            catch (Exception)
            {
                // Silently fail - analytics should not break the user experience
            }
        }

        /// <summary>
        /// Parses product stats from the API response for the retailOrdersRetrieved event.
        /// </summary>
        public static void ParseProductStats(JObject responseObj, out int productsCount, out int[] productsPerOrder)
        {
            // Both outputs start at zero and empty and are only replaced after every order was
            // counted. An exception part way through therefore leaves 0 and an empty array.
            productsCount = 0;
            productsPerOrder = new int[0];
            try
            {
                // Orders are in the "resources" (or "orders") array
                JArray orders = (responseObj["resources"] ?? responseObj["orders"]) as JArray;
                // Looks in "resources" first, then "orders". A response with neither, or with a
                // non-array value, gives 0 products.
                if (orders == null)
                {
                    return;
                }

                List<int> perOrder = new List<int>();
                int total = 0;

                foreach (JToken order in orders)
                {
                    // An order without an items array counts 0. Example: orders with 2, 0 and 3
                    // items give productsCount 5 and productsPerOrder [2, 0, 3].
                    int itemCount = (order["items"] as JArray)?.Count ?? 0;
                    perOrder.Add(itemCount);
                    total += itemCount;
                }

                productsCount = total;
                productsPerOrder = perOrder.ToArray();
            }
            catch { }
        }

        #endregion
}
}
