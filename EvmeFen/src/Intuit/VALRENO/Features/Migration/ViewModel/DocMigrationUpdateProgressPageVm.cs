/*
 * Holds the state of the upload progress dialog. The constructor stores the parent dialog view
 * model and the count, account and period chosen there. It then starts a BackgroundWorker that
 * calls UploadDocumentToCloud once per expected document, counts the successes and reports the
 * loop index as progress. When the loop ends, whether normally or by stop, the worker flags
 * completion, writes the uploaded count back to the parent and signals an AutoResetEvent. The stop
 * command sets a flag that the loop checks before each document, closes the window and waits on
 * that event.
 */
using EvmeFen.Migration.Helpers;
using EvmeFen.Migration.Model;
using EvmeFen.Migration.Resources;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;

namespace EvmeFen.Migration.ViewModel
{
    internal class DocMigrationUpdateProgressPageVm : ViewModelBase
    {
        #region private Variables
        /// <summary>
        /// Signalled by the worker's finally block. The stop command waits on it, so it returns
        /// only after the loop has exited and the parent count has been written.
        /// </summary>
        AutoResetEvent _resetEvent = new AutoResetEvent(false);
        int currentBillerIndex = 0;
        int uploadProgress = 0;
        uint noOfDocumentsUploaded = 0;
        string currentBillerName;
        bool isDocumnetsUploaded = false;
        /// <summary>
        /// Backs IsDocumnetsReadyToUpload: true while the worker runs and false once the worker
        /// ends.
        /// </summary>
        bool isDocumnetsUploading = false;
        DocMigrationDialogVm ParentWindowInstance;
        /// <summary>
        /// Set by the stop command and read by the worker before each upload.
        /// </summary>
        bool isUploadStopped = false;
        private delegate void UpdateProgressBarDelegate(DependencyProperty dp, Object value);
        #endregion

        public DocMigrationUpdateProgressPageVm(ViewModelBase parent, uint NoOfDocToUpload, int AccountFilter, int MonthFilter)
        {
            // Must be a DocMigrationDialogVm, because the close command and the worker's finally
            // block write the uploaded count to it.
            ParentWindowInstance = parent as DocMigrationDialogVm;
            iAccountFilter = AccountFilter;
            iNoOfDocToUpload = NoOfDocToUpload;
            iMonthFilter = MonthFilter;

            StopUploadButtonClick = new DelegateCommand<Window>(OnStopUploadButtonClick);
            CloseButtonClick = new DelegateCommand<Window>(OnCloseButtonClick);

            initializeControls();
            // Uploading begins as soon as this view model is constructed.
            ProgressBarContentRenderingThread();
        }

        #region public Variables

        public DelegateCommand<Window> StopUploadButtonClick
        {
            get;
            set;
        }

        public DelegateCommand<Window> CloseButtonClick
        {
            get;
            set;
        }

        public string BillerProgressStatusText
        {
            get;
            set;
        }

        public int TotalBillerCount
        {
            get;
            set;
        }

        public int CurrentBillerIndex
        {
            get { return currentBillerIndex; }
            set
            {
                currentBillerIndex = value;
                this.RaisePropertyChanged(() => CurrentBillerIndex);
            }
        }

        public int UploadProgress
        {
            get { return uploadProgress; }
            set
            {
                uploadProgress = value;
                this.RaisePropertyChanged(() => UploadProgress);
            }
        }

        public string CurrentBillerName
        {
            get { return currentBillerName; }
            set
            {
                currentBillerName = value;
                this.RaisePropertyChanged(() => CurrentBillerName);
            }
        }

        public bool IsDocumnetsReadyToUpload
        {
            get { return isDocumnetsUploading; }
            set
            {
                isDocumnetsUploading = value;
                this.RaisePropertyChanged(() => IsDocumnetsReadyToUpload);
            }
        }

        public uint NoOfDocumentsUploaded
        {
            get { return noOfDocumentsUploaded; }
            set
            {   
                noOfDocumentsUploaded = value;
                this.RaisePropertyChanged(() => NoOfDocumentsUploaded);
            }
        }

        public bool IsDocumnetsUploaded
        {
            get { return isDocumnetsUploaded; }
            set
            {
                isDocumnetsUploaded = value;
                this.RaisePropertyChanged(() => IsDocumnetsUploaded);
            }
        }

