namespace EvmeFen.NotificationManager.NotificationPreview.ViewModel
{
    using EvmeFen.Common;
    using EvmeFen.NotificationManager.NotificationPreview.Resource;
    using EvmeFen.NotificationManager.NotificationPreview.Views;
    using Intuit.Dalvevik.Quicken.Interface.Commanding;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Data;
    using UserProfileManager.RestClient;
    using UserProfileManager.RestClient.RequestObjects;

    /// <summary>
    /// Class EmailIdSelectionPopUpVM.
    /// </summary>
    public class EmailIdSelectionPopUpVM : NavigationVm
    {
        /// <summary>
        /// Notification Preview view model singleton.
        /// </summary>
        private NotificationPreviewVM notificationPreviewVM;

        /// <summary>
        /// UPS rest client service class .
        /// </summary>
        private UPSRestClientService upsRestClientService;

        /// <summary>
        /// Index of currently selected item.
        /// </summary>
        private int selectedIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="EmailIdSelectionPopUpVM" /> class.
        /// </summary>
        /// <param name="notifPreviewVM">The notif preview view model.</param>
        public EmailIdSelectionPopUpVM(NotificationPreviewVM notifPreviewVM)
        {
            this.AddEmailCommand = new DelegateCommand(this.OnAddEmailCommand);
            this.DeleteEmailCommand = new DelegateCommand(this.OnDeleteEmailCommand);
            this.RefreshCommand = new DelegateCommand(this.OnRefreshCommand);

            this.EmailInfoList = new List<EmailInformation>();
            this.upsRestClientService = new UPSRestClientService();
            this.ToolTipSelectedItem = new EmailInformation();
            this.notificationPreviewVM = notifPreviewVM;
            // The list is filled before the view is built, so the first view already wraps the
            // loaded entries.
            this.UpdateEmailInformation();
            // The view wraps this same list instance, so later Clear and Add calls change what it
            // exposes. It is still rebuilt on refresh because a plain List raises no change
            // notifications.
            this.EmailIdItemList = new ListCollectionView(this.EmailInfoList);
        }

        #region DelegateCommand

        /// <summary>
        /// Gets or sets Add email delegate command.
        /// </summary>
        /// <value>Add email delegate command object.</value>
        public DelegateCommand AddEmailCommand { get; set; }

        /// <summary>
        /// Gets or sets Delete Email delegate Command.
        /// </summary>
        /// <value>Delete email delegate command object.</value>
        public DelegateCommand DeleteEmailCommand { get; set; }

        /// <summary>
        /// Gets or sets Refresh delegate command Object.
        /// </summary>
        public DelegateCommand RefreshCommand { get; set; }

        /// <summary>
        /// Gets or sets Email Information List.
        /// </summary>
        public List<EmailInformation> EmailInfoList { get; set; }

        /// <summary>
        /// Gets or sets email item list.
        /// </summary>
        /// <value>The email item list.</value>
        public ICollectionView EmailIdItemList { get; set; }

        /// <summary>
        /// Gets or sets the selection index.
        /// </summary>
        /// <value>The selection index.</value>
        public int SelectionIndex
        {
            get
            {
                return this.selectedIndex;
            }

            set
            {
                this.selectedIndex = value;
                this.RaisePropertyChanged(() => this.SelectionIndex);
            }
        }

        /// <summary>
        /// Gets or sets the selected email information.
        /// </summary>
        /// <value>The selected email information.</value>
        public EmailInformation SelectedEmailInformation { get; set; }

        /// <summary>
        /// Gets or sets the tool tip selected item.
        /// </summary>
        /// <value>The tool tip selected item.</value>
        public EmailInformation ToolTipSelectedItem { get; set; }

        /// <summary>
        /// Gets or sets the email preview window.
        /// </summary>
        /// <value>The email preview window.</value>
        public Window EmailPreviewWindow { get; set; }
 
        #endregion
        #region private_methods

        /// <summary>
        /// This method updates Email Information list with data received from REST service call.
        /// Status for an email verified or unverified is decided in this method and respective image displayed as icon.
        /// The email information list is then reversed.
        /// </summary>
        private void UpdateEmailInformation()
        {
            this.EmailInfoList.Clear();
            // The list is cleared before the service call, so a null response leaves it empty
            // rather than holding stale entries.
            UserEmailInformation emailInfoList = this.upsRestClientService.GetAllEmailIdsOfUser();
            if (emailInfoList != null)
            {
                if (emailInfoList.EmailList != null && emailInfoList.EmailList.Count > 0)
                {
                    foreach (UserProfileManager.RestClient.RequestObjects.EmailInformation item in emailInfoList.EmailList)
                    {
                        EmailInformation emailInfo = new EmailInformation();
                        emailInfo.Address = item.Address;
                        emailInfo.ID = item.ID;

                        if (item.Verified)
                        {
                            emailInfo.Status = NotificationPreviewResource.EmailAddressVerified;
                            emailInfo.StatusImage = "../../../Common/Resources/Images/Email_verified.png";
                        }
                        else
                        {
                            emailInfo.Status = NotificationPreviewResource.EmailAddressUnverified;
                            emailInfo.StatusImage = "../../../Common/Resources/Images/Email_unverified.png";
                        }

                        // Primary overrides the status text only. The icon keeps the verified or
                        // unverified image chosen above.
                        if (item.Primary)
                        {
                            emailInfo.Status = NotificationPreviewResource.EmailAddressPrimary;
                        }

                        // The flag is stored separately so deletion can tell a primary address
                        // apart even though Status now holds display text.
                        emailInfo.Primary = item.Primary;
                        this.EmailInfoList.Add(emailInfo);
                    }
                }

                // Reversal happens only when the service returned a response. The last address the
                // service sent becomes index 0, which the delete path and the refresh selection
                // rely on. For example, a service order of A, B, C shows as C, B, A.
                this.EmailInfoList.Reverse();
            }
        }

