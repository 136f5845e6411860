/*
 * Backs a window that lists saved rent receipts, filters them by property and by a minimum
 * rent-till date, and previews, emails or deletes the selected one. The constructor hooks window
 * events and commands, takes the tenant list from RentReceiptHelper.Instance and sets DateFilter,
 * whose setter already fills ShowTenantList. It then starts a background owner-email lookup,
 * builds the property choices and fills the list again. Deleting removes receipts from TenantList
 * and records their transaction IDs, which reach the helper only when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using EvmeFen.Common.Utility;
using EvmeFen.NotificationManager;
using EvmeFen.NotificationManager.RestClientService.RequestObjects;
using EvmeFen.RentReceipt.Model;
using EvmeFen.RentReceipt.Resources;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Newtonsoft.Json;
using UserProfileManager.RestClient;
using UserProfileManager.RestClient.RequestObjects;
using Intuit.Dalvevik.Quicken.Capabilities;
using Intuit.Dalvevik.Quicken.Capabilities.App;

namespace EvmeFen.RentReceipt.ViewModel
{
    class ShowReceiptViewModel : ViewModelBase
    {
        Window _parentWindow;
        /// <summary>
        /// Transaction IDs of the receipts removed in this window; OnWindowClose hands them to
        /// RentReceiptHelper.
        /// </summary>
        List<long> _deletedItemsList;
        /// <summary>
        /// Combo index: 0 means all properties, and n means the nth distinct PropertyTagName.
        /// </summary>
        int _currentItem;
        TenantInfo _SeletedItem;
        DateTime _dateFilter;
        ObservableCollection<TenantInfo> _showTenantList;

        public ShowReceiptViewModel(Window parentWindow)
        {
            _parentWindow = parentWindow;
            _parentWindow.Closed += new EventHandler(OnWindowClose);
            // PreviewKeyDown tunnels down from the window, so Escape is caught here even while a
            // child control has focus.
            _parentWindow.PreviewKeyDown += new KeyEventHandler(HandleEsc);
            DeleteCommand = new DelegateCommand(OnDeleteItem);
            ViewCommand = new DelegateCommand(OnViewItem);
            SendEmailCommand = new DelegateCommand(OnSendEmail);
            // This must come before DateFilter is set below, because that setter filters
            // TenantList at once.
            TenantList = RentReceiptHelper.Instance.TenantList;
            _deletedItemsList = new List<long>();
            // The setter runs with CurrentItem still 0, so it reads TenantList but not
            // AccountNames, which is not built yet. The value equals the default, so no tracking
            // event fires.
            DateFilter = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            HelpCommand = new DelegateCommand(OnHelpCommand);
            // Returns at once. OwnerEmail stays null until the background lookup finishes, and the
            // command handlers check for that.
            GetOwnerEmailAddress();
            UpdateUIControls();
        }

        void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape closes the window, so OnWindowClose publishes the deleted list.
                _parentWindow.Close();
            }
        }


        void FillAccountComboBox() 
        {  
            // Two containers make one item list: the first holds only the All Properties text and
            // the second the distinct property tags, so combo index n maps to tag n - 1.
            CollectionContainer allPropertiesCollection = new CollectionContainer();
            ObservableCollection<string> allPropertiesList = new ObservableCollection<string>();
            allPropertiesList.Add(RentReceiptResource.AllProperties);
            allPropertiesCollection.Collection = allPropertiesList;
            CollectionContainer collectionContainer = new CollectionContainer();
            // This is a snapshot taken with ToList. Only this method builds it, and only
            // UpdateUIControls calls this method.
            collectionContainer.Collection = this.TenantList.Select(x => x.PropertyTagName).Distinct().ToList();
            CompositeCollection cc = new CompositeCollection();
            cc.Add(allPropertiesCollection);
            cc.Add(collectionContainer);
            AccountNames = cc;              
        }

        void FillRentReceiptList(int _currentItem)
        {
            // Check the full list and collect the transaction details based on the filter selected.
            if (_currentItem > 0)
            {
                // j counts tags while the All Properties entry is skipped. With tags "A" and "B",
                // index 2 gives i = 1 and selects "B". An index past the last tag matches nothing
                // and leaves ShowTenantList unchanged.
                int i = _currentItem - 1;
                foreach (object item in this.AccountNames)
                {
                    if (item is CollectionContainer)
                    {
                        int j = 0;
                        foreach (object subitm in (item as CollectionContainer).Collection)
                        {
                            if (string.Compare(subitm.ToString(), RentReceiptResource.AllProperties) != 0)
                            {
                                if (j == i)
                                {
                                    DateTime validate;

                                    // TryParse runs first, so the && stops before
                                    // Convert.ToDateTime for text it cannot parse, and such
                                    // receipts are dropped. A rent-till date equal to DateFilter
                                    // is kept, because CompareTo returns 0.
                                    List<TenantInfo> filteredTenantList = (from x in this.TenantList
                                                                           where (x.PropertyTagName.Equals(subitm.ToString())
                                                                           && DateTime.TryParse(x.DateRentTill, out validate)
                                                                           && Convert.ToDateTime(x.DateRentTill).CompareTo(DateFilter) >= 0)
                                                                           select x).ToList<TenantInfo>();
                                    // A new collection is created each time, so the setter raises
                                    // PropertyChanged and the bound list refreshes.
                                    ShowTenantList = new ObservableCollection<TenantInfo>(filteredTenantList);
                                }
                                j++;
                            }
                        }
                    }
                }
            }
            else
            {
                // Index 0, or any negative value, shows every receipt that passes the date filter,
                // whatever its property.
                DateTime validate;
                //check the full list and collect the transaction details based on the filter selected.
                List<TenantInfo> _selectedTenantList = (from x in this.TenantList where (DateTime.TryParse(x.DateRentTill, out validate) && (Convert.ToDateTime(x.DateRentTill).CompareTo(DateFilter) >= 0)) 
                                                        select x).ToList<TenantInfo>();
                ShowTenantList = new ObservableCollection<TenantInfo>(_selectedTenantList);
            }
        }

        void UpdateUIControls()
        {
            // The choices must exist first, because a nonzero index is resolved against
            // AccountNames.
            FillAccountComboBox();
            //Filling by default all account
            FillRentReceiptList(_currentItem); 
        }

        /// <summary>
        /// Hands the IDs of deleted receipts to the helper.
        /// </summary>
        void OnWindowClose(object sender, EventArgs e)
        {
            // Every close path runs this, including Escape and the close after the last deletion,
            // so those IDs are handed over too.
            RentReceiptHelper.Instance.DeletedItemList = _deletedItemsList;
        }

        #region Command Handler

        private void OnViewItem()
        {
            if (_SeletedItem == null)
                return;
            // The helper's current signature replaces whatever signature the receipt carried,
            // before the preview renders it.
            if (RentReceiptHelper.Instance.SignatureData != null)
            {
                _SeletedItem.Signature = RentReceiptHelper.Instance.SignatureData;               
            }
            if (!string.IsNullOrEmpty(OwnerEmail))
            {
                RentReceiptHelper.Instance.OwnerEmailAdress = OwnerEmail;
            }
            RentReceiptHelper.Instance.PrintPreview(_SeletedItem);
            // OwnerEmailAdress is set only for the length of the preview and cleared right after,
            // so it is not left set for later calls.
            RentReceiptHelper.Instance.OwnerEmailAdress = null;
            UtilityClass.TrackEvent("RentReceipt:Preview;Source:ViewRentReceipt");    
        }
        private void OnSendEmail()
        {
            if (_SeletedItem != null && RentReceiptHelper.Instance.SignatureData != null)
            {
                _SeletedItem.Signature = RentReceiptHelper.Instance.SignatureData;                
            }

            if (!string.IsNullOrEmpty(OwnerEmail))
            {
                RentReceiptHelper.Instance.OwnerEmailAdress = OwnerEmail;
            }

            // The signature assignment above is guarded by the same null check.
            if (_SeletedItem != null)
            {
                string fromEmail = string.Empty;
                // Stays empty unless an owner email reached the helper, as when OwnerEmail is
                // still null because the lookup has not finished.
                if (!String.IsNullOrEmpty(RentReceiptHelper.Instance.OwnerEmailAdress))
                    fromEmail = RentReceiptHelper.Instance.OwnerEmailAdress;

                string toEmail = string.Empty;
                if (!String.IsNullOrEmpty(_SeletedItem.TenantEmail))
                    toEmail = _SeletedItem.TenantEmail;

                EmailRequest emailRequest = new EmailRequest();
                emailRequest.ToEmail = toEmail;
                emailRequest.ToName = _SeletedItem.TenantName;
                emailRequest.FromEmail = fromEmail;
                // ReceiverAddress, SenderAddress and PropertyAddress are all dereferenced below
                // without checks, so each must be set on the selected receipt.
                emailRequest.FromName = _SeletedItem.ReceiverAddress.Name;
                emailRequest.Subject = _SeletedItem.TenantName + ": Rent Receipt";
                emailRequest.EmailBody = RentReceiptResource.RentEmailContent;

                StringBuilder body = new StringBuilder();
                body.Append("<html><head></head><body>");

                // Receipts in ShowTenantList passed DateTime.TryParse on this field in the current
                // culture, so for those this conversion does not throw. ToShortDateString also
                // follows the current culture.
                DateTime rentTillDate = Convert.ToDateTime(_SeletedItem.DateRentTill);
                string shortDate = rentTillDate.ToShortDateString();
                // The template receives 20 arguments, indexes 0 to 19, so any index above 19 in
                // the resource makes string.Format throw. Each text value is HTML-encoded so that
                // < or & in names does not break the markup; ModeOfPayment is the only value
                // passed unencoded.
                string content = string.Format(RentReceiptResource.RentEmailContent, WebUtility.HtmlEncode(_SeletedItem.ReceiverAddress.Name),
                WebUtility.HtmlEncode(_SeletedItem.ReceiverAddress.PhoneNumber),
                WebUtility.HtmlEncode(_SeletedItem.ReceiverAddress.Street),
                WebUtility.HtmlEncode(_SeletedItem.ReceiverAddress.City),
                WebUtility.HtmlEncode(_SeletedItem.ReceiverAddress.State + " " + _SeletedItem.ReceiverAddress.ZipCode),
                WebUtility.HtmlEncode(_SeletedItem.TenantName),
                WebUtility.HtmlEncode(_SeletedItem.SenderAddress.PhoneNumber),
                WebUtility.HtmlEncode(_SeletedItem.SenderAddress.Street),
                WebUtility.HtmlEncode(_SeletedItem.SenderAddress.City),
                WebUtility.HtmlEncode(_SeletedItem.SenderAddress.State + " " + _SeletedItem.SenderAddress.ZipCode),
                WebUtility.HtmlEncode(AmountDue), WebUtility.HtmlEncode(AmountPaid),
                WebUtility.HtmlEncode(Balance),
                WebUtility.HtmlEncode(_SeletedItem.PropertyAddress.Street),
                WebUtility.HtmlEncode(_SeletedItem.PropertyAddress.City),
                WebUtility.HtmlEncode(_SeletedItem.PropertyAddress.State + " " + _SeletedItem.PropertyAddress.ZipCode),
                WebUtility.HtmlEncode(shortDate),
                _SeletedItem.ModeOfPayment,
                WebUtility.HtmlEncode(_SeletedItem.ModeOfPayementText),
                WebUtility.HtmlEncode(_SeletedItem.MessageToTenant));

                body.Append(content);
                // If both flags are set, the image wins, because UseText is checked only when
                // UseImage is false.
                if (_SeletedItem.Signature != null)
                {
                    if (_SeletedItem.Signature.UseImage)
                    {
                        if (!String.IsNullOrEmpty(_SeletedItem.Signature.CloudLocation))
                        {
                            string filename = _SeletedItem.Signature.CloudLocation;
                            if (!string.IsNullOrEmpty(filename))
                            {
                                string strSign = "<br><p><img width=150 height=40 src=\"{0}\"></p>";
                                body.Append(String.Format(strSign, WebUtility.HtmlEncode(filename)));
                            }
                        }
                    }
                    else if (_SeletedItem.Signature.UseText)
                    {
                        // The font name goes inside a style attribute and the text inside a span,
                        // and both are HTML-encoded.
                        string strSign = "<br><p><span style='font-size:10.0pt;font-family:{0},sans-serif'>{1}</span></p>";
                        body.Append(String.Format(strSign, WebUtility.HtmlEncode(_SeletedItem.Signature.FontName), WebUtility.HtmlEncode(_SeletedItem.Signature.SignatureText)));

                    }
                }
                body.Append("</body></html>");
                emailRequest.EmailBody = body.ToString();
                string jsonRequest = JsonConvert.SerializeObject(emailRequest);


                EmailNotificationManager emailManager = new EmailNotificationManager();
                string _response = string.Empty;
                // The request goes out as JSON, and the reply comes back through the out string,
                // where it is read as an EmailRequestResponse.
                bool success = ((INotificationManager)emailManager).SendNotification(jsonRequest, true, out _response);
                EmailRequestResponse response = JsonConvert.DeserializeObject<EmailRequestResponse>(_response);
                string error = "Failed";
                if (response != null && !String.IsNullOrEmpty(response.Canceled))
                {
                    error = response.Canceled;
                }
                // Tracked outcome: "Success" when the send succeeds, otherwise the response's
                // Canceled text if present, else "Failed".
                string successOrError = (success == true) ? "Success" : error;

                UtilityClass.TrackEvent("RentReceipt:SendEmail;Source:ViewRentReceipt;Sent:" + successOrError);
            }
            RentReceiptHelper.Instance.OwnerEmailAdress = null;
        }

        private void OnHelpCommand()
        {
            IQWAppManager appMgr = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            appMgr.OpenHelp(Help.IDH_RPM_TASK_GenerateRentReceipt);
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Null when nothing is selected or when both amounts are empty. Otherwise it is due minus
        /// paid: for example, 500 due and 350 paid give 150, which UtilityClass formats with a
        /// currency symbol. If only one amount is empty, UtilityClass still parses both.
        /// </summary>
        public string Balance
        {
            get
            {
                string balance = null;
                if (SeletedItem != null)
                {
                    if (!(String.IsNullOrEmpty(SeletedItem.AmountPaid) && String.IsNullOrEmpty(SeletedItem.AmountDue)) )
                    {
                        double amountDueFromTheAccout = UtilityClass.GetAmountWithoutCurrencySymbol(SeletedItem.AmountDue);
                        double amountPaid = UtilityClass.GetAmountWithoutCurrencySymbol(SeletedItem.AmountPaid);
                        balance = UtilityClass.GetAmountWithCurrencySymbol(amountDueFromTheAccout - amountPaid);
                    }
                }
                return balance;
            }
        }

        /// <summary>
        /// Reads _SeletedItem without a null check, so it is valid only while an item is selected;
        /// OnSendEmail reads it inside its selection check.
        /// </summary>
        public string AmountDue
        {
            get { return UtilityClass.GetAmountWithCurrencySymbol(_SeletedItem.AmountDue); }
        }

        public string AmountPaid
        {
            get { return UtilityClass.GetAmountWithCurrencySymbol(_SeletedItem.AmountPaid); }
        }

        private void OnDeleteItem()
        {
            if (_SeletedItem != null)
            {
                IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");

                MessageBoxResult result = UtilityClass.ShowErrorMessage(RentReceiptResource.DeleteConfirmation, MessageBoxButton.YesNo, MessageBoxImage.Question);
                // Only a Yes answer removes the receipt, and its ID is recorded only if Remove
                // found it in TenantList. The list is then refiltered with the current choices.
                // The window closes, handing the IDs over, only when TenantList is empty; a filter
                // that merely shows nothing keeps it open.
                if (result == MessageBoxResult.Yes)
                {
                    //remove the item from the list
                    if (TenantList.Remove(_SeletedItem))
                    {
                        // track the deleted list.
                        _deletedItemsList.Add(_SeletedItem.TransactionID);
                        // Update the list after the delete
                        if (TenantList.Count > 0)
                            FillRentReceiptList(_currentItem);
                        else
                            _parentWindow.Close();
                    }
                }
            }
        }

        void GetOwnerEmailAddress()
        {
            // DoWork runs on a thread-pool thread, and nothing waits for it or handles its
            // completion.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += GetOwnerEmailAddress_DoWork;
            worker.RunWorkerAsync();
        }

        void GetOwnerEmailAddress_DoWork(object sender, DoWorkEventArgs e)
        {
            UserProfileManager.RestClient.RequestObjects.UserProfileInformation userProfileInfo = new UserProfileManager.RestClient.RequestObjects.UserProfileInformation();
            bool success = new UPSRestClientService().GetUserProfileInformationRequest(out userProfileInfo);
            // If the call fails, OwnerEmail stays null; if it succeeds without EmailInfo,
            // OwnerEmail becomes empty. In both cases the command handlers skip setting the
            // helper's owner email.
            if( success && userProfileInfo != null )
            {
                if( userProfileInfo.EmailInfo != null )
                {
                    OwnerEmail = userProfileInfo.EmailInfo.Address;
                }else
                    OwnerEmail = string.Empty;
            }
        }
        #endregion

        #region Properties

        public int CurrentItem
        {
            get { return _currentItem; }
            // Every set refilters and records a tracking event, even when index 0 is chosen again.
            set
            {
                _currentItem = value;
                FillRentReceiptList(_currentItem);
                //track render receipt report filtered by account name
                UtilityClass.TrackEvent("RentReceipt:ViewRentRecipt;SelectProperty:Y");
            }
        }

        public ObservableCollection<TenantInfo> ShowTenantList
        {
            get { return _showTenantList; }
            set 
            {
                _showTenantList = value;
                RaisePropertyChanged("ShowTenantList");
            }
        }
        /// <summary>
        /// A plain auto-property with no change notification; it is the collection that
        /// OnDeleteItem removes from.
        /// </summary>
        public ObservableCollection<TenantInfo> TenantList
        { get; set; }

        public TenantInfo SeletedItem
        {
            get { return _SeletedItem; }
            // Raises no change notification, either for this property or for Balance, AmountDue
            // and AmountPaid, which derive from it.
            set
            {
                _SeletedItem = value ;
            }
        }

        public CompositeCollection AccountNames
        { get; set; }

        public DateTime DateFilter
        {
            get { return _dateFilter; }
            set
            {
                _dateFilter = value;
                RaisePropertyChanged("DateFilter");
                FillRentReceiptList(CurrentItem);

                // The default is the first day of the current month, read when the value is set.
                // So picking the 15th records a tracking event, while picking the 1st again does
                // not.
                DateTime _DateFilter = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                //check and track if filter is changed from default.
                if (_DateFilter.CompareTo(_dateFilter) != 0)
                {
                    UtilityClass.TrackEvent("RentReceipt:ViewRentRecipt;DateRangeChanged:Y");
                }
            }
        }

        public DelegateCommand DeleteCommand { get; set; }
        public DelegateCommand ViewCommand { get; set; }
        public DelegateCommand SendEmailCommand { get; set; }
        public DelegateCommand HelpCommand { get; set; }
        /// <summary>
        /// Written from the BackgroundWorker thread in GetOwnerEmailAddress_DoWork and read on the
        /// UI thread by the command handlers.
        /// </summary>
        public string OwnerEmail { get; set; }
        #endregion
    }
}
