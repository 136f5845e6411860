namespace EvmeFen.Feedback
{
    using RestSharp;
    using UserProfileManager.RestClient;
    using UserProfileManager.RestClient.RequestObjects;

    using Intuit.Dalvevik.Quicken.Interface;
    using Intuit.Dalvevik.Quicken.Interface.App;
    using Garmevo.Interface.App;
    using Intuit.Dalvevik.Quicken.Interface.Commanding;
    using Intuit.Dalvevik.Quicken.Capabilities.App;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Net.NetworkInformation;
    using System.Web;
    using System.Windows;
    using System.Windows.Media.Imaging;

    using Garmevo.Interface.IniReader;
    using Intuit.Dalvevik.Services;
    using Intuit.Dalvevik.Services.Mixpanel;
    using Newtonsoft.Json;
    using System.Windows.Forms;
    using Model;

    /// <summary>
    /// ViewModel class for the Feedback Dialog  
    /// </summary>
    public class FeedbackVm : ViewModelBase, INotifyPropertyChanged
    {
        private readonly string applicationDataFolder;
        private readonly string authorizationLogFolder;
        private const string feedbackZipFileName = "feedbacklogs.zip";

        /// <summary>
        /// The selected category for feedback
        /// </summary>
        private string selectedCategory;
        private const string subject = "\"subject\"";
        private const string text = "\"text\"";
        private const string os = "\"OS\"";
        private const string name = "\"name\"";
        private const string email = "\"email\"";
        private const string username = "\"User Name\"";
        private const string qcsId = "\"QCS id\"";
        private const string date = "\"Date\"";
        private const string time = "\"Time\"";
        private const string tier = "\"Tier\"";
        private const string version = "\"Version\"";
        private const string qcsUserName = "\"QCS user name\"";
        private const string qcsUserId = "\"QCS user id\"";
        private const string qcsDatasetName = "\"QCS dataset name\"";
        private const string qcsDatasetId = "\"QCS dataset id\"";
        private const string quickenFileName = "\"file name\"";
        private const string quickenFileId = "\"file id\"";
        private const string ccUserId = "\"cc user id\"";
        private const string mobileSync = "\"Sync\"";


        /// <summary>
        ///  Initializes a new instance of the <see cref="FeedbackVm"/> class. 
        ///  Used to handle the feedback creation and sending
        /// </summary>
        public FeedbackVm(string userData, int indexCategory, bool showBack)
        {
            this.UserData = userData;
            this.ShowBack = showBack;
            this.SanitizeDatafileSelected = false;

            this.applicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Quicken\\Log\\Feedback\\";
            this.authorizationLogFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // ApplicationData is the Roaming folder, so swapping "Roaming" for "Local" points at
            // the local profile; any other "Roaming" in the path is replaced as well.
            this.authorizationLogFolder = this.authorizationLogFolder.Replace("Roaming", "Local");
            this.authorizationLogFolder += "\\Quicken\\Common\\Authorization\\v1\\Logs\\";

            // A zip left over from an earlier session is removed so it cannot be offered or sent
            // again.
            string destFile = this.applicationDataFolder + feedbackZipFileName;
            if (File.Exists(destFile))
            {
                File.Delete(destFile);
            }

            this.IncludeScreenshot = true;

            // Populate the screenshot
            this.ScreenshotFilePath = this.applicationDataFolder + "ScreenShot.jpeg";
            // The image is created even when no screenshot file exists, so the binding always has
            // a non-null source.
            this.BitmapImageSource = new BitmapImage();
            // The checkbox stays off unless the screenshot file loads successfully below.
            this.IncludeScreenshot = false;
            if (File.Exists(this.ScreenshotFilePath))
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    byte[] bytes = File.ReadAllBytes(this.ScreenshotFilePath);

                    // Writing the MemoryStream out to 'grab' the image
                    stream.Write(bytes, 0, bytes.Length);
                    // The stream is rewound so the decoder reads from the first byte rather than
                    // from the end of the written data.
                    stream.Position = 0;
                    this.BitmapImageSource.BeginInit();
                    this.BitmapImageSource.StreamSource = stream;
                    // OnLoad decodes the whole image during EndInit, which is why the memory
                    // stream can be disposed when the using block ends and the file is not held
                    // open.
                    this.BitmapImageSource.CacheOption = BitmapCacheOption.OnLoad;
                    this.BitmapImageSource.EndInit();
                    this.IncludeScreenshot = true;
                }
            }

            // Sending is gated by CanExecuteSendToQuickenCommand, which the SelectedCategory
            // setter re-queries on each change.
            this.SendToQuickenCommand = new DelegateCommand<Window>(this.OnSendToQuickenCommand, this.CanExecuteSendToQuickenCommand);
            this.AddFilesCommand = new DelegateCommand<Window>(this.OnAddFilesCommand);

            this.FeedbackLogs = new ObservableCollection<FeedbackLogs>();
            // GetFiles throws if the Feedback log folder does not exist; unlike the authorization
            // folder, it is not checked first.
            DirectoryInfo dir = new DirectoryInfo(this.applicationDataFolder);
            foreach (FileInfo dirFile in dir.GetFiles())
            {
                // The screenshot is offered through IncludeScreenshot, so it is kept out of the
                // selectable log list to avoid attaching it twice.
                if (dirFile.Name != "ScreenShot.jpeg")
                {
                    this.FeedbackLogs.Add(new FeedbackLogs(dirFile));
                }
            }

            // add authorization logs
            if (Directory.Exists(this.authorizationLogFolder))
            {
                DirectoryInfo dir2 = new DirectoryInfo(this.authorizationLogFolder);
                foreach (FileInfo dirFile2 in dir2.GetFiles())
                {
                    FeedbackLogs fLog = new FeedbackLogs(dirFile2);
                    this.FeedbackLogs.Add(fLog);
                }
            }

            this.UserName = string.Empty;
            this.UserEmail = string.Empty;
            // Profile details are fetched off the UI thread; the name and e-mail stay empty until
            // the completed handler raises their change notifications.
            var worker = new BackgroundWorker();
            worker.DoWork += this.GetUserInfoWorker;
            worker.RunWorkerCompleted += this.GetUserInfoWorkerCompleted;
            worker.RunWorkerAsync();


            this.CategoryEntries = new List<string>();
            this.CategoryEntries.Add("Select a category");
            this.CategoryEntries.Add("Bank download/ Transactions Errors");
            this.CategoryEntries.Add("Patch & upgrade");
            this.CategoryEntries.Add("Budgets");
            this.CategoryEntries.Add("Bills & Income");
            this.CategoryEntries.Add("Planning");
            this.CategoryEntries.Add("Investments");
            this.CategoryEntries.Add("Rent Center");
            this.CategoryEntries.Add("Business");
            this.CategoryEntries.Add("Reports");
            this.CategoryEntries.Add("Mobile Sync");
            this.CategoryEntries.Add("Sign-in / Registration / Install");
            this.CategoryEntries.Add("Others");

            // indexCategory must fall in the range 0 to 12, the bounds of CategoryEntries, or the
            // indexer throws. Index 0 is the "Select a category" placeholder, which keeps sending
            // disabled.
            this.SelectedCategoryIndex = indexCategory;
            // The value goes through the setter, so the initial value is the mapped server key
            // and not the display text. For example, index 1 gives
            // "BankDownloadTransactionsErrors" rather than "Bank download/ Transactions Errors".
            this.SelectedCategory = this.CategoryEntries[this.SelectedCategoryIndex];

        }


        /// <summary>
        /// Gets or sets the Category Entries List
        /// </summary>
        public List<string> CategoryEntries { get; set; }

        /// <summary>
        /// Gets or sets the Selected Category Index
        /// </summary>
        public int SelectedCategoryIndex { get; set; }

        /// <summary>
        /// Gets or sets the Selected Category
        /// </summary>
        public string SelectedCategory
        {
            get
            {
                return this.selectedCategory;
            }

            set
            {
                if (this.selectedCategory == value)
                {
                    return;
                }


                // Display labels that contain spaces or symbols are mapped to the compact keys
                // sent as the category. Any other label is stored unchanged, for example
                // "Budgets".
                if (value == "Bank download/ Transactions Errors")
                {
                    this.selectedCategory = "BankDownloadTransactionsErrors";
                }
                else if (value == "Patch & upgrade")
                {
                    this.selectedCategory = "PatchUpgrade";
                }
                else if (value == "Bills & Income")
                {
                    this.selectedCategory = "BillsIncome";
                }
                else if (value == "Rent Center")
                {
                    this.selectedCategory = "RentCenter";
                }
                else if (value == "Sign-in / Registration / Install")
                {
                    this.selectedCategory = "SigninRegistrationInstall";
                }
                else
                {
                    this.selectedCategory = value;
                }


                this.RaisePropertyChanged(() => this.SelectedCategory);
                // Each change re-evaluates whether sending is allowed, which enables or disables
                // the button.
                this.SendToQuickenCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets the Bitmap image 
        /// </summary>
        public BitmapImage BitmapImageSource { get; set; }

        /// <summary>
        /// Gets or sets the User Feedback Text
        /// </summary>
        public string UserFeedbackText { get; set; }

        /// <summary>
        /// Gets or sets the User Subject Text
        /// </summary>
        public string UserSubjectText { get; set; }

        /// <summary>
        /// Gets what the opener handed in (e.g. "online_backup"); it goes with the message sent.
        /// </summary>
        public string UserData { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the opener asked for a way back to its own screen
        /// </summary>
        public bool ShowBack { get; private set; }

        /// <summary>
        /// Gets or sets the User Name
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the User Email
        /// </summary>
        public string UserEmail { get; set; }

        /// <summary>
        /// Gets or sets the FeedbackLogs
        /// </summary>
        public ObservableCollection<FeedbackLogs> FeedbackLogs { get; set; }

        /// <summary>
        /// Gets or sets the RequestData
        /// </summary>
        public FeedbackRequestData RequestData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is attached screenshot
        /// </summary>
        public bool IncludeScreenshot { get; set; }

        /// <summary>
        /// Gets or sets the ScreenshotFilePath
        /// </summary>
        public string ScreenshotFilePath { get; set; }

        /// <summary>
        /// Gets or sets the command to send the feedback
        /// </summary>
        public DelegateCommand<Window> SendToQuickenCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to add a logfile to the feedback
        /// </summary>
        public DelegateCommand<Window> AddFilesCommand { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the datafile should be sanitized and sent as a zip
        /// </summary>
        public bool SanitizeDatafileSelected { get; set; }

        /// <summary>
        /// Method to get the mac adress if available
        /// </summary>
        /// <returns>The mac adress</returns>
        public string MacId()
        {
            string macAddresses = string.Empty;

            // Only the first interface that is up contributes, and the result is empty if none are
            // up. The loopback interface can come first and give an empty address.
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Up)
                {
                    macAddresses += nic.GetPhysicalAddress().ToString();
                    break;
                }
            }

            return macAddresses;
        }

        /// <summary>
        /// Opens the file dialog to search for an addition logfile text
        /// </summary>
        /// <param name="window"> parent window</param>
        private void OnAddFilesCommand(Window window)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Text Files|*.txt";
            openFileDialog.Title = "Select a Text File";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                this.FeedbackLogs.Add(new FeedbackLogs(new FileInfo(openFileDialog.FileName)));
            }
        }

        /// <summary>
        /// Determines whether a category has been selected
        /// </summary>
        /// <param name="window"> Parent window</param>
        /// <returns>returns whether the category is correctly selected or not</returns>
        private bool CanExecuteSendToQuickenCommand(Window window)
        {
            // This checks only the index. Index 0 is the placeholder entry, so sending stays
            // disabled until a real category is chosen.
            return this.SelectedCategoryIndex > 0;
        }

        /// <summary>
        /// Helper method used to wrap a requestAttachment to send to the server
        /// </summary>
        /// <param name="name"> attachment's file name</param>
        /// <param name="filepath">location of the attachment</param>
        /// <param name="mimeType"> attachment's data type</param>
        /// <param name="qcsType">where it is stored</param>
        /// <returns>a fully populated RequestAttachment</returns>
        private RequestAttachment HelperAttachments(string name, string filepath, string mimeType, string qcsType)
        {
            return new RequestAttachment
            {
                Name = name,
                FilePath = filepath,
                MimeType = mimeType,
                QcsType = qcsType
            };
        }

        /// <summary>
        /// This function executes when the user select on the 'Create and Send Button'. 
        /// </summary>
        /// <param name="window">
        /// parent window
        /// </param>
        private void OnSendToQuickenCommand(Window window)
        {
            this.RequestData = new FeedbackRequestData();

            this.RequestData.Subject = this.UserSubjectText;
            this.RequestData.Category = this.SelectedCategory;
            this.RequestData.Message = this.UserFeedbackText;
            if (!string.IsNullOrEmpty(this.UserData))
            {
                this.RequestData.Message += Environment.NewLine + this.UserData;
            }
            this.RequestData.Os = "Windows " + Environment.OSVersion;
            this.RequestData.Country = MixpanelHelper.Instance.Country;
            this.RequestData.BuildNumber = MixpanelHelper.Instance.AppBuildNumber;
            this.RequestData.DeviceType = this.MacId();
            this.RequestData.Tier = MixpanelHelper.Instance.QuickenTier;
            this.RequestData.ClientType = "WINDOWS";
            this.RequestData.Attachments = new List<RequestAttachment>();

            this.RequestData.Usage = MixpanelHelper.Instance.Usage;

            #region Attachments
            foreach (FeedbackLogs fLogs in this.FeedbackLogs)
            {
                if (fLogs.LogFileSelected)
                {
                    // Only logs the user left ticked are attached. Each attachment keeps its local
                    // path, and that path is excluded from the JSON.
                    this.RequestData.Attachments.Add(this.HelperAttachments(fLogs.LogFileName, fLogs.LogFileFullPath, "text", "logfiles"));
                }
            }

            if (this.IncludeScreenshot)
            {
                this.RequestData.Attachments.Add(this.HelperAttachments("ScreenShot.jpeg", this.ScreenshotFilePath, "jpeg", "screenshot"));
            }

            if (this.SanitizeDatafileSelected)
            {
                // Sanitizing runs before the zip is searched for, because the application manager
                // is expected to write the zip next to the data file.
                IQWAppManager appMgr = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
                appMgr.SanitizeDatafile();

                IniParser iniP = new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Quicken\\Config\\QUSER.INI");
                // The most recent file entry ("1" under RecentFiles) is treated as the current
                // data file. An empty or missing entry makes GetParent throw.
                String qdataFilePath = iniP.Read("1", "RecentFiles");

                DirectoryInfo directoryInfo = System.IO.Directory.GetParent(qdataFilePath);
                FileInfo qdataFile = new FileInfo(qdataFilePath);
                // For example, a data file at C:\Data\Home.QDF is looked for as
                // C:\Data\Sanitized_Home.QDF.zip.
                var sanitizedFilePath = directoryInfo.FullName + "\\Sanitized_" + qdataFile.Name + ".zip";
                // If sanitizing produced no zip, the feedback is still sent, just without the data
                // file.
                if (File.Exists(sanitizedFilePath))
                {
                    this.RequestData.Attachments.Add(this.HelperAttachments("Sanitized_" + qdataFile.Name + ".zip", sanitizedFilePath, "zip", "sanitizedFile"));
                }
            }
            #endregion

            var dialog = new FeedbackMessageWindow(this.RequestData);
            dialog.Owner = window;
            // The message window is sized to match the feedback window so that it covers it.
            dialog.Height = window.ActualHeight;
            dialog.Width = window.ActualWidth;
            dialog.ShowDialog();
            // The feedback window closes after the message dialog is dismissed, however that
            // dialog ends.
            window.Close();
        }

        /// <summary>
        /// Handles the completion of the GetUserInfoWorker method
        /// </summary>
        /// <param name="sender"> BackgroundWorker </param>
        /// <param name="e"> Arguments Passed </param>
        private void GetUserInfoWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.RaisePropertyChanged(() => this.UserName);
            this.RaisePropertyChanged(() => this.UserEmail);
        }

        /// <summary>
        /// Handles the call to the UPS service to get the user email   
        /// </summary>
        /// <param name="sender">The BackgroundWorker</param>
        /// <param name="e">Arguments Passed</param>
        private void GetUserInfoWorker(object sender, DoWorkEventArgs e)
        {
            UPSRestClientService upsService = new UPSRestClientService();
            UserProfileInformation userProfileInfo;
            // If the profile request fails, the name and e-mail stay empty. The user name from the
            // profile is used as the e-mail address.
            if (upsService.GetUserProfileInformationRequest(out userProfileInfo))
            {
                // These properties are set on a worker thread; the UI is notified only afterwards,
                // in the completed handler.
                this.UserName = userProfileInfo.FirstName + " " + userProfileInfo.LastName;
                this.UserEmail = userProfileInfo.Username;
            }
        }
    }
}