        public int ProgressValue
        {
            get;
            set;
        }

        public uint iNoOfDocToUpload
        {
            get; set;
        }

        public int iAccountFilter
        {
            get; set;
        }
        public int iMonthFilter
        {
            get; set;
        }
        #endregion

        #region private methods

        /// <summary>
        /// On Stop Migration 
        /// </summary>
        private void OnStopUploadButtonClick(Window parentWindow)
        {
            // Only Yes stops the upload; No and Cancel both leave it running.
            if (MessageBox.Show("Are you sure you want to stop uploading documents to the cloud?\n\nAny documents that have been uploaded so far will be available in the cloud.\nYou will need to upload any remaining documents later.",
                                "Stop uploading documents",
                                MessageBoxButton.YesNoCancel,
                                MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                isUploadStopped = true;
                // Closing the window ends ShowDialog in MigrationQuickenHelper. The worker may
                // still be inside one upload call at this point.
                MigrationQuickenHelper.Instance.UploadProgressWindow.Close();
                // Blocks until the worker's finally block signals, which happens only after the
                // current upload call returns.
                _resetEvent.WaitOne();
            }
        }

        /// <summary>
        /// On Close Button Clicked
        /// </summary>
        private void OnCloseButtonClick(Window parentWindow)
        {
            MigrationQuickenHelper.Instance.UploadProgressWindow.Close();
            // Writes the uploaded count to the parent dialog, which displays it once ShowDialog
            // returns.
            ParentWindowInstance.NoOfDocToUpload = NoOfDocumentsUploaded;
        }

        /// <summary>
        /// initailize Controls
        /// </summary>
        private void initializeControls()
        {
            // Clears the stop and completion flags and marks the upload as running before the
            // worker starts.
            isUploadStopped = false;
            isDocumnetsUploaded = false;
            isDocumnetsUploading = true;
        }
        #endregion

        public string DocUploadingStatus
        {
            get
            {
                // Passes the uploaded count first and the expected count second, for example 3 and
                // 10.
                return string.Format(DocMigrationResource.DocUploadingStatus, NoOfDocumentsUploaded.ToString(), iNoOfDocToUpload.ToString());
            }
        }

        /// <summary>
        /// Thread to render progress bar content
        /// </summary>
        private void ProgressBarContentRenderingThread()
        {

            BackgroundWorker progressBarContentRenderingWorker = new BackgroundWorker();
            progressBarContentRenderingWorker.WorkerReportsProgress = true;
            progressBarContentRenderingWorker.DoWork += new DoWorkEventHandler(worker_DoWork);
            progressBarContentRenderingWorker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            progressBarContentRenderingWorker.RunWorkerAsync();
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            int i = 0;
            NoOfDocumentsUploaded = 0;
            try
            {
            // i is incremented in the test, so the body sees 1 to iNoOfDocToUpload and reports
            // that index. For 10 documents it reports 1 through 10, not a percentage, and with
            // zero documents the body never runs.
            while (i++ < iNoOfDocToUpload)
            {
                // Checked before each document, so a stop takes effect only after the current
                // upload returns.
                if (isUploadStopped)
                {
                    break;
                }
                if (MigrationInfo.Instance.UploadDocumentToCloud())
                {
                    // Only successful uploads are counted; a false result still advances the loop
                    // and the reported progress.
                    NoOfDocumentsUploaded++;
                }
                this.RaisePropertyChanged(() => DocUploadingStatus);
                ((BackgroundWorker)sender).ReportProgress(i);
            }
            }
            finally
            {
            // Runs whether the loop finishes, breaks on stop or throws, so the parent receives the
            // count and a waiting stop command is released.
            isDocumnetsUploaded = true;
            this.RaisePropertyChanged(() => IsDocumnetsUploaded);
            isDocumnetsUploading = false;
            this.RaisePropertyChanged(() => IsDocumnetsReadyToUpload);
            this.RaisePropertyChanged(() => NoOfDocumentsUploaded);
            ParentWindowInstance.NoOfDocToUpload = NoOfDocumentsUploaded;
            _resetEvent.Set();
            }
        }


        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Raised through the synchronization context captured by RunWorkerAsync. The value is
            // the loop index, not a percentage.
            UploadProgress = e.ProgressPercentage;
        }
    }
}
