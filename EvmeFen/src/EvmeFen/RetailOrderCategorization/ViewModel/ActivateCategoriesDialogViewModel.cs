/*
 * Drives a dialog that uploads retail orders in the background, then either closes itself or
 * switches to an error or result view. Continue calls StartUpload, which runs the upload on a
 * worker thread raced against a 30-second delay. A nonzero result triggers a feature call and a
 * preference update, after which RequestClose fires with true; a timeout, a zero result or an
 * exception sets IsUploadFailed instead. Retry clears that flag and the started latch so the same
 * flow can run again, and Cancel closes with false. The visible section is derived from several
 * bool flags, so each setter raises change notifications for every property computed from it.
 */
using System;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Windows.Input;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace EvmeFen.RetailOrderCategorization.ViewModel
{
    /// <summary>
    /// View model for the ActivateCategoriesDialog.
    /// Handles the retail order upload and the dialog's result modes.
    /// </summary>
    public class ActivateCategoriesDialogViewModel : ViewModelBase
    {
        private readonly DelegateCommand continueCommand;
        private readonly DelegateCommand cancelCommand;
        private readonly DelegateCommand retryCommand;
        private bool isUploading;
        /// <summary>
        /// Latch that lets StartUpload run at most once until ExecuteRetryCommand clears it.
        /// </summary>
        private bool uploadStarted;
        private bool isUploadFailed;
        internal const string DatasetResetErrorMessage =
            "It looks like your Garmevo account was recently reset.\n" +
            "Please open the Garmevo Retail browser extension and fetch your orders to reconnect, then try again.";
        /// <summary>
        /// ResultTitle and ResultMessage test these flags in the order success, no matches, then
        /// retrieval error, so if more than one is set the earlier flag wins.
        /// </summary>
        private bool isMatchSuccessMode;
        private bool isNoMatchesMode;
        private bool isRetrievalErrorMode;
        /// <summary>
        /// Fixed at construction, so later on only the connection-error, upload-failed and result
        /// flags can hide the check-orders view.
        /// </summary>
        private readonly bool isCheckOrdersMode;
        private bool isConnectionErrorMode;
        private string connectionErrorMessage = "We couldn't detect a connection to the\nGarmevo | Retail Purchase Categorization extension.\n\nMake sure to complete Steps 1 to 2 and try again.";
        private int matchedCount;
        /// <summary>
        /// Minimum time in milliseconds that the busy state stays up before the dialog closes or
        /// shows failure; zero or a negative value turns the wait off (see EnsureMinVisibleTime).
        /// </summary>
        private readonly int minCloseDelayMs;

        /// <summary>
        /// All arguments are optional; with none, the dialog starts in Activate Categories mode
        /// with no minimum display time.
        /// </summary>
        public ActivateCategoriesDialogViewModel(bool isCheckOrdersMode = false, int minCloseDelayMs = 0, bool isConnectionErrorMode = false)
        {
            this.isCheckOrdersMode = isCheckOrdersMode;
            this.isConnectionErrorMode = isConnectionErrorMode;
            this.minCloseDelayMs = minCloseDelayMs;
            continueCommand = new DelegateCommand(ExecuteContinueCommand);
            cancelCommand = new DelegateCommand(ExecuteCancelCommand);
            retryCommand = new DelegateCommand(ExecuteRetryCommand);
        }

        /// <summary>
        /// Commands
        /// </summary>
        public ICommand ContinueCommand => continueCommand;
        public ICommand CancelCommand => cancelCommand;
        public ICommand RetryCommand => retryCommand;

        /// <summary>
        /// Result display properties for matched/not-matching/error mode
        /// </summary>
        public bool IsResultMode => isMatchSuccessMode || isNoMatchesMode || isRetrievalErrorMode;
        public bool ResultShowSuccessIcon => isMatchSuccessMode;
        public bool ResultShowInfoIcon => isNoMatchesMode;
        public bool ResultShowWarningIcon => isRetrievalErrorMode;
        public string ResultTitle => isMatchSuccessMode ? "Auto-categorized retail orders" : isNoMatchesMode ? "No matches found" : "We couldn't retrieve your orders";
        /// <summary>
        /// When no result flag is set, ResultTitle and ResultMessage fall through to the
        /// retrieval-error texts, but IsResultMode is false in that case.
        /// </summary>
        public string ResultMessage => isMatchSuccessMode ? MatchedCountText : isNoMatchesMode ? "We couldn't match any transactions. Try again later." : "Check your connection or try again later.";

        /// <summary>
        /// Check Orders mode: showing upload/connection prompt for manual orders retrieval
        /// </summary>
        public bool IsCheckOrdersMode => isCheckOrdersMode && !isConnectionErrorMode && !isUploadFailed && !IsResultMode;

        /// <summary>
        /// Activate Categories mode
        /// </summary>
        public bool IsActivateCategoriesMode => !isCheckOrdersMode && !isConnectionErrorMode && !isUploadFailed && !IsResultMode;

        /// <summary>
        /// Connection Error mode: extension not responding when "Check Orders" clicked
        /// </summary>
        public bool IsConnectionErrorMode
        {
            get => isConnectionErrorMode;
            set
            {
                if (isConnectionErrorMode != value)
                {
                    isConnectionErrorMode = value;
                    RaisePropertyChanged(() => IsConnectionErrorMode);
                    // Both mode properties read isConnectionErrorMode, so the view is told that
                    // they may have changed as well.
                    RaisePropertyChanged(() => IsCheckOrdersMode);
                    RaisePropertyChanged(() => IsActivateCategoriesMode);
                }
            }
        }

        /// <summary>
        /// Configurable error message.
        /// Defaults to the Activate Categories variant.
        /// </summary>
        public string ConnectionErrorMessage
        {
            get => connectionErrorMessage;
            set
            {
                if (connectionErrorMessage != value)
                {
                    connectionErrorMessage = value;
                    RaisePropertyChanged(() => ConnectionErrorMessage);
                }
            }
        }

        /// <summary>
        /// Upload in progress: disables Continue button, shows busy spinner
        /// </summary>
        public bool IsUploading
        {
            get => isUploading;
            set
            {
                if (isUploading != value)
                {
                    isUploading = value;
                    // IsUploading feeds neither mode property, so only its own change is raised.
                    RaisePropertyChanged(() => IsUploading);
                }
            }
        }

        /// <summary>
        /// Upload failed: server did not respond, prompting recovery dialog
        /// </summary>
        public bool IsUploadFailed
        {
            get => isUploadFailed;
            set
            {
                if (isUploadFailed != value)
                {
                    isUploadFailed = value;
                    RaisePropertyChanged(() => IsUploadFailed);
                    RaisePropertyChanged(() => IsActivateCategoriesMode);
                    RaisePropertyChanged(() => IsCheckOrdersMode);
                }
            }
        }

        public bool IsRetrievalErrorMode
        {
            get => isRetrievalErrorMode;
            // Each result flag setter notifies through RaiseResultChanged, because the flag feeds
            // IsResultMode, the icon and text properties, and both mode properties.
            set { if (isRetrievalErrorMode != value) { isRetrievalErrorMode = value; RaiseResultChanged(); } }
        }

        public bool IsMatchSuccessMode
        {
            get => isMatchSuccessMode;
            set { if (isMatchSuccessMode != value) { isMatchSuccessMode = value; RaiseResultChanged(); } }
        }

        public bool IsNoMatchesMode
        {
            get => isNoMatchesMode;
            set { if (isNoMatchesMode != value) { isNoMatchesMode = value; RaiseResultChanged(); } }
        }

        private void RaiseResultChanged()
        {
            RaisePropertyChanged(() => IsResultMode);
            RaisePropertyChanged(() => ResultShowSuccessIcon);
            RaisePropertyChanged(() => ResultShowInfoIcon);
            RaisePropertyChanged(() => ResultShowWarningIcon);
            RaisePropertyChanged(() => ResultTitle);
            RaisePropertyChanged(() => ResultMessage);
            // A true IsResultMode makes both the activate and check-orders properties false, so
            // they are refreshed together with the result properties.
            RaisePropertyChanged(() => IsActivateCategoriesMode);
            RaisePropertyChanged(() => IsCheckOrdersMode);
        }

        public int MatchedCount
        {
            get => matchedCount;
            set
            {
                if (matchedCount != value)
                {
                    matchedCount = value;
                    RaisePropertyChanged(() => MatchedCount);
                    // MatchedCountText is derived from matchedCount, so it is raised too;
                    // ResultMessage uses that text but is refreshed only through
                    // RaiseResultChanged.
                    RaisePropertyChanged(() => MatchedCountText);
                }
            }
        }

        /// <summary>
        /// The singular wording is used only for exactly 1; for example 3 gives "3 retail
        /// transactions have been matched and categorized", and 0 also takes the plural form.
        /// </summary>
        public string MatchedCountText => matchedCount == 1
            ? "1 retail transaction has been matched and categorized"
            : matchedCount + " retail transactions have been matched and categorized";

        /// <summary>
        /// Starts the upload flow. Call this after the dialog is shown and bound to the view.
        /// </summary>
        public void StartUpload()
        {
            // After the first call, further Continue clicks do nothing until Retry resets the
            // latch.
            if (uploadStarted) return;
            uploadStarted = true;
            // ExecuteUploadAsync is async void, so StartUpload returns at its first await, and
            // errors are handled inside that method rather than passed back here.
            ExecuteUploadAsync();
        }

        /// <summary>
        /// Raised with true after a successful upload and with false when Cancel is executed.
        /// </summary>
        public event Action<bool> RequestClose;

        private async void ExecuteUploadAsync()
        {
            try
            {
                // A second guard against overlapping runs, separate from the uploadStarted latch.
                if (IsUploading) return;
                IsUploading = true;

                DateTime startTime = DateTime.UtcNow;
                string json = "";
                // The app manager call runs on a thread-pool thread, so the UI thread stays free
                // while it waits.
                Task<int> uploadTask = Task.Run(() =>
                {
                    IQWAppManager appMgr = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                    return appMgr.PerformMerchantOrderAction(MerchantOrderAction.UploadRetailOrders, json);
                });

                Task timeout = Task.Delay(TimeSpan.FromSeconds(30));
                // Because && short-circuits, Result is read only when the upload finished first,
                // so it never blocks; a faulted upload throws here and lands in the catch, and a
                // zero result goes to the failure branch.
                if (await Task.WhenAny(uploadTask, timeout) == uploadTask && uploadTask.Result != 0)
                {
                    // Success: backend responded before timeout.
                    IQWAppManager appMgr = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                    // If resolution yields null, the feature call is skipped and the flow still
                    // closes with true.
                    appMgr?.InvokeFeature(Garmevo.Capabilities.App.Features.UnassignMerchant);
                    await Task.Run(() =>
                    {
                        // A failed preference update is only logged; it does not stop the dialog
                        // from closing with true.
                        try { ROCPreferenceService.UpdateROCUserPreference(); }
                        catch (Exception e2)
                        {
                            IErrorReport report = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                            report.LogData("ActivateCategoriesDialogViewModel::ExecuteUploadAsync - ROC preference update failed: " + e2.Message);
                        }
                    });
                    // Waits out the rest of minCloseDelayMs, so the busy state stays visible for
                    // at least that long even after a fast upload.
                    await EnsureMinVisibleTime(startTime);
                    RequestClose?.Invoke(true);
                }
                else
                {
                    // Timeout (30s) or server error: show the recovery UI.
                    await EnsureMinVisibleTime(startTime);
                    // This branch is also reached when the upload finishes with 0 before the
                    // deadline, not only on timeout.
                    IsUploadFailed = true;
                }
            }
            catch (Exception ex)
            {
                IErrorReport report = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                report.LogData("Exception in ActivateCategoriesDialogViewModel::ExecuteUploadAsync - " + ex.Message);
                // Any exception, including one rethrown from uploadTask.Result, ends in the same
                // failure view.
                IsUploadFailed = true;
            }
            finally
            {
                // Clears the busy state on the success, failure and exception paths alike.
                IsUploading = false;
            }
        }

        private Task EnsureMinVisibleTime(DateTime startTime)
        {
            // Example: with minCloseDelayMs of 1500 and 400 ms elapsed, remaining is 1100 and that
            // delay is returned; with 2000 ms elapsed, remaining is -500 and the method completes
            // at once.
            if (minCloseDelayMs <= 0) return Task.CompletedTask;
            double elapsed = (DateTime.UtcNow - startTime).TotalMilliseconds;
            int remaining = minCloseDelayMs - (int)elapsed;
            return remaining > 0 ? Task.Delay(remaining) : Task.CompletedTask;
        }

        /// <summary>
        /// Continue only starts the upload; the dialog closes later, through RequestClose raised
        /// from ExecuteUploadAsync.
        /// </summary>
        private void ExecuteContinueCommand()
        {
            try
            {
                StartUpload();
            }
            catch (Exception ex)
            {
                // Log the exception
                IErrorReport eReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                eReport.LogData("Exception in ActivateCategoriesDialogViewModel::ExecuteContinueCommand - " + ex.Message);
            }
        }

        private void ExecuteCancelCommand()
        {
            try
            {
                RequestClose?.Invoke(false);
            }
            catch (Exception ex)
            {
                // Log the exception
                IErrorReport eReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                eReport.LogData("Exception in ActivateCategoriesDialogViewModel::ExecuteCancelCommand - " + ex.Message);
            }
        }

        private void ExecuteRetryCommand()
        {
            try
            {
                // Clearing IsUploadFailed first lets the mode properties fall back to the activate
                // or check-orders section, and resetting the latch lets StartUpload run again.
                IsUploadFailed = false;
                uploadStarted = false;
                StartUpload();
            }
            catch (Exception ex)
            {
                IErrorReport eReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                eReport.LogData("Exception in ActivateCategoriesDialogViewModel::ExecuteRetryCommand - " + ex.Message);
            }
        }

    }
}