        /// <summary>
        /// This method opens up AddEmail pop upp view.
        /// After performing any add operation in pop up view, this method refreshes email Information data.
        /// </summary>
        public void OnAddEmailCommand()
        {
            AddEmail addEmailView = new AddEmail { Owner = this.EmailPreviewWindow };
            bool? dialogValue = addEmailView.ShowDialog();
            // A null or false dialog result means the user cancelled, and the list is left as it
            // was.
            if (dialogValue.HasValue && dialogValue.Value)
            {
                this.OnRefreshCommand();
            }
        }

        /// <summary>
        /// This method opens up a message window to decide whether to go ahead with the delete operation or not.
        /// As per User's response we call necessary functions like deleting of Email Id and update of earlier and new "From" Email.
        /// </summary>
        public void OnDeleteEmailCommand()
        {
            if (this.SelectedEmailInformation != null)
            {
                // If a selected email address is primary, user is informed about this and user should change primary email address.
                // This is specially designed since we need atleast one primary email.
                EmailMessage emailMessage;
                if (this.SelectedEmailInformation.Primary)
                {
                    emailMessage = new EmailMessage(EmailMessage.MessageType.InfoMessage, this.SelectedEmailInformation.Address, this.EmailPreviewWindow);
                }
                else
                {
                    emailMessage = new EmailMessage(EmailMessage.MessageType.WariningMessage, this.SelectedEmailInformation.Address, this.EmailPreviewWindow);
                }

                bool? dialogResult = emailMessage.ShowDialog();
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    // The refresh must follow the delete so the check below sees the list after
                    // removal.
                    this.upsRestClientService.DeleteSecondaryEmailId(this.SelectedEmailInformation.ID);
                    this.OnRefreshCommand();
                    
                    // If primary email id is first in the list, it becomes the 'From' email address.
                    if (this.EmailInfoList.Count > 0 && this.EmailInfoList[0].Primary)
                    {
                        this.notificationPreviewVM.EmailFrom = this.EmailInfoList[0].Address;
                        // The sender is persisted after the view model property is set, so the
                        // stored value matches what is shown.
                        this.notificationPreviewVM.StoreFromEmailIdToDB();
                    }
                    
                    // The selection moves from the index 0 set by the refresh to the sender
                    // address's position.
                    this.SelectionIndex = this.GetEmailAddressIndex();
                    this.RaisePropertyChanged(() => this.SelectionIndex);
                }
            }
        }

        /// <summary>
        /// This method updates the Email Information data.
        /// </summary>
        public void OnRefreshCommand()
        {
            this.UpdateEmailInformation();
            // A new view is assigned so the raised EmailIdItemList change makes bindings pick up
            // the reloaded list.
            this.EmailIdItemList = new ListCollectionView(this.EmailInfoList);

            // Setting the selection index of email info list and raising property change.
            this.SelectionIndex = 0;
            this.RaisePropertyChanged(() => this.SelectionIndex);

            // Raising property change of email info liat in case we have a new email added.
            this.RaisePropertyChanged(() => this.EmailIdItemList);
        }
 
        #endregion

        /// <summary>
        /// This method sends verification mail for seleceted Email Information.
        /// </summary>
        /// <returns><c>true</c> if operation is done successfully, <c>false</c> otherwise.</returns>
        public bool ReSendVerificationMail()
        {
            bool reSendMail = false;
            // Without a hovered item or a service instance, no mail is sent and false is returned.
            if (this.ToolTipSelectedItem != null && this.upsRestClientService != null)
            {
                reSendMail = this.upsRestClientService.SendVerificationMail(this.ToolTipSelectedItem.ID);
            }
            return reSendMail;
        }

        /// <summary>
        /// This function returns the index of From Email Address.
        /// </summary>
        /// <returns>Returns the Index of From Email address.</returns>
        public int GetEmailAddressIndex()
        {
            // Starting at -1 makes the counter equal each item's zero-based index after the
            // increment. An empty list returns -1.
            int selectedItemIndex = -1;
            if (this.EmailInfoList != null && this.EmailInfoList.Count > 0)
            {
                foreach (EmailInformation item in this.EmailInfoList)
                {
                    selectedItemIndex++;
                    // The comparison uses exact string equality, so a difference in letter case
                    // does not match.
                    if (item.Address == this.notificationPreviewVM.EmailFrom)
                    {
                        return selectedItemIndex;
                    }
                }
            }
            return selectedItemIndex;
        }
    }
}
