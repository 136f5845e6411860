/*
 * Holds the state of the migration dialog, where the user picks an account and a period, asks for
 * a document count, then starts the upload. The view command counts matching documents on a task
 * while a separate thread times a small web download, and the two results give an estimated upload
 * time. The upload command opens the progress dialog modally. Once that dialog closes, this view
 * model shows the count that the progress view model wrote back into NoOfDocToUpload, then starts
 * cloud sync. Visibility flags decide which text and border the view shows at each stage.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using EvmeFen.Migration.Helpers;
using EvmeFen.Migration.Model;

using System.Net;
using EvmeFen.Migration.Resources;

namespace EvmeFen.Migration.ViewModel
{
    internal class DocMigrationDialogVm : ViewModelBase
    {
        #region Private Members

        private bool beforeUploadTextVisibility;
        private bool afterUploadTextVisibility;
        private bool noOfTransactionVisibility;
        private bool isBusy;
        private bool beforeUploadBorderVisibility;
        private bool missingDocTransaction;
        private bool isUploadButtonEnable;

        /// <summary>
        /// Holds the count from the last view command. It is later replaced by the number actually
        /// uploaded, and it feeds both NoOfTransaction and AfterUploadText.
        /// </summary>
        private uint noOfDocToUpload = 0;

        /// <summary>
        /// Treated as seconds by EstimatedTimeTaken. OnViewButtonCommand computes it as total size
        /// divided by currentSpeed, or sets it to zero when no speed was measured.
        /// </summary>
        double estimateTimeToUpload;
        /// <summary>
        /// Bytes per second from CalculateDownloadSpeed. It is written on the probe thread and read
        /// after that thread has been joined.
        /// </summary>
        double currentSpeed;
        #endregion

        #region Public Members

        public DocMigrationDialogVm()
        {
            CancelCommand = new DelegateCommand<Window>(OnCancelCommand);
            UploadButtonClick = new DelegateCommand(OnUploadButtonClick);

            ViewButtonCommand = new DelegateCommand(OnViewButtonCommand, CanExecuteViewButtonCommand);

            TransactionPeriod = MigrationInfo.Instance.GetTimeIntervalsList();
            AccountsList = MigrationInfo.Instance.GetAccountSyncInfo();
            currentSpeed = 0;

            SelectedPeriodIndex = 0;
            // The account list ends with the all-accounts entry in every case, so Count - 1
            // selects it. Period index 0 selects the first interval.
            SelectedAccIndex = AccountsList.Count - 1;
            // Starts with every result panel hidden and the upload button disabled until the view
            // command has produced a count.
            SetActiveControls();
        }

        /// <summary>
        /// UploadButtonClick
        /// </summary>
        public DelegateCommand UploadButtonClick
        {
            get;
            set;
        }

        /// <summary>
        /// CancelCommand
        /// </summary>
        public DelegateCommand<Window> CancelCommand
        {
            get;
            set;
        }

        /// <summary>
        /// ViewButtonCommand
        /// </summary>
        public DelegateCommand ViewButtonCommand
        {
            get;
            set;
        }

        /// <summary>
        /// TransactionPeriod
        /// </summary>
        public ObservableCollection<string> TransactionPeriod
        {
            get;
            set;
        }

        /// <summary>
        /// AccountsList
        /// </summary>
        public ObservableCollection<string> AccountsList
        {
            get;
            set;
        }

        /// <summary>
        /// total count
        /// </summary>
        public uint NoOfDocToUpload
        {
            get { return noOfDocToUpload; }
            set
            {
                noOfDocToUpload = value;
                this.RaisePropertyChanged(() => NoOfDocToUpload);
                // NoOfTransaction is built from the same field, so it is announced again whenever
                // the count changes.
                this.RaisePropertyChanged(() => NoOfTransaction);
            }
        }

        /// <summary>
        /// SelectedPeriodIndex and SelectedAccIndex are plain auto-properties that raise no change
        /// notification. Their values are read when the view or upload command runs.
        /// </summary>
        public int SelectedPeriodIndex
        {
            get;
            set;
        }

        public int SelectedAccIndex
        {
            get;
            set;
        }

        public bool AfterUploadTextVisibility
        {
            get { return afterUploadTextVisibility; }
            set
            {
                afterUploadTextVisibility = value;
                this.RaisePropertyChanged(() => AfterUploadTextVisibility);
            }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                this.RaisePropertyChanged(() => IsBusy);
            }
        }

        public bool BeforeUploadBorderVisibility
        {
            get { return beforeUploadBorderVisibility; }
            set
            {
                beforeUploadBorderVisibility = value;
                this.RaisePropertyChanged(() => BeforeUploadBorderVisibility);
            }
        }

        public bool BeforeUploadTextVisibility
        {
            get { return beforeUploadTextVisibility; }
            set
            {
                beforeUploadTextVisibility = value;
                this.RaisePropertyChanged(() => BeforeUploadTextVisibility);
            }
        }

        public bool NoOfTransactionVisibility
        {
            get { return noOfTransactionVisibility; }
            set
            {
                noOfTransactionVisibility = value;
                this.RaisePropertyChanged(() => NoOfTransactionVisibility);
            }
        }

        public bool IsUploadButtonEnable
        {
            get { return isUploadButtonEnable; }
            set
            {
                isUploadButtonEnable = value;
                this.RaisePropertyChanged(() => IsUploadButtonEnable);
            }
        }

        public bool MissingDocTransaction
        {
            get { return missingDocTransaction; }
            set
            {
                missingDocTransaction = value;
                this.RaisePropertyChanged(() => MissingDocTransaction);
            }
        }

        public string NoOfTransaction
        {
            get
            {
                return string.Format(EvmeFen.Migration.Resources.DocMigrationResource.TransactionResult,noOfDocToUpload);
            }
            // Ignores the assigned value and only raises a notification, because the getter
            // rebuilds the text from noOfDocToUpload each time.
            set
            {
                this.RaisePropertyChanged(() => NoOfTransaction);
            }
        }

        public string AfterUploadText
        {
            get
            {
                return string.Format(EvmeFen.Migration.Resources.DocMigrationResource.AfterUpload, noOfDocToUpload);
            }
            set
            {
                this.RaisePropertyChanged(() => AfterUploadText);
            }
        }

        /// <summary>
        /// Rounds the estimate to whole seconds and splits it into minutes and seconds. For 125.4:
        /// 125 gives quotient 2 and remainder 5, which formats as 2 Minutes 5 Seconds. For 45 the
        /// quotient is 0 and only seconds are shown. For 120 the remainder is 0 and only the
        /// minutes part is formatted.
        /// </summary>
        public string EstimatedTimeTaken
        {
            get
            {
                string estimateText = EvmeFen.Migration.Resources.DocMigrationResource.TimeEstimate;
                uint estimateTimeTaken = Convert.ToUInt32(Math.Round(estimateTimeToUpload, 2));
                uint quotient = estimateTimeTaken / 60;
                uint remainder = estimateTimeTaken % 60;
                // Below one minute, including zero when no speed was measured, only the seconds
                // form is used.
                if (estimateTimeTaken / 60 == 0)
                {
                    estimateText = estimateText + " {0} Seconds";
                    return string.Format(estimateText, estimateTimeTaken);
                }
                else
                {
                    if (quotient > 0)
                    {
                        string tempText = " {0} ";
                        if (quotient == 1)
                        {
                            tempText += "Minute";
                        }
                        else
                        {
                            tempText += "Minutes";
                        }
                        estimateText = estimateText + tempText;
                    }
                    if (remainder > 0)
                    {
                        if (remainder == 1)
                        {
                            estimateText = estimateText + " {1} Second";
                        }
                        else
                        {
                            estimateText = estimateText + " {1} Seconds";
                        }
                        // The {1} placeholder is appended only in this branch, so the other return
                        // supplies only the quotient.
                        return string.Format(estimateText, quotient, remainder);
                    }
                    return string.Format(estimateText, quotient);
                }
            }
        }
        #endregion

        #region Private Methods
        private void SetActiveControls()
        {
            BeforeUploadTextVisibility = false;
            NoOfTransactionVisibility = false;
            // Sets the field directly, so no change notification is raised for
            // MissingDocTransaction here.
            missingDocTransaction = false;
            IsUploadButtonEnable = false;
            BeforeUploadBorderVisibility = false;
            IsBusy = false;
        }

        private void OnUploadButtonClick()
        {
            // Blocks until the progress dialog closes. By then the progress view model has written
            // the uploaded count into NoOfDocToUpload, and the notifications below display it
            // again.
            MigrationQuickenHelper.Instance.ShowMigrationProgressDialog(this, NoOfDocToUpload, SelectedAccIndex, SelectedPeriodIndex);
            this.RaisePropertyChanged(() => NoOfTransaction);
            this.RaisePropertyChanged(() => AfterUploadText);
            AfterUploadTextVisibility = true;
            BeforeUploadBorderVisibility = true;
            BeforeUploadTextVisibility = false;
            NoOfTransactionVisibility = false;

            // Cloud sync starts only after the progress dialog has closed, whether the upload
            // finished or was stopped.
            MigrationInfo.Instance.StartDocMigrationCloudsync();
        }

        private bool CanExecuteViewButtonCommand()
        {
            return true;
        }

        /// <summary>
        /// async void, so the catch block is what resets IsBusy on failure. The await resumes on
        /// the WPF dispatcher, so the property changes after it run on the UI thread.
        /// </summary>
        private async void OnViewButtonCommand()
        {
            try
            {
                IsBusy = true;
                ulong lTotalSize = 0;
                // The speed probe runs on its own thread alongside the count. The task joins it,
                // so currentSpeed is final before the code after the await reads it.
                System.Threading.Thread calculateDownload = new System.Threading.Thread(CalculateDownloadSpeed);
                calculateDownload.Start();
                uint noOfDocs = 0;
                await System.Threading.Tasks.Task.Run(() =>
                {
                    // lTotalSize is a captured local, so the value the manager writes through ref
                    // inside the task can be read after the await.
                    noOfDocs = MigrationInfo.Instance.GetNoOfDocuments(SelectedAccIndex, SelectedPeriodIndex, ref lTotalSize);
                    calculateDownload.Join();
                });
                NoOfDocToUpload = noOfDocs;
                if (NoOfDocToUpload > 0)
                {
                    ulong temp = Convert.ToUInt64(currentSpeed);
                    if (temp != 0)
                    {
                        // Uses integer division of ulong values, so 5,000,000 / 200,000 gives 25
                        // seconds, and any fraction is dropped before the result is stored as a
                        // double.
                        estimateTimeToUpload = lTotalSize / temp;
                    }
                    else
                    {
                        estimateTimeToUpload = 0;
                    }
                    BeforeUploadTextVisibility = true;
                    IsUploadButtonEnable = true;
                    
                }
                else
                {                    
                    BeforeUploadTextVisibility = false;
                    IsUploadButtonEnable = false;
                }
                
                // Raised in both branches. With zero documents, estimateTimeToUpload keeps
                // whatever value it had before.
                this.RaisePropertyChanged(() => EstimatedTimeTaken);
                    
                BeforeUploadBorderVisibility = true;
                NoOfTransactionVisibility = true;                
                AfterUploadTextVisibility = false;
                IsBusy = false;
            }
            catch (Exception)
            {
                IsBusy = false;
                
            }
        }

        public void CalculateDownloadSpeed()
        {
            try
            {
                // Times one download and divides its byte length by the elapsed seconds. For
                // example, 50,000 bytes in 0.25 seconds gives 200,000 bytes per second.
                WebClient client = new WebClient();
                DateTime dateStart = DateTime.Now;
                string url = "http://google.com";
                byte[] data = client.DownloadData(url);
                DateTime dateEnd = DateTime.Now;
                currentSpeed = Math.Round(data.Length / (dateEnd - dateStart).TotalSeconds, 2);
            }
            catch(Exception)
            {
                // Any failure leaves the speed at zero, which OnViewButtonCommand turns into a
                // zero estimate.
                currentSpeed = 0;
            }
        }

        private void OnCancelCommand(Window parentWindow)
        {
            // Closes the dialog window passed in as the command parameter.
            parentWindow.Close(); 
        }
        #endregion
    }
}
