/*
 * Drives the migration dialog. The constructor loads the period and account lists and hides the
 * result controls. The view command counts matching documents on a worker task while a separate
 * thread times a web download, then derives a time estimate from the total size and measured speed
 * and reveals the results. The upload command opens the modal progress dialog; only after it
 * closes does it switch to the after-upload text and start cloud sync.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using Garmevo.Capabilities.App;
using EvmeFen.Migration.Model;
using EvmeFen.Migration.Resources;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Migration.ViewModel
{
    internal class DocMigrationDialogVm : ViewModelBase
    {
        #region Fields
        private bool beforeUploadTextVisibility;
        private bool afterUploadTextVisibility;
        private bool noOfTransactionVisibility;
        private bool isBusy;
        private bool beforeUploadBorderVisibility;
        private bool missingDocTransaction;
        private bool isUploadButtonEnable;
        private uint noOfDocToUpload;
        /// <summary>
        /// Estimated upload time in seconds, set by OnViewButtonCommand and formatted by
        /// EstimatedTimeTaken.
        /// </summary>
        private double estimateTimeToUpload;
        /// <summary>
        /// Bytes per second from CalculateDownloadSpeed; written on its own thread and read only
        /// after that thread is joined.
        /// </summary>
        private double currentSpeed;
        #endregion

        #region CTOR
        public DocMigrationDialogVm()
        {
            CancelCommand = new DelegateCommand<Window>(OnCancelCommand);
            UploadButtonClick = new DelegateCommand(OnUploadButtonClick);
            ViewButtonCommand = new DelegateCommand(OnViewButtonCommand, CanExecuteViewButtonCommand);
            TransactionPeriod = MigrationInfo.Instance.GetTimeIntervalsList();
            AccountsList = MigrationInfo.Instance.GetAccountSyncInfo();
            currentSpeed = 0;
            SelectedPeriodIndex = 0;
            // Selects the last account entry, which MigrationInfo always appends as the
            // all-accounts choice.
            SelectedAccIndex = AccountsList.Count - 1;
            // Every result and upload control starts hidden or disabled, with the busy flag off,
            // until the user asks for a count.
            SetActiveControls();
        }

        private void SetActiveControls()
        {
            BeforeUploadTextVisibility = false;
            NoOfTransactionVisibility = false;
            missingDocTransaction = false;
            IsUploadButtonEnable = false;
            BeforeUploadBorderVisibility = false;
            IsBusy = false;
        }
        #endregion

        private void OnUploadButtonClick()
        {
            // The progress dialog is shown with ShowDialog inside this call, so the lines after it
            // run only once that dialog closes.
            Helpers.MigrationGarmevoHelper.Instance.ShowMigrationProgressDialog(this, NoOfDocToUpload, SelectedAccIndex, SelectedPeriodIndex);
            // NoOfTransaction and AfterUploadText are computed from noOfDocToUpload with no
            // backing field, so they must be re-raised to refresh.
            RaisePropertyChanged(() => NoOfTransaction);
            RaisePropertyChanged(() => AfterUploadText);
            AfterUploadTextVisibility = true;
            BeforeUploadBorderVisibility = true;
            BeforeUploadTextVisibility = false;
            NoOfTransactionVisibility = false;
            MigrationInfo.Instance.StartDocMigrationCloudsync();
        }

        private bool CanExecuteViewButtonCommand()
        {
            return true;
        }

        /// <summary>
        /// The try/catch wraps the whole body, so any failure only clears the busy flag and nothing
        /// escapes this async void handler.
        /// </summary>
        private async void OnViewButtonCommand()
        {
            try
            {
                IsBusy = true;
                ulong lTotalSize = 0;  
                // The speed test runs on its own thread alongside the count; joining it inside the
                // task makes currentSpeed final before it is read after the await, without
                // blocking the UI thread.
                Thread thread = new Thread(CalculateDownloadSpeed);
                thread.Start();               
                uint noOfDocs = 0;
                await Task.Run(() =>
                {
                    // lTotalSize is filled through the ref argument; the lambda captures it, so
                    // the value is visible after the await.
                    noOfDocs = MigrationInfo.Instance.GetNoOfDocuments(SelectedAccIndex, SelectedPeriodIndex, ref lTotalSize);
                    thread.Join();
                });
                NoOfDocToUpload = noOfDocs;
                if (NoOfDocToUpload > 0)
                {
                    // Convert.ToUInt64 rounds to the nearest whole number, so a speed under 0.5
                    // becomes 0 and takes the zero branch.
                    ulong speed = Convert.ToUInt64(currentSpeed);
                    if (speed != 0)
                    {
                        // Integer division gives whole seconds; e.g. 10,000,000 bytes at 40,000
                        // per second gives 250, shown as 4 Minutes.
                        estimateTimeToUpload = lTotalSize / speed;
                    }
                    else
                    {
                        // With no measured speed, the estimate is 0, which EstimatedTimeTaken
                        // shows as 0 Seconds.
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
                    
                // EstimatedTimeTaken has no setter, so it is refreshed explicitly once
                // estimateTimeToUpload is set.
                RaisePropertyChanged(() => EstimatedTimeTaken);
                // The border and count are shown even when zero documents match, so the zero
                // result is visible.
                BeforeUploadBorderVisibility = true;
                NoOfTransactionVisibility = true;
                AfterUploadTextVisibility = false;
                IsBusy = false;
                             
            }
            catch (Exception ex)
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Measures throughput in bytes per second by timing one fetch of a fixed page; on any
        /// exception the speed is 0, which makes the estimate 0.
        /// </summary>
        public void CalculateDownloadSpeed()
        {
            try
            {
                WebClient webClient = new WebClient();
                DateTime downLoadStartTime = DateTime.Now;
                string testFileUrl = "http://google.com";
                byte[] fileData = webClient.DownloadData(testFileUrl);
                DateTime downLoadEndTime = DateTime.Now;
                // E.g. 50,000 bytes in 0.25 seconds gives 200000.
                currentSpeed = Math.Round(fileData.Length / (downLoadEndTime - downLoadStartTime).TotalSeconds, 2);
            }
            catch(Exception ex)
            {
                currentSpeed = 0;
            }
           
        }

        private void OnCancelCommand(Window parentWindow)
        {
            parentWindow.Close();
        }

        #region Properties
        public DelegateCommand UploadButtonClick { get; set; }
        public DelegateCommand<Window> CancelCommand { get; set; }
        public DelegateCommand ViewButtonCommand { get; set; }
        public ObservableCollection<string> TransactionPeriod { get; set; }
        public ObservableCollection<string> AccountsList { get; set; }

        /// <summary>
        /// Setting the count also refreshes NoOfTransaction, whose text is derived from it.
        /// </summary>
        public uint NoOfDocToUpload
        {
            get
            {
                return noOfDocToUpload;
            }

            set
            {
                noOfDocToUpload = value;
                RaisePropertyChanged(() => NoOfDocToUpload);
                RaisePropertyChanged(() => NoOfTransaction);
            }
        }

        public int SelectedPeriodIndex { get; set; }
        public int SelectedAccIndex { get; set; }
        public bool AfterUploadTextVisibility
        {
            get
            {
                return afterUploadTextVisibility;
            }

            set
            {
                afterUploadTextVisibility = value;
                RaisePropertyChanged(() => AfterUploadTextVisibility);
            }
        }

        public bool IsBusy
        {
            get
            {
                return isBusy;
            }

            set
            {
                isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public bool BeforeUploadBorderVisibility
        {
            get
            {
                return beforeUploadBorderVisibility;
            }

            set
            {
                beforeUploadBorderVisibility = value;
                RaisePropertyChanged(() => BeforeUploadBorderVisibility);
            }
        }

        public bool BeforeUploadTextVisibility
        {
            get
            {
                return beforeUploadTextVisibility;
            }

            set
            {
                beforeUploadTextVisibility = value;
                RaisePropertyChanged(() => BeforeUploadTextVisibility);
            }
        }

        public bool NoOfTransactionVisibility
        {
            get
            {
                return noOfTransactionVisibility;
            }

            set
            {
                noOfTransactionVisibility = value;
                RaisePropertyChanged(() => NoOfTransactionVisibility);
            }
        }

        public bool IsUploadButtonEnable
        { 
            get
            {
                return isUploadButtonEnable;
            }

            set
            {
                isUploadButtonEnable = value;
                RaisePropertyChanged(() => IsUploadButtonEnable);
            }
        }

        public bool MissingDocTransaction
        {
            get
            {
                return missingDocTransaction;
            }

            set
            {
                missingDocTransaction = value;
                RaisePropertyChanged(() => MissingDocTransaction);
            }
        }

        /// <summary>
        /// The setter stores nothing and only re-raises the notification; the getter always formats
        /// the current count into the TransactionResult resource.
        /// </summary>
        public string NoOfTransaction
        {
            get
            {
                return string.Format(DocMigrationResource.TransactionResult, noOfDocToUpload);
            }

            set
            {
                RaisePropertyChanged(() => NoOfTransaction);
            }
        }

        public string AfterUploadText
        {
            get
            {
                return string.Format(DocMigrationResource.AfterUpload, noOfDocToUpload);
            }

            set
            {
                RaisePropertyChanged(() => AfterUploadText);
            }
        }

        public string EstimatedTimeTaken
        {
            get
            {
                string timeTaken = DocMigrationResource.TimeEstimate;
                uint time = Convert.ToUInt32(Math.Round(estimateTimeToUpload, 2));
                // Under 60 seconds the result is "<TimeEstimate> N Seconds"; from 60 upward the
                // value is split into the units named "Hour" and "Minute", e.g. 3900 gives "1 Hour
                // 5 Minutes".
                if (time / 60 == 0)
                {
                    timeTaken = timeTaken + " {0} Seconds";
                    return string.Format(timeTaken, time);
                }
                // For 3900 seconds, hours is 1 and minutes is (3900 % 3600) / 60 = 5; leftover
                // seconds are dropped.
                uint hours = time / 3600;
                uint minutes = (time % 3600) / 60;
                // Hours use placeholder {0} and minutes {1}, so one format call can fill either or
                // both.
                if (hours > 0)
                {
                    string hourString =" {0} ";
                     if ( hours == 1)
                    {
                        hourString = hourString + "Hour";
                    }
                    else
                    {
                        hourString = hourString + "Hours";
                    }
                    timeTaken = timeTaken + hourString;
                }
                if (minutes > 0)
                {
                    if(minutes == 1)
                    {
                        timeTaken = timeTaken + " {1} Minute";
                    }
                    else
                    {
                        timeTaken = timeTaken + " {1} Minutes";
                    }
                    // E.g. 7260 seconds gives hours 2 and minutes 1: "2 Hours 1 Minute"; with
                    // hours 0, the unused {0} argument is ignored.
                    return string.Format(timeTaken, hours, minutes);      
                }
                // Reached when minutes is 0, e.g. 3600 gives "1 Hour"; the string then holds only
                // {0}.
                return string.Format(timeTaken, hours);
            }
        }
       #endregion
    }
}
