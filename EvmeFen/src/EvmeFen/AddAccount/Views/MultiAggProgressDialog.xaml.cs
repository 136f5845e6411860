using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.AddAccount.Utility;
using EvmeFen.Common.RestClient;
using EvmeFen.Institutions;
using Intuit.Dalvevik.Services.Mixpanel;
using EvmeFen.UserMessage;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.IniReader;
using Garmevo.Interface.Net;
using Garmevo.Interface.GarmevoConfig;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace EvmeFen.AddAccount.Views
{
    public partial class MultiAggProgressDialog : Window
    {
        private readonly Institution selectedInstitution;
        private readonly Aggregator aggregator;
        private readonly bool isInReauthorizeFlow;
        private readonly bool isInBidMigrationFlow;
        private readonly ulong institutionLoginId;
        private readonly bool isInActivationFlow;
        private readonly BackgroundWorker backgroundWorker;

        private System.Timers.Timer pollTimer;
        private InstitutionLoginResponse loginResponse;
        private DateTime pollStartTime;

        // Synchronization state shared between the UI thread, the BackgroundWorker that performs the
        // initial POST, and the System.Timers.Timer poll callback.
        // The poll timer and background work continue in background — they do NOT block the polling.
        // Dispose() on either can therefore race with an in-flight poll iteration.
        private int isClosed;          // 1 once we've begun closing/disposing
        private int pollInProgress;    // 1 while a poll iteration is running
        private int completed;         // 1 once we've already routed to either success or failure (first writer wins)
        private int cancelled;         // 1 once the user explicitly cancelled (no further UI marshaling)
        // True once Close() is invoked from a code path that has already done its own success/failure
        // tracking and Dispose(). Prevents OnClosing from marshaling a duplicate "Cancelled" event.
        private bool closedByCode;
        // True while the Cancel Setup confirmation dialog is open. Any UI work that arrives during
        // this window (e.g. a poll success while the user was deciding) is queued in pendingUiAction
        // and re-dispatched once the dialog resolves, so it doesn't stack on top of the dialog.
        private bool cancelConfirmOpen;
        private Action pendingUiAction;

        private const int PollIntervalMs = 5000;
        private const int DefaultMaxLoopForAccountsRefresh = 100;
        /// <summary>
        /// Computed once when the type is first used, so an edited ini value only takes effect
        /// after restart. With the default, 5000 ms × 100 loops gives a 500 s (8 min 20 s) timeout.
        /// </summary>
        private static readonly TimeSpan PollTimeout = TimeSpan.FromMilliseconds(PollIntervalMs * GetMaxLoopForAccountsRefresh());

        // Developer override: if this file exists in the Garmevo directory, the dialog
        // skips polling the CloudSync endpoint and processes this file as the poll
        // response — useful for exercising the success path without the full
        // login → aggregation round-trip.
        private static readonly string PollSimulationFilePath = Path.Combine(
            Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName),
            "MultiAggPollResponse.json");

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="selectedInstitution"></param>
        /// <param name="aggregator"></param>
        /// <param name="isInReauthorizeFlow"></param>
        /// <param name="isInBidMigrationFlow"></param>
        /// <param name="institutionLoginId"></param>
        /// <param name="isInActivationFlow"></param>
        public MultiAggProgressDialog(Institution selectedInstitution, Aggregator aggregator, bool isInReauthorizeFlow = false, bool isInBidMigrationFlow = false, ulong institutionLoginId = 0, bool isInActivationFlow = false)
        {
            InitializeComponent();

            this.selectedInstitution = selectedInstitution;
            this.aggregator = aggregator;
            this.isInReauthorizeFlow = isInReauthorizeFlow;
            this.isInBidMigrationFlow = isInBidMigrationFlow;
            this.institutionLoginId = institutionLoginId;
            this.isInActivationFlow = isInActivationFlow;

            SignInText.Text = "Sign in to " + (selectedInstitution.Name ?? "your institution");

            // A bad Logo URI shouldn't prevent the dialog from being created — just leave the icon blank.
            if (!string.IsNullOrWhiteSpace(this.selectedInstitution.LogoPath))
            {
                try
                {
                    // A rooted path is treated as an absolute file URI. Anything else is resolved
                    // as a relative URI, which throws for some inputs and is caught below.
                    Uri logoUri = Path.IsPathRooted(this.selectedInstitution.LogoPath)
                        ? new Uri(this.selectedInstitution.LogoPath, UriKind.Absolute)
                        : new Uri(this.selectedInstitution.LogoPath, UriKind.Relative);
                    FIIconImage.Source = new System.Windows.Media.Imaging.BitmapImage(logoUri);
                }
                catch (Exception) { }
            }

            // Update modal text based on flow type.
            if (this.isInReauthorizeFlow && !this.isInBidMigrationFlow)
            {
                this.Title = "Reauthorize Data Downloads";
                HeaderText.Text = "Reauthorize Data Downloads";
            }
            else if (this.isInActivationFlow)
            {
                this.Title = "Activate One Step Update";
                HeaderText.Text = this.Title;
            }

            // The worker is created and started on the UI thread, so RunWorkerCompleted is raised
            // back on that thread. That lets InstitutionPostWorkerCompleted read fields and build
            // the timer without marshaling.
            backgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            backgroundWorker.DoWork += InstitutionPostWorker;
            backgroundWorker.RunWorkerCompleted += InstitutionPostWorkerCompleted;
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Get max loop for accounts refresh 
        /// </summary>
        /// <returns></returns>
        private static int GetMaxLoopForAccountsRefresh()
        {
            var iniParser = new IniParser(IniEnum.LocalIniFile);
            int maxLoop = iniParser.ReadInt("MaxLoopForAccountsRefresh", "Sync", DefaultMaxLoopForAccountsRefresh);
            // A missing, zero or negative ini value falls back to the default, so the timeout is
            // always positive.
            return maxLoop > 0 ? maxLoop : DefaultMaxLoopForAccountsRefresh;
        }

        /// <summary>
        /// Institution post worker completed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InstitutionPostWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled run, or a close during the POST, ends here with no failure message. The
            // close already tracked itself.
            if (e.Cancelled || Volatile.Read(ref isClosed) != 0)
            {
                return;
            }

            // Any exception thrown in InstitutionPostWorker arrives here as e.Error. This covers a
            // bad status, a missing id and missing aggregator info, and all of them end in the
            // same failure message.
            if (e.Error != null || loginResponse == null)
            {
                IErrorReport logger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                logger.LogData("MultiAgg institution login failed [" + selectedInstitution?.Name + "]: " + (e.Error?.Message ?? "No login response received"), logType.ERROR);
                ShowFailureAndClose();
                return;
            }

            // The timeout is measured from when polling starts, not from when the POST was sent.
            pollStartTime = DateTime.UtcNow;
            // Elapsed fires on a thread-pool thread, first after one full interval, and repeats
            // until stopped. So every UI change from the poll must go through the Dispatcher.
            pollTimer = new System.Timers.Timer(PollIntervalMs);
            pollTimer.Elapsed += OnPollTimer;
            pollTimer.AutoReset = true;
            pollTimer.Start();
        }

        /// <summary>
        /// Institution post worker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InstitutionPostWorker(object sender, DoWorkEventArgs e)
        {
            if (backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            var request = new InstitutionLoginRequest();
            if (aggregator == Aggregator.PLAID || aggregator == Aggregator.PARTNERSTACK)
            {
                if (selectedInstitution.Plaid == null)
                {
                    throw new InvalidOperationException("Institution has no Plaid information");
                }

                request.PopulateData(aggregator, selectedInstitution.Plaid.Name,
                    selectedInstitution.Plaid.InstitutionId, selectedInstitution.Id.ToString(), institutionLoginId);
            }
            else
            {
                if (selectedInstitution.Finicity == null)
                {
                    throw new InvalidOperationException("Institution has no Finicity information");
                }

                request.PopulateData(aggregator, selectedInstitution.Finicity.Name,
                    selectedInstitution.Finicity.InstitutionId, selectedInstitution.Id.ToString(), institutionLoginId);
            }

            string url = ConfigInfo.Instance.GetQCSBaseURL() + "/institution-logins";
            var restClientHandler = new RestClientServiceHandler(false);
            WebResult result = restClientHandler.MakeHttpsRequestThreadSafe(url, HttpsMethod.Post,
                JsonConvert.SerializeObject(request), "*/*", "", "");

            // A null result counts as status 0 and fails like any non-2xx response.
            int statusCode = (int?)result?.HttpStatusCode ?? 0;
            if (statusCode < 200 || statusCode >= 300)
            {
                throw new InvalidOperationException("Institution login POST failed with HTTP " + statusCode);
            }

            var parsed = JsonConvert.DeserializeObject<InstitutionLoginResponse>(result.Response);
            ulong parsedId;
            // The id must parse as a ulong. A blank polling reference is accepted only when the
            // simulation file exists, because polling then never uses it.
            if (parsed == null || !ulong.TryParse(parsed.Id, out parsedId) || (string.IsNullOrWhiteSpace(parsed.PollingReference) && !File.Exists(PollSimulationFilePath)))
            {
                throw new InvalidOperationException("Institution login response is missing a valid id or pollingReference");
            }

            // This is stored before the last cancellation check. A cancelled run still keeps the
            // response, but the completed handler returns early on e.Cancel, so polling never
            // starts.
            loginResponse = parsed;

            // The POST already returned. Check cancellation one more time before launching the partner
            // auth URL — async cancellation (user clicks Cancel while the POST is in flight) won't
            // actually stop the HTTP request, so this is the last gate before the user gets a browser
            // window for a setup that's already been cancelled.
            if (backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            // No URL means no browser is opened. Polling still starts once the worker completes.
            if (!String.IsNullOrEmpty(loginResponse?.PartnerAuthUrl))
            {
                // Opens the partner sign-in page with the default OS handler for the URL.
                Process.Start(loginResponse.PartnerAuthUrl);
            }
        }

        /// <summary>
        /// All UI work funnels through here so that nothing runs once the dialog has been closed or
        /// cancelled, and work arriving while the Cancel Setup confirmation is open is deferred
        /// until that confirmation resolves.
        /// </summary>
        private void RunOnUi(Action action)
        {
            // This must run on the UI thread only. cancelConfirmOpen and pendingUiAction are plain
            // fields that are read and written without locks.
            if (Volatile.Read(ref isClosed) != 0 || Volatile.Read(ref cancelled) != 0)
            {
                return;
            }

            if (cancelConfirmOpen)
            {
                // Re-run once the confirmation dialog resolves (yes / no)
                pendingUiAction = action;
                return;
            }

            action();
        }

        /// <summary>
        /// Show login failure and close the dialog
        /// </summary>
        private void ShowFailureAndClose()
        {
            if (Volatile.Read(ref isClosed) != 0 || Volatile.Read(ref cancelled) != 0)
            {
                return;
            }

            // First-writer-wins: if the poll already routed to success, the timer would be
            // stopped and this callback shouldn't be reachable, but the guard is cheap.
            if (Interlocked.Exchange(ref completed, 1) != 0)
            {
                return;
            }

            // Stopped before dispatching so no further ticks start a poll while the failure
            // message is shown.
            pollTimer?.Stop();

            Dispatcher.BeginInvoke(new Action(() =>
            {
                RunOnUi(new Action(() =>
                {
                    GenericMessageBoxHelper.ShowMessage("Add Account", "Sign in to " + (selectedInstitution?.Name ?? "your institution") + " failed. Try again.");

                    // The message box is modal, and the window may have closed while it was open.
                    // Calling Close again on a closed window would throw.
                    if (Volatile.Read(ref isClosed) == 0)
                    {
                        // Set before Close so that OnClosing does not record this as a user
                        // cancel.
                        closedByCode = true;
                        Close();
                    }
                }));
            }));
        }

        /// <summary>
        /// Polls every 5 seconds; once processing has finished, closes the dialog and hands the
        /// discovered accounts to the app manager. Fails once the configured poll timeout is reached.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPollTimer(object sender, ElapsedEventArgs e)
        {
            if (Volatile.Read(ref isClosed) != 0)
            {
                return;
            }

            // Skip if a previous iteration is still in flight — avoids stacking up PollAggregationStatus
            // calls if the network is slow enough that one request takes longer than the timer interval.
            if (Interlocked.CompareExchange(ref pollInProgress, 1, 0) != 0)
            {
                return;
            }

            try
            {
                // The timeout is checked before each request. A tick skipped because a poll was
                // still in flight is not counted, but elapsed time still is.
                if (DateTime.UtcNow - pollStartTime >= PollTimeout)
                {
                    ShowFailureAndClose();
                    return;
                }

                if (loginResponse != null)
                {
                    PollAggregationStatus();
                }
            }
            finally
            {
                // Reset in finally, so an exception in a poll never blocks the ticks that follow.
                Interlocked.Exchange(ref pollInProgress, 0);
            }
        }

        /// <summary>
        /// Poll aggregation status
        /// </summary>
        private void PollAggregationStatus()
        {
            try
            {
                string responseJson;
                ulong institutionLoginIdResult;
                if (File.Exists(PollSimulationFilePath))
                {
                    responseJson = File.ReadAllText(PollSimulationFilePath);
                    IErrorReport pollLogger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                    pollLogger.LogData("MultiAgg Poll [" + selectedInstitution.Name + "]: Simulated response from " + PollSimulationFilePath, logType.SYSTEMLOG);
                }
                else
                {
                    string url = ConfigInfo.Instance.GetQCSBaseURL() + loginResponse.PollingReference;
                    var restClientHandler = new RestClientServiceHandler(false);
                    WebResult result = restClientHandler.MakeHttpsRequestThreadSafe(url, HttpsMethod.Get, "", "*/*", "", "");

                    IErrorReport pollLogger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                    pollLogger.LogData("MultiAgg Poll [" + selectedInstitution.Name + "]: HTTP " + result.HttpStatusCode + " - " + result.Response, logType.SYSTEMLOG);

                    // Only a 2xx body is read as a poll result; anything else waits for the next tick.
                    responseJson = Models.InstitutionModel.IsAnswered(result) ? result.Response : null;
                }

                // A blank or non-2xx response, or a response still marked processing, does nothing
                // here. The next tick tries again until the timeout.
                if (!string.IsNullOrWhiteSpace(responseJson))
                {
                    var poll = JsonConvert.DeserializeObject<AggregationPollResponse>(responseJson);
                    if (poll != null && !poll.IsProcessing)
                    {
                        // Already validated after the POST. Re-parsed here because the parsed
                        // value is needed for ProcessDiscoveredAccounts.
                        if (!ulong.TryParse(loginResponse.Id, out institutionLoginIdResult))
                        {
                            IErrorReport idLogger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                            idLogger.LogData("MultiAgg Poll [" + selectedInstitution.Name + "]: Invalid institution login id '" + loginResponse.Id + "'", logType.ERROR);
                            ShowFailureAndClose();
                            return;
                        }

                        // Only the first of success, failure or cancel may route. Cancel and
                        // ShowFailureAndClose set the same flag, so a success arriving after
                        // either is dropped.
                        if (Volatile.Read(ref isClosed) != 0 || Interlocked.Exchange(ref completed, 1) != 0)
                        {
                            return;
                        }

                        // Stop rather than Dispose, because this runs on the timer's own thread.
                        // OnClosed disposes the timer.
                        pollTimer?.Stop();

                        // Marshal UI work to the dispatcher (Dispose() from a background thread throws).
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RunOnUi(new Action(() =>
                            {
                                try
                                {
                                    // Set before Close so that OnClosing skips cancel tracking for
                                    // a successful finish.
                                    closedByCode = true;
                                    Close();

                                    // Run the discovered accounts side effect on a separate pass so the dialog
                                    // closes promptly. This prevents delays during account processing (if any)
                                    // from keeping the progress dialog open after the workflow has effectively completed.
                                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                                    {
                                        try
                                        {
                                            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                                            // The raw poll JSON is passed as is, and the app
                                            // manager parses the accounts from it. The three flow
                                            // flags are passed so it can branch the same way this
                                            // dialog does.
                                            appManager?.ProcessDiscoveredAccounts(this.selectedInstitution.Id, institutionLoginIdResult, (int)aggregator, this.selectedInstitution.Name, responseJson, string.Empty, this.isInReauthorizeFlow, this.isInBidMigrationFlow, this.isInActivationFlow);
                                        }
                                        catch (Exception innerEx)
                                        {
                                            IErrorReport innerLogger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                                            innerLogger.LogData("MultiAgg ProcessDiscoveredAccounts error: " + innerEx.Message, logType.ERROR);
                                        }
                                    }));
                                }
                                catch (Exception ex)
                                {
                                    IErrorReport logger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                                    logger.LogData("MultiAgg completion error: " + ex.Message, logType.ERROR);
                                }
                            }));
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                IErrorReport logger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                logger.LogData("MultiAgg Poll error: " + ex.Message, logType.ERROR);
            }
        }

        /// <summary>
        /// Help button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            appManager?.OpenHelp(56157);
        }

        /// <summary>
        /// handle Cancel button action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Set before the modal box opens, because success or failure can be dispatched while
            // it is up. The finally block clears it even if the box throws.
            cancelConfirmOpen = true;
            bool confirmCancel;
            try
            {
                confirmCancel = GenericMessageBoxHelper.ShowMessageYesNo("Garmevo", "Add Account",
                    "Closing this window will cancel your account setup. Are you sure you want to cancel?", false, "Yes", "No");
            }
            finally
            {
                cancelConfirmOpen = false;
            }

            // Anything that arrived during the dialog and was queued — run it now so that a pending
            // success doesn't get dropped when the user said "No".
            var queued = pendingUiAction;
            pendingUiAction = null;

            if (confirmCancel)
            {
                // While the box was open, a success or failure that ran before it opened may have
                // closed the window. Then there is nothing left to cancel.
                if (Volatile.Read(ref isClosed) == 0)
                {
                    // cancelled is set first so that RunOnUi and ShowFailureAndClose ignore
                    // anything that arrives after this point.
                    Volatile.Write(ref cancelled, 1);
                    // Claims the completed flag, so an in-flight poll that finishes now cannot
                    // route to success.
                    Interlocked.Exchange(ref completed, 1);
                    pollTimer?.Stop();
                    pollTimer?.Dispose();

                    TrackCancel("cancelButton");

                    // TrackCancel has already run above. closedByCode stops OnClosing from
                    // tracking the same cancel a second time.
                    closedByCode = true;
                    Close();
                }
            }
            else if (queued != null)
            {
                // This runs a success or failure that was deferred while the user decided, so it
                // is not lost when they answer No.
                RunOnUi(queued);
            }
        }

        /// <summary>
        /// Closes started from code have already done their own tracking. For all other cases (title bar "X"), track the cancel.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // Another handler may veto the close through e.Cancel, and then nothing is tracked.
            // The title bar X lands here with closedByCode still false.
            if (!e.Cancel && !closedByCode)
            {
                TrackCancel("closeWindow");
            }
        }

        /// <summary>
        /// Send tracking information.
        /// </summary>
        /// <param name="cancelMethod"></param>
        private void TrackCancel(string cancelMethod)
        {
            // Cancel events are tracked only for the plain add-account flow. Reauthorize, bid
            // migration and activation closes are not reported.
            if (!this.isInReauthorizeFlow && !this.isInBidMigrationFlow && !this.isInActivationFlow)
                Utility.Utility.TrackCloseEvent(cancelMethod, this.selectedInstitution, this.aggregator);
        }

        /// <summary>
        /// Dispose background resources when the window is closed.
        /// Cancellation is signalled (not thread-joined) since BackgroundWorker.CancelAsync doesn't wait —
        /// any pending DoWork will exit on its next cancellation check.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            // Set first so that timer callbacks and dispatched actions already in flight see the
            // window as closed and bail out.
            Volatile.Write(ref isClosed, 1);

            // This only signals the worker. An HTTP request already in flight runs to completion,
            // and the check after the POST keeps the browser from opening.
            backgroundWorker.CancelAsync();

            // Stop before Dispose. An Elapsed callback already running may still finish after
            // this, and it relies on isClosed to stop itself.
            pollTimer?.Stop();
            pollTimer?.Dispose();

            base.OnClosed(e);
        }
    }
}
