/*
 * Drives a three-page introductory carousel and the setup flow that follows it, exposing page
 * flags, visibility flags and commands for a WPF view to bind to. The constructor works out
 * browser availability, the store and download URIs and the current dataset's file name, and with
 * screenMode 2 it goes straight to the setup steps. Next and Previous move currentPage within
 * 1..MaxPage, and RaisePageChanged refreshes every flag derived from it. Next on the last page
 * shows a modal prompt. The check-orders command runs a background check that returns a code from
 * 0 to 3, then goes back to the UI thread to set ShowAllSet, ShowNoOrders or the progress dialog's
 * error mode.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.Datasets;
using EvmeFen.Common.RestClient;
using EvmeFen.RetailOrderCategorization.Views;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace EvmeFen.RetailOrderCategorization.ViewModel
{
    public class RetailOrderCategorizationViewModel : ViewModelBase
    {
        private string title;
        private DelegateCommand nextCommand;
        private DelegateCommand previousCommand;
        private DelegateCommand checkOrdersCommand;
        /// <summary>
        /// The value stays within 1..MaxPage because ExecuteNextCommand, ExecutePreviousCommand and
        /// NavigateToPage each check the bounds before they change it.
        /// </summary>
        private int currentPage = 1;
        /// <summary>
        /// ShowRightDirection and NextButtonText are derived from this value, but IsPage1 to
        /// IsPage3 are fixed, so a different page count also needs matching page flags.
        /// </summary>
        private const int MaxPage = 3;
        private bool showSetupSteps;
        private bool isChromeInstalled;
        private bool showAllSet;
        private bool showNoOrders;
        private Uri chromeExtensionStoreUrl;
        private Uri chromeDownloadUrl;
        private string datasetFileName;

        /// <summary>
        /// Set by the hosting dialog so child dialogs parent to the correct window.
        /// </summary>
        public Action<Window> SetDialogOwner { get; set; }

        public RetailOrderCategorizationViewModel(string windowTitle, int screenMode = 0)
        {
            // A null title falls back to the built-in heading; an empty string is kept as it is.
            this.title = windowTitle ?? "Retail Purchase Categorization";
            // The flag is true when either check passes, so it is also true on a machine where
            // only IsEdgeInstalled succeeds.
            this.isChromeInstalled = RetailOrderCategorizationHelper.Instance.IsChromeInstalled() ||
                                     RetailOrderCategorizationHelper.Instance.IsEdgeInstalled();
            // BuildUri returns null for blank or non-absolute strings, so either URI property can
            // be null and views binding to them must allow for that.
            this.chromeExtensionStoreUrl = BuildUri(RetailOrderCategorizationHelper.Instance.GetChromeURLString("ROC", "ExtentionUrl"));
            this.chromeDownloadUrl = BuildUri(RetailOrderCategorizationHelper.Instance.GetChromeURLString("ROC", "ChromeDownloadUrl"));
            this.datasetFileName = ResolveDatasetFileName();

            // The tracker is reset before this instance records its first event.
            ROCMixpanelTracker.Reset();
            ROCMixpanelTracker.TrackChromeInstalled(this.isChromeInstalled);

            // Any screenMode other than 2, including the default 0, leaves the view on carousel
            // page 1 with the setup steps hidden.
            if (screenMode == 2)
            {
                this.ShowSetupSteps = true;
            }
        }

        public string Title
        {
            get { return this.title; }
            set
            {
                if (this.title != value)
                {
                    this.title = value;
                    RaisePropertyChanged(() => this.Title);
                }
            }
        }

        public bool IsPage1 { get { return this.currentPage == 1; } }
        public bool IsPage2 { get { return this.currentPage == 2; } }
        public bool IsPage3 { get { return this.currentPage == 3; } }
        public bool ShowLeftDirection { get { return this.currentPage > 1; } }
        public bool ShowRightDirection { get { return this.currentPage < MaxPage; } }
        /// <summary>
        /// On the last page the button reads "Get Started", and ExecuteNextCommand opens the
        /// activation dialog instead of moving to another page.
        /// </summary>
        public string NextButtonText { get { return this.currentPage >= MaxPage ? "Get Started" : "Next"; } }

        /// <summary>
        /// Each of the three visibility setters also raises ShowSetupStepsContent, because that
        /// property is computed from all three.
        /// </summary>
        public bool ShowSetupSteps
        {
            get { return this.showSetupSteps; }
            set
            {
                if (this.showSetupSteps != value)
                {
                    this.showSetupSteps = value;
                    RaisePropertyChanged(() => this.ShowSetupSteps);
                    RaisePropertyChanged(() => this.ShowSetupStepsContent);
                }
            }
        }

        public bool ShowAllSet
        {
            get { return this.showAllSet; }
            set
            {
                if (this.showAllSet != value)
                {
                    this.showAllSet = value;
                    RaisePropertyChanged(() => this.ShowAllSet);
                    RaisePropertyChanged(() => this.ShowSetupStepsContent);
                }
            }
        }

        public bool ShowNoOrders
        {
            get { return this.showNoOrders; }
            set
            {
                if (this.showNoOrders != value)
                {
                    this.showNoOrders = value;
                    RaisePropertyChanged(() => this.ShowNoOrders);
                    RaisePropertyChanged(() => this.ShowSetupStepsContent);
                }
            }
        }

        /// <summary>
        /// For example, with ShowSetupSteps true and the other two false this is true; once a
        /// successful order check sets ShowAllSet, it turns false and the result panel takes the
        /// place of the setup content.
        /// </summary>
        public bool ShowSetupStepsContent
        {
            get { return this.ShowSetupSteps && !this.ShowAllSet && !this.ShowNoOrders; }
        }

        public bool IsChromeInstalled
        {
            get { return this.isChromeInstalled; }
            set
            {
                if (this.isChromeInstalled != value)
                {
                    this.isChromeInstalled = value;
                    RaisePropertyChanged(() => this.IsChromeInstalled);
                }
            }
        }

        public Uri ChromeExtensionStoreUrl
        {
            get { return this.chromeExtensionStoreUrl; }
            set
            {
                if (this.chromeExtensionStoreUrl != value)
                {
                    this.chromeExtensionStoreUrl = value;
                    RaisePropertyChanged(() => this.ChromeExtensionStoreUrl);
                }
            }
        }

        public Uri ChromeDownloadUrl
        {
            get { return this.chromeDownloadUrl; }
            set
            {
                if (this.chromeDownloadUrl != value)
                {
                    this.chromeDownloadUrl = value;
                    RaisePropertyChanged(() => this.ChromeDownloadUrl);
                }
            }
        }

        public string DatasetFileName
        {
            get { return this.datasetFileName; }
            set
            {
                if (this.datasetFileName != value)
                {
                    this.datasetFileName = value;
                    RaisePropertyChanged(() => this.DatasetFileName);
                }
            }
        }

        /// <summary>
        /// Returns the file name, without its extension, of the first non-deleted dataset whose id
        /// matches the current one; for example, a DataFilename of "Budget.dat" gives "Budget". It
        /// returns an empty string when the id is 0, the JSON is blank, the list is null, no entry
        /// matches, or any exception is thrown. Exceptions are logged.
        /// </summary>
        private static string ResolveDatasetFileName()
        {
            try
            {
                IAuth auth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                // A null auth object gives an id of 0, which takes the empty-result path below.
                ulong currentDatasetId = (ulong)(auth != null ? (long)auth.GetQCSDatasetID() : 0L);
                if (currentDatasetId == 0)
                {
                    return string.Empty;
                }

                IQWAppManager qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                string datasetsJson = qwAppManager?.GetDatasetsForManagement();
                if (string.IsNullOrWhiteSpace(datasetsJson))
                {
                    return string.Empty;
                }

                List<DatasetModel> datasetModels = JsonConvert.DeserializeObject<List<DatasetModel>>(datasetsJson);
                if (datasetModels == null)
                {
                    return string.Empty;
                }

                foreach (DatasetModel datasetModel in datasetModels)
                {
                    // Null entries, deleted entries and entries with other ids are skipped, and
                    // the first match wins.
                    if (datasetModel == null || datasetModel.IsDeleted || datasetModel.DatasetId != currentDatasetId)
                    {
                        continue;
                    }

                    return Path.GetFileNameWithoutExtension(datasetModel.DataFilename);
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport?.LogData($"RetailOrderCategorizationViewModel::ResolveDatasetFileName - {ex.Message}", logType.LTFile);
                return string.Empty;
            }
        }

        /// <summary>
        /// The command is created once and then reused, so the view always binds to the same
        /// instance. It has no CanExecute check, so it stays enabled on the last page, where it
        /// opens the dialog.
        /// </summary>
        public ICommand NextCommand
        {
            get
            {
                if (this.nextCommand == null)
                {
                    this.nextCommand = new DelegateCommand(this.ExecuteNextCommand);
                }
                return this.nextCommand;
            }
        }

        public ICommand PreviousCommand
        {
            get
            {
                if (this.previousCommand == null)
                {
                    // Only this command has a CanExecute check; RaisePageChanged calls
                    // RaiseCanExecuteChanged so the button turns on and off as the page changes.
                    this.previousCommand = new DelegateCommand(this.ExecutePreviousCommand, this.CanExecutePreviousCommand);
                }
                return this.previousCommand;
            }
        }

        public ICommand CheckOrdersCommand
        {
            get
            {
                if (this.checkOrdersCommand == null)
                {
                    this.checkOrdersCommand = new DelegateCommand(this.ExecuteCheckOrdersCommand);
                }
                return this.checkOrdersCommand;
            }
        }

        private void ExecuteNextCommand()
        {
            try
            {
                // For example, on page 2 this moves to page 3 and refreshes the flags; on page 3
                // it shows the activation dialog instead.
                if (this.currentPage < MaxPage)
                {
                    this.currentPage++;
                    this.RaisePageChanged();
                }
                else
                {
                    ROCMixpanelTracker.TrackCarouselViewed(true);
                    // Open "Activate categories" prompt on the last carousel step.
                    ActivateCategoriesDialog dialog = new ActivateCategoriesDialog();

                    // The host's owner callback is used when one is set; otherwise the shared
                    // modal helper assigns the parent.
                    if (this.SetDialogOwner != null)
                    {
                        this.SetDialogOwner(dialog);
                    }
                    else
                    {
                        Garmevo.Capabilities.Helper.ModalDialogHelper.SetParent(dialog, true);
                    }

                    // A null result counts as false for tracking, and only an explicit true opens
                    // the setup steps.
                    bool? url = dialog.ShowDialog();
                    ROCMixpanelTracker.TrackActivateCategories(url ?? false);
                    if (url == true)
                    {
                        this.ShowSetupSteps = true;
                    }
                }
            }
            catch (Exception ex)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport.LogData($"Exception in RetailOrderCategorizationViewModel::ExecuteNextCommand - {ex.Message}", logType.LTFile);
            }
        }

        private bool CanExecutePreviousCommand()
        {
            return this.currentPage > 1;
        }

        private void ExecutePreviousCommand()
        {
            try
            {
                // This repeats the CanExecute check so that a direct call on page 1 does nothing.
                if (this.currentPage > 1)
                {
                    this.currentPage--;
                    this.RaisePageChanged();
                }
            }
            catch (Exception ex)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport.LogData($"Exception in RetailOrderCategorizationViewModel::ExecutePreviousCommand - {ex.Message}", logType.LTFile);
            }
        }

        /// <summary>
        /// Shows a modal progress dialog while a background task checks the extension connection
        /// and downloads orders, then updates this view model or the dialog according to the result
        /// code.
        /// </summary>
        private void ExecuteCheckOrdersCommand()
        {
            ActivateCategoriesDialog progressDialog;
            try
            {
                progressDialog = new ActivateCategoriesDialog(true, 0, false);

                if (this.SetDialogOwner != null)
                {
                    this.SetDialogOwner(progressDialog);
                }
                else
                {
                    Garmevo.Capabilities.Helper.ModalDialogHelper.SetParent(progressDialog, true);
                }

                // Result codes: 0 means not connected, or the download returned a negative value;
                // 3 means not connected and the dataset was reset; 1 means at least one order was
                // fetched; 2 means the download succeeded but fetched no orders.
                Task.Run<int>(delegate ()
                {
                    IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                    // The connection state comes only from whether a last scrape date exists, and
                    // it is passed to the app manager before either branch runs.
                    bool isConnected = RestClientServiceHelper.HasLastScrapeDate();
                    appManager?.SetROCExtensionConnected(isConnected);

                    if (!isConnected)
                    {
                        ROCPreferenceService.UpdateROCUserPreference();
                        IAuth auth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                        // A null auth object gives an empty id string for the reset check.
                        string datasetId = auth?.GetQCSDatasetID().ToString() ?? string.Empty;
                        if (ROCPreferenceService.IsDatasetReset(datasetId))
                        {
                            return 3;
                        }

                        return 0;
                    }

                    // A negative download result returns 0 before the preference is updated.
                    int result = RetailOrderCategorizationHelper.Instance.DownloadOrders();
                    if (result < 0)
                    {
                        return 0;
                    }

                    ROCPreferenceService.UpdateROCUserPreference();

                    if (RetailOrderCategorizationHelper.Instance.LastFetchedOrderCount > 0)
                    {
                        return 1;
                    }
                    else
                    {
                        return 2;
                    }
                }).ContinueWith(delegate (Task<int> t)
                {
                    // Runs on a thread-pool thread, so all dialog and property work is marshalled
                    // back through the progress dialog's dispatcher. A failed or cancelled
                    // background task is logged here and handled as code 0, since the outer
                    // catch does not reach this code.
                    if (t.IsFaulted || t.IsCanceled)
                    {
                        IErrorReport taskErrorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                        taskErrorReport?.LogData($"Exception in RetailOrderCategorizationViewModel::ExecuteCheckOrdersCommand - {t.Exception?.GetBaseException().Message}", logType.LTFile);
                    }
                    // For example, a faulted task gives code 0, so the progress dialog switches to
                    // error mode with its default message.
                    int code = t.Status == TaskStatus.RanToCompletion ? t.Result : 0;

                    // Invoke blocks the worker thread until the delegate has run on the UI thread,
                    // which at that point is running ShowDialog's message loop further down.
                    progressDialog.Dispatcher.Invoke(delegate ()
                    {
                        // The feature is invoked for both success codes, before the dialog closes.
                        if (code == 1 || code == 2)
                        {
                            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.InvokeFeature(Garmevo.Capabilities.App.Features.RetailOrderCategorization);
                        }

                        if (code == 1)
                        {
                            ROCMixpanelTracker.TrackExtensionSetUp("Success_orders retrieved");
                            progressDialog.Close();
                            this.ShowAllSet = true;
                        }
                        else if (code == 2)
                        {
                            ROCMixpanelTracker.TrackExtensionSetUp("Success_no orders to retrieve");
                            progressDialog.Close();
                            this.ShowNoOrders = true;
                        }
                        else
                        {
                            ROCMixpanelTracker.TrackExtensionSetUp("Failed_extension not set up");
                            // In the failure cases the progress dialog stays open in error mode.
                            // Only code 3 replaces the error message; codes 0 and fault cases keep
                            // the dialog's existing message.
                            ActivateCategoriesDialogViewModel dialogVm = progressDialog.DataContext as ActivateCategoriesDialogViewModel;
                            if (dialogVm != null)
                            {
                                if (code == 3)
                                {
                                    dialogVm.ConnectionErrorMessage = "It looks like your Garmevo account was recently reset.\nPlease open the Garmevo Retail browser extension and fetch your orders to reconnect, then try again.";
                                }

                                dialogVm.IsConnectionErrorMode = true;
                            }
                        }
                    });
                }, TaskScheduler.Default);

                // ShowDialog is called after the task starts and blocks until a success branch or
                // the user closes the dialog.
                progressDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport.LogData($"Exception in RetailOrderCategorizationViewModel::ExecuteCheckOrdersCommand - {ex.Message}", logType.LTFile);
            }
        }

        /// <summary>
        /// Page numbers outside 1..MaxPage, or equal to the current page, are ignored; for example,
        /// 0 or 4 does nothing.
        /// </summary>
        public void NavigateToPage(int page)
        {
            if (page >= 1 && page <= MaxPage && page != this.currentPage)
            {
                this.currentPage = page;
                this.RaisePageChanged();
            }
        }

        /// <summary>
        /// Every property derived from currentPage is raised here, so any new page-dependent
        /// property has to be added to this method.
        /// </summary>
        private void RaisePageChanged()
        {
            RaisePropertyChanged(() => this.IsPage1);
            RaisePropertyChanged(() => this.IsPage2);
            RaisePropertyChanged(() => this.IsPage3);
            RaisePropertyChanged(() => this.ShowLeftDirection);
            RaisePropertyChanged(() => this.ShowRightDirection);
            RaisePropertyChanged(() => this.NextButtonText);
            this.previousCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Strings that are blank or not absolute, such as a relative path, give null rather than
        /// throwing.
        /// </summary>
        private static Uri BuildUri(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return null;
            }

            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri : null;
        }
    }
}
