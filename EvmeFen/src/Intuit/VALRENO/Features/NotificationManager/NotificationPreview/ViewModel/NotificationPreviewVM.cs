/*
 * Backs an email preview dialog. The constructor fills the editable sender, recipients, subject
 * and body from the static EmailRequest and StoredEmailInfo, so both must be set before
 * construction. On the send command, CanSendMail validates sender, recipients and subject. If they
 * pass, any attachment is uploaded, and the edited values and the browser's rendered body HTML are
 * written back into the shared EmailRequest. Sender and recipients are remembered in
 * StoredEmailInfo, and the modal window closes with DialogResult true. Recipients are held as
 * semicolon-joined text and split into arrays on demand. PayPal setup dialogs write their URL into
 * the static EmailRequestResponse.
 */
using EvmeFen.WebLinks.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvmeFen.Common;
using EvmeFen.Common.Utility;
using EvmeFen.DocumentUploadHandler.RequestObjects;
using EvmeFen.DocumentUploadHandler;
using EvmeFen.NotificationManager.Helper;
using EvmeFen.NotificationManager.NotificationPreview.Resource;
using EvmeFen.NotificationManager.RestClientService;
using EvmeFen.NotificationManager.RestClientService.RequestObjects;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using EvmeFen.NotificationManager.NotificationPreview.Views;
using EvmeFen.WebLinks;
using EvmeFen.WebLinks.Views;
using Intuit.Dalvevik.Quicken.Interface.App;
using Newtonsoft.Json;
using mshtml;


namespace EvmeFen.NotificationManager.NotificationPreview.ViewModel
{
    public partial class NotificationPreviewVM : NavigationVm
    {
        /// <summary>
        /// Static, so the request object outlives this view model; the constructor reads it and
        /// must find it non-null, and the send path writes the edited fields and body back into
        /// this same object.
        /// </summary>
        private static EmailRequest emailRequest;
        /// <summary>
        /// Remembered sender, subject and address slots kept across dialogs; it must be set before
        /// construction because UpdateWithStoredEmailInfo reads it without a null check, while
        /// StoreEmailInfo creates one when it is null.
        /// </summary>
        private static Email_StoredInfo storedEmailInfo;
        /// <summary>
        /// Created once for the process, so a payment URL chosen in the PayPal dialogs stays here
        /// after this window closes; the constructor overwrites the URL from the request whenever
        /// payment is shown.
        /// </summary>
        private static EmailRequestResponse emailResponse = new EmailRequestResponse();

        /// <summary>
        /// Called by IsPaymentLinkChecked so the displayed document can mirror edits made to
        /// EmailBody: on insert the arguments are the table end tag, that tag followed by the link,
        /// and false; on removal they are an empty string, the link's element id, and true.
        /// </summary>
        public delegate void PaymentLinkSelected(string sourceString, string destinationString, bool deleteElement);
        public PaymentLinkSelected UpdatePaymentLink;

        private string emailFrom;
        private string emailTo;
        private string emailCc;
        private string emailBcc;
        private string emailSubject;
        private string emailBody;
        private string _fromErrorMessage;
        private bool _errorExists_From;
        private string _toErrorMessage;
        private bool _errorExists_To;
        private string _ccErrorMessage;
        private bool _errorExists_Cc;
        private string _bccErrorMessage;
        private bool _errorExists_Bcc; 
        private string _subjectErrorMessage;
        private bool _errorExists_Subject;
        private bool _paymentSetupCompleted;

        private bool _isPaymentLinkChecked;
        private bool _paymentBannerRequired;
        private bool _isdefaultSubjectChecked;
        /// <summary>
        /// The subject the request carried at construction; EmailSubject compares against it to
        /// tell whether the default subject is in use.
        /// </summary>
        private string _defaultSubject;

        public static EmailRequest EmailRequest
        {
            get { return emailRequest; }
            set { emailRequest = value; }
        }

        public static Email_StoredInfo StoredEmailInfo
        {
            get { return storedEmailInfo; }
            set { storedEmailInfo = value; }
        }

        public DelegateCommand<object> NavigateToSendMail { get; set; }
        public DelegateCommand OpenAttachment { get; private set; }
        public Visibility HasAttachment { get; private set; }
        public Visibility HasPayment { get; private set; }
        public Visibility IsInvoice { get; private set; }
        public string FilePathName { get; private set; }
        public bool IsCheckedAttach { get; set; }
        public bool IsSendCopyChecked { get; set; }
        /// <summary>
        /// Checking loads the request's original subject and unchecking loads
        /// StoredEmailInfo.Subject; because the EmailSubject setter clears this flag whenever the
        /// subject differs from the default, a manual edit in the subject box unticks it too.
        /// </summary>
        public bool IsDefaultSubjectChecked
        {
            get
            {
                return _isdefaultSubjectChecked;
            }
            set
            {
                _isdefaultSubjectChecked = value;
                if (_isdefaultSubjectChecked)
                {
                    EmailSubject = _defaultSubject;
                }
                else
                {
                    EmailSubject = StoredEmailInfo.Subject;
                }
                this.RaisePropertyChanged(() => EmailSubject);
            }
        }
        /// <summary>
        /// Inserts or removes the PayPal anchor in EmailBody, using the element id as the marker of
        /// whether it is already present, so checking twice never adds a second copy. The body is
        /// edited only when UpdatePaymentLink is set; the flag itself is stored either way.
        /// </summary>
        public bool IsPaymentLinkChecked
        {
            get
            {
                return _isPaymentLinkChecked;
            }
            set
            {        
                _isPaymentLinkChecked = value;

                // Built identically for insertion and removal, so the removal branch can match the
                // exact text that was inserted.
                string Paypal_link_with_id = string.Format(NotificationPreviewResource.PayPal_Link, StringConstants.PaymenthtmlElementID, StringConstants.PaymentURL);

                if (_isPaymentLinkChecked && (UpdatePaymentLink != null) && (!EmailBody.Contains(StringConstants.PaymenthtmlElementID)))
                {
                    // string.Replace acts on every end tag, so a body with two tables receives the
                    // link after each of them, and a body without a table is left unchanged.
                    EmailBody = EmailBody.Replace("</table>", "</table>" + Paypal_link_with_id);
                    UpdatePaymentLink("</table>", "</table>" + Paypal_link_with_id, false);
                }
                else if (!_isPaymentLinkChecked && (UpdatePaymentLink != null) && (EmailBody.Contains(StringConstants.PaymenthtmlElementID)))
                {
                    // Removal matches the formatted link text exactly, while the view is given
                    // only the element id and the delete flag.
                    EmailBody = EmailBody.Replace(Paypal_link_with_id, "");
                    UpdatePaymentLink(""
                        , StringConstants.PaymenthtmlElementID, true);
                }
            }
        }

        public string EmailFrom
        {
            get { return emailFrom; }
            set
            {
                emailFrom = value;
                this.RaisePropertyChanged(() => EmailFrom);
            }
        }

        public string EmailTo
        {
            get { return emailTo; }
            set
            {
                emailTo = value;
                this.RaisePropertyChanged(() => EmailTo);
            }
        }
        public string[] EmailToList
        {
            get
            {
                string[] EmailIDList = null;
                if (!string.IsNullOrEmpty(EmailTo))
                {
                    EmailIDList = EmailTo.Trim(';').Split(';');
                }
                return EmailIDList;
            }
            set
            {
                if (value != null)
                {
                    emailTo = string.Empty;
                    foreach (string email in value)
                    {
                        emailTo += email + ";";
                    }
                    emailTo = emailTo.TrimEnd(';');
                }
            }
        }
        public string EmailCc
        {
            get { return emailCc; }
            set
            {
                emailCc = value;
                this.RaisePropertyChanged(() => EmailCc);
            }
        }
        /// <summary>
        /// Same split and join rules as EmailToList, applied to EmailCc; the setter likewise raises
        /// no notification.
        /// </summary>
        public string[] EmailCcList
        {
            get
            {
                string[] EmailIDList = null;
                if (!string.IsNullOrEmpty(EmailCc))
                {
                    EmailIDList = EmailCc.Trim(';').Split(';');
                }
                return EmailIDList;
            }
            set
            {
                if (value != null)
                {
                    emailCc = string.Empty;
                    foreach (string email in value)
                    {
                        emailCc += email + ";";
                    }
                    emailCc = emailCc.TrimEnd(';');
                }
            }
        }
        public string EmailBcc
        {
            get { return emailBcc; }
            set
            {
                emailBcc = value;
                this.RaisePropertyChanged(() => EmailBcc);
            }
        }
        /// <summary>
        /// Same split and join rules as EmailToList, applied to EmailBcc.
        /// </summary>
        public string[] EmailBccList
        {
            get
            {
                string[] EmailIDList = null;
                if (!string.IsNullOrEmpty(EmailBcc))
                {
                    EmailIDList = EmailBcc.Trim(';').Split(';');
                }
                return EmailIDList;
            }
            set
            {
                if (value != null)
                {
                    emailBcc = string.Empty;
                    foreach (string email in value)
                    {
                        emailBcc += email + ";";
                    }
                    emailBcc = emailBcc.TrimEnd(';');
                }
            }
        }
        /// <summary>
        /// Any value other than the default subject clears the default-subject flag through its
        /// field, so the IsDefaultSubjectChecked setter and its subject reload are not re-entered.
        /// </summary>
        public string EmailSubject
        {
            get { return emailSubject; }
            set
            {
                emailSubject = value;
                if (value != _defaultSubject)
                {
                    _isdefaultSubjectChecked = false;
                    this.RaisePropertyChanged<bool>(() => IsDefaultSubjectChecked);
                }
                this.RaisePropertyChanged(() => EmailSubject);
            }
        }
        public string EmailBody
        {
            get { return emailBody; }
            set
            {
                emailBody = value;
                this.RaisePropertyChanged(() => EmailBody);
            }
        }

        /// <summary>
        /// The error messages and flags below raise no notification when set; CanSendMail sets them
        /// all and then raises every notification at once.
        /// </summary>
        public string FromErrorMessage
        {
            get
            {
                return _fromErrorMessage;
            }
            set
            {
                _fromErrorMessage = value;
            }
        }
        public string ToErrorMessage
        {
            get
            {
                return _toErrorMessage;
            }
            set
            {
                _toErrorMessage = value;
            }
        }
        public string CcErrorMessage
        {
            get
            {
                return _ccErrorMessage;
            }
            set
            {
                _ccErrorMessage = value;
            }
        }
        public string BccErrorMessage
        {
            get
            {
                return _bccErrorMessage;
            }
            set
            {
                _bccErrorMessage = value;
            }
        }
        public string SubjectErrorMessage
        {
            get
            {
                return _subjectErrorMessage;
            }
            set
            {
                _subjectErrorMessage = value;
            }
        }
        public bool ErrorExists_From
        {
            get
            {
                return _errorExists_From;
            }
            set
            {
                _errorExists_From = value;
            }
        }
        public bool ErrorExists_To
        {
            get
            {
                return _errorExists_To;
            }
            set
            {
                _errorExists_To = value;
            }
        }
        public bool ErrorExists_Cc
        {
            get
            {
                return _errorExists_Cc;
            }
            set
            {
                _errorExists_Cc = value;
            }
        }
        public bool ErrorExists_Bcc
        {
            get
            {
                return _errorExists_Bcc;
            }
            set
            {
                _errorExists_Bcc = value;
            }
        }
        public bool ErrorExists_Subject
        {
            get
            {
                return _errorExists_Subject;
            }
            set
            {
                _errorExists_Subject = value;
            }
        }

        public string EmailAttachName { get; private set; }
        /// <summary>
        /// Shared static response whose PaymentURL and DisplayText are filled by the constructor
        /// and the PayPal commands.
        /// </summary>
        public static EmailRequestResponse EmailRequestResponse
        {
            get
            {
                return emailResponse;
            }
        }

        /// <summary>
        /// True once a payment URL is known, either from the request or from the PayPal setup
        /// dialog.
        /// </summary>
        public bool PaymentSetupCompleted
        {
            get
            {
                return _paymentSetupCompleted;
            }
            set
            {
                _paymentSetupCompleted = value;
                this.RaisePropertyChanged(() => PaymentSetupCompleted);
            }
        }
        public bool PaymentBannerRequired
        {
            get
            {
                return _paymentBannerRequired;
            }
            set
            {
                _paymentBannerRequired = value;
                this.RaisePropertyChanged(() => PaymentBannerRequired);
            }
        }

        public DelegateCommand SetupPaypal { get; set; }
        public DelegateCommand EditPayment { get; set; }
        /// <summary>
        /// Returns this same instance, so payment controls bound through this property share its
        /// state.
        /// </summary>
        public NotificationPreviewVM PaymentControlVM
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// The static EmailRequest and StoredEmailInfo must both be non-null before this runs.
        /// </summary>
        public NotificationPreviewVM(Window mainModelWindow)
        {
            NavigateToSendMail = new DelegateCommand<object>(OnNavigateToSendMail);
            OpenAttachment = new DelegateCommand(OpenSupportWebsite);
            MainModalWindow = mainModelWindow;
            // Captured before UpdateWithStoredEmailInfo assigns EmailSubject, so assigning the
            // request's own subject there counts as the default.
            _defaultSubject = emailRequest.Subject;
            UpdateWithStoredEmailInfo();
            EmailTo = emailRequest.ToEmail;
            // The list setters turn the request's arrays into semicolon-joined text for the Cc and
            // Bcc boxes.
            EmailCcList = emailRequest.CcListEmail;
            EmailBccList = emailRequest.BccListEmail;
            EmailBody = emailRequest.EmailBody;
            HasAttachment = emailRequest.HasAttachment ? Visibility.Visible : Visibility.Collapsed;
            HasPayment = emailRequest.HasPayment ? Visibility.Visible : Visibility.Collapsed;
            // Case-sensitive match: only the exact text "Invoice" shows the invoice-only parts.
            IsInvoice = (string.Compare(emailRequest.DocumentType,"Invoice")==0) ? Visibility.Visible : Visibility.Collapsed;
            if (HasAttachment == Visibility.Visible)
            {
                FilePathName = emailRequest.FilePathName;
                IsCheckedAttach = true;
                // GetFileName falls back to the file name in FilePathName, so FilePathName must
                // already be assigned, as it is just above.
                if (string.IsNullOrEmpty(emailRequest.FileName))
                {
                     EmailAttachName = GetFileName(emailRequest.DocumentType);                    
                }
                else
                {
                    EmailAttachName = emailRequest.FileName;
                }
            }
            // SetupPaypal and EditPayment are created only here, so they remain null when the
            // request has no payment.
            if (HasPayment == Visibility.Visible)
            {
                PaymentBannerRequired = true;
                SetupPaypal = new DelegateCommand(OnSetupPaypal);
                EditPayment = new DelegateCommand(OnEditPayment);
                // Copies the request's URL over any URL left from an earlier dialog, even when the
                // request's URL is empty.
                emailResponse.PaymentURL =  emailRequest.PaymentURL;
                if (!string.IsNullOrEmpty(emailResponse.PaymentURL))
                {
                    PaymentSetupCompleted = true;
                }
                else
                {
                    PaymentSetupCompleted = false;
                }
            }

        }

        /// <summary>
        /// Opens the attachment file at FilePathName through the shell, so it appears in whatever
        /// program is associated with its type.
        /// </summary>
        private void OpenSupportWebsite()
        {
            System.Diagnostics.Process.Start(FilePathName);
        }

        /// <summary>
        /// Sends nothing itself: after validation it prepares the shared EmailRequest and closes
        /// the modal window with DialogResult true. The parameter must be the WebBrowser showing
        /// the message, because the body sent is that document's current body HTML rather than the
        /// EmailBody property.
        /// </summary>
        private void OnNavigateToSendMail(object ob)
        {
            if (CanSendMail())
            {
                // The wait cursor is restored on both exits after this point: the upload failure
                // return and the normal close.
                Mouse.OverrideCursor = Cursors.Wait;
                var webBrowser = (WebBrowser)ob;
                IHTMLDocument2 doc = (IHTMLDocument2)webBrowser.Document;

                // Upload runs only when the request has an attachment and the box is still ticked;
                // on failure the error is logged and shown, and the method returns before touching
                // the request, leaving the dialog open.
                if (emailRequest.HasAttachment && IsCheckedAttach)
                {
                    if (!UploadAttachment())
                    {
                        IErrorReport errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                        errorReport.LogData("NotificationPreviewVM::OnNavigateToSendMail: Failed to upload attachment while sending email");
                        Window ExportDialog = new CustomMessagebox(MessageType.Failure, StringConstants.Email_Attachment_Upload_Error);
                        if (ExportDialog != null)
                        {
                            UtilityClass.ShowDialog(ExportDialog);
                        }
                        Mouse.OverrideCursor = Cursors.Arrow;

                        return;
                    }
                }


                if (emailRequest.HasAttachment)
                {
                    // Records whether the user kept the attachment when one was offered.
                    UtilityClass.TrackEvent("SendEmail:Attachment;Attached:" + (IsCheckedAttach == true ? "True" : "False"));
                }

                emailRequest.FromEmail = emailFrom;
                // Recipients are passed through ToListEmail only, so the joined ToEmail text is
                // cleared.
                emailRequest.ToEmail = string.Empty;
                emailRequest.ToListEmail = EmailToList;
                emailRequest.CcListEmail = EmailCcList;
                if (IsSendCopyChecked)
                {
                    var bccListWithNewElement = new string[] { };
                    if (EmailBccList != null)
                    {
                        bccListWithNewElement = EmailBccList;
                    }
                    // Array.Resize copies into a new array, so the array returned by EmailBccList
                    // is not changed.
                    Array.Resize(ref bccListWithNewElement, bccListWithNewElement.Length + 1);
                    bccListWithNewElement[bccListWithNewElement.Length - 1] = emailFrom;
                    emailRequest.BccListEmail = bccListWithNewElement;
                }
                else
                {
                    emailRequest.BccListEmail = EmailBccList;
                }                
                emailRequest.Subject = emailSubject;
                // Taken from the browser document, so changes made to the displayed page are what
                // get sent.
                emailRequest.EmailBody = doc.body.innerHTML;
                // Runs after the request is updated; its failures are only logged and do not stop
                // the send.
                StoreEmailInfo();
                
                // Adds the rent amount to the payment URL: PaymentAmount "$1200.00" becomes
                // "&item_name=Rent&amount=1200.00". That text replaces the empty
                // "&item_name=&amount=" pair in the stored URL, and the URL then replaces every
                // occurrence of StringConstants.PaymentURL in the body. A stored URL without the
                // empty pair is used unchanged.
                if(IsPaymentLinkChecked)
                {
                    System.Text.StringBuilder intuitproduct;
                    intuitproduct = new System.Text.StringBuilder();
                    intuitproduct.Append("&item_name=Rent&amount=");
                    intuitproduct.Append(emailRequest.PaymentAmount.Trim('$'));
                    string url = emailResponse.PaymentURL.Replace("&item_name=&amount=", intuitproduct.ToString());
                    emailRequest.EmailBody = emailRequest.EmailBody.Replace(StringConstants.PaymentURL, url);
                }
                Mouse.OverrideCursor = Cursors.Arrow;
                // Only this path reports success to the caller; validation or upload failure
                // leaves the window open.
                MainModalWindow.DialogResult = true;
                MainModalWindow.Close();                
            }
        }


        /// <summary>
        /// Returns true only when UploadDocument returns a non-empty string. The request's
        /// Attachment list is then replaced by a single entry with the uploaded document id and
        /// size "original", discarding any earlier entries. The request's file name is passed to
        /// the service before the upload call.
        /// </summary>
        private bool UploadAttachment()
        {
            var result = false;

            var _uploadServiceInvoker = new DocumentUploadRestClientService();
            _uploadServiceInvoker.SetFileName(emailRequest.FileName);
            
            eDocumentType documentType = GetDocumentType();

            if (!string.IsNullOrEmpty(_uploadServiceInvoker.UploadDocument(emailRequest.FilePathName, documentType, "Attachment")))
            {
                var attachmentObject = new Attachment()
                    {
                        documentId = _uploadServiceInvoker.GetDocumentID(),
                        size = "original",
                };

                emailRequest.Attachment = new System.Collections.Generic.List<Attachment>();
                emailRequest.Attachment.Add(attachmentObject);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Every section runs even after an earlier one fails, so all fields show their errors
        /// together; each field gets at most one message because the loops stop at the first bad
        /// entry. Returns false when any error flag is set.
        /// </summary>
        private bool CanSendMail()
        {
            var result = true;
            
            #region From Validation

            FromErrorMessage = string.Empty;
            ErrorExists_From = false;

            // IsNullOrWhiteSpace already covers null and empty, so blank or all-space text gets
            // the empty-field message.
            if (string.IsNullOrEmpty(emailFrom) || string.IsNullOrWhiteSpace(emailFrom))
            {
                FromErrorMessage += StringConstants.Email_Error_Empty;
                ErrorExists_From = true;
            }
            else if (!new EmailAddressAttribute().IsValid(emailFrom))
            {
                // The whole From text is checked as one address, so several addresses here are
                // rejected.
                FromErrorMessage += StringConstants.Email_Error_NotEmailID;
                ErrorExists_From = true;
            }

            #endregion

            #region To Validation
            ToErrorMessage = string.Empty;
            ErrorExists_To = false;

            if (string.IsNullOrEmpty(emailTo) || string.IsNullOrWhiteSpace(emailTo))
            {
                ToErrorMessage += StringConstants.Email_Error_Empty;
                ErrorExists_To = true;
            }
            else
            {
                char[] toEmailIds = { ';', ' ' };
                foreach (string email in EmailToList)
                {
                    if (!string.IsNullOrWhiteSpace(email) && !string.IsNullOrEmpty(email)
                        && !(new System.ComponentModel.DataAnnotations.EmailAddressAttribute().IsValid(email.Trim(toEmailIds))))
                    {
                        int count = email.Count(x => x == '@');
                        ErrorExists_To = true;
                        if (count > 1)
                        {
                            ToErrorMessage += StringConstants.Email_Error_Format;
                            break;
                        }
                        else
                        {
                            ToErrorMessage += StringConstants.Email_Error_NotEmailID;
                            break;
                        }
                    }
                }                
            }

            #endregion

            #region Cc Validation

            CcErrorMessage = string.Empty;
            ErrorExists_Cc = false;

            // Cc is optional: empty text skips the check and leaves no error.
            if (!String.IsNullOrEmpty(EmailCc))
            {
                char[] ccEmailIds = { ';', ' ' };
                foreach (string email in EmailCcList)
                {
                    if (!string.IsNullOrWhiteSpace(email) && !string.IsNullOrEmpty(email)
                        && !(new System.ComponentModel.DataAnnotations.EmailAddressAttribute().IsValid(email.Trim(ccEmailIds))))
                    {
                        int count = email.Count(x => x == '@');
                        ErrorExists_Cc = true;
                        if (count > 1)
                        {
                            CcErrorMessage += StringConstants.Email_Error_Format;
                            break;
                        }
                        else
                        {
                            CcErrorMessage += StringConstants.Email_Error_NotEmailID;
                            break;
                        }
                    }
                }
            }

            #endregion

            #region Bcc Validation

            BccErrorMessage = string.Empty;
            ErrorExists_Bcc = false;

            // Bcc follows the same optional rules as Cc.
            if (!String.IsNullOrEmpty(EmailBcc))
            {
                char[] bccEmailIds = { ';', ' ' };
                foreach (string email in EmailBccList)
                {
                    if (!string.IsNullOrWhiteSpace(email) && !string.IsNullOrEmpty(email)
                        && !(new System.ComponentModel.DataAnnotations.EmailAddressAttribute().IsValid(email.Trim(bccEmailIds))))
                    {
                        int count = email.Count(x => x == '@');
                        ErrorExists_Bcc = true;
                        if (count > 1)
                        {
                            BccErrorMessage += StringConstants.Email_Error_Format;
                            break;
                        }
                        else
                        {
                            BccErrorMessage += StringConstants.Email_Error_NotEmailID;
                            break;
                        }
                    }
                }
            }

            #endregion

            #region Subject Validation
            SubjectErrorMessage = string.Empty;
            ErrorExists_Subject = false;

            // The subject is required; whitespace alone counts as empty.
            if (string.IsNullOrEmpty(emailSubject) || string.IsNullOrWhiteSpace(emailSubject))
            {
                SubjectErrorMessage += StringConstants.Email_Subject_Error_Empty;
                ErrorExists_Subject = true;
            }

            #endregion

            // Raised here because the error setters raise nothing themselves.
            this.RaisePropertyChanged(() => FromErrorMessage);
            this.RaisePropertyChanged(() => ErrorExists_From);
            this.RaisePropertyChanged(() => ToErrorMessage);
            this.RaisePropertyChanged(() => ErrorExists_To);
            this.RaisePropertyChanged(() => BccErrorMessage);
            this.RaisePropertyChanged(() => ErrorExists_Bcc);
            this.RaisePropertyChanged(() => CcErrorMessage);
            this.RaisePropertyChanged(() => ErrorExists_Cc);
            this.RaisePropertyChanged(() => SubjectErrorMessage);
            this.RaisePropertyChanged(() => ErrorExists_Subject);


            if (ErrorExists_From || ErrorExists_To || ErrorExists_Subject || ErrorExists_Bcc || ErrorExists_Cc)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Estimate, Credit and Invoice map to fixed PDF names, for example "Credit" gives "Credit
        /// Statement.pdf"; any other type, or none, uses the file name from FilePathName, so
        /// "C:\docs\r1.pdf" gives "r1.pdf".
        /// </summary>
        private string GetFileName(string documentType)
        {
            var name = string.Empty;
            if (!string.IsNullOrEmpty(documentType))
            {
                if (string.Compare(documentType, "Estimate") == 0)
                {
                    name = "Estimate.pdf";
                }
                else if (string.Compare(documentType, "Credit") == 0)
                {
                    name = "Credit Statement" + ".pdf";
                }
                else if (string.Compare(documentType, "Invoice") == 0)
                {
                    name = "Invoice.pdf";
                }
                else
                {
                    name = Path.GetFileName(FilePathName);
                }
            }
            else
            {
                name = Path.GetFileName(FilePathName);
            }
            return name;
        }

        /// <summary>
        /// Maps the request's document type for the upload service: Invoice to INVOICE, Credit to
        /// STATEMENT, Estimate to ESTIMATE, and anything else, including null or a different case
        /// such as "invoice", to OTHER.
        /// </summary>
        private eDocumentType GetDocumentType()
        {
            eDocumentType documentType = eDocumentType.OTHER;

            if (!string.IsNullOrEmpty(emailRequest.DocumentType))
            {
                if (emailRequest.DocumentType.CompareTo("Invoice") == 0)
                {
                    documentType = eDocumentType.INVOICE;
                }
                else if (string.Compare(emailRequest.DocumentType, "Credit") == 0)
                {
                    documentType = eDocumentType.STATEMENT;
                }
                else if (string.Compare(emailRequest.DocumentType, "Estimate") == 0)
                {
                    documentType = eDocumentType.ESTIMATE;
                }
            }
            return documentType;
        }

        /// <summary>
        /// The payment page edits paymentData in place; once its dialog closes, whatever URL it
        /// left, empty included, replaces the shared payment URL, and PaymentSetupCompleted follows
        /// whether that URL is empty.
        /// </summary>
        private void OnSetupPaypal()
        {  
            Window PaypalPage = null;
            PaymentData paymentData = new PaymentData();
            paymentData.PaymentURL = emailResponse.PaymentURL;
            PaypalPage = new PaymentLinkPage_RentReminder(paymentData);
            if (PaypalPage != null)
            {
                UtilityClass.ShowDialog(PaypalPage);
            }
            emailResponse.PaymentURL = paymentData.PaymentURL;
            emailResponse.DisplayText = "Pay with PayPal";
            PaymentSetupCompleted = string.IsNullOrEmpty(paymentData.PaymentURL) ? false : true;
        }

        /// <summary>
        /// Runs the same steps as OnSetupPaypal, starting the page from the current shared URL.
        /// </summary>
        private void OnEditPayment()
        {
            Window PaypalPage = null;
            PaymentData paymentData = new PaymentData();
            paymentData.PaymentURL = emailResponse.PaymentURL;
            PaypalPage = new PaymentLinkPage_RentReminder(paymentData);
            if (PaypalPage != null)
            {
                UtilityClass.ShowDialog(PaypalPage);
            }
            emailResponse.PaymentURL = paymentData.PaymentURL;
            emailResponse.DisplayText = "Pay with PayPal";
            PaymentSetupCompleted = string.IsNullOrEmpty(paymentData.PaymentURL) ? false : true;
        }

        /// <summary>
        /// Starts from the request's sender and subject, then lets stored values win: a non-empty
        /// stored sender replaces it, and the stored subject replaces it only for invoices when
        /// Usestoredsubject is true. A stored subject that differs from the default clears the
        /// default-subject flag through EmailSubject.
        /// </summary>
        private void UpdateWithStoredEmailInfo()
        {
            EmailFrom = emailRequest.FromEmail;
            EmailSubject = emailRequest.Subject;
            if (!string.IsNullOrEmpty(StoredEmailInfo.FromEmail))
            {
                EmailFrom = StoredEmailInfo.FromEmail;
            }

            if (StoredEmailInfo.Usestoredsubject == true && !string.IsNullOrEmpty(StoredEmailInfo.Subject)
                && (emailRequest.DocumentType == "Invoice"))
            {
                EmailSubject = StoredEmailInfo.Subject;
            }
        }
        /// <summary>
        /// Remembers the sender, the invoice subject and recipient addresses for later dialogs. Any
        /// exception is caught and logged, so a failure here never blocks sending.
        /// </summary>
        private void StoreEmailInfo()
        {
            try
            {
                if (StoredEmailInfo == null)
                {
                    StoredEmailInfo = new Email_StoredInfo();
                }

                StoredEmailInfo.FromEmail = EmailFrom;
                // Set just before the check, so the stored subject is saved whenever the subject
                // is non-empty and the document is an invoice.
                StoredEmailInfo.Usestoredsubject = true;
                if (StoredEmailInfo.Usestoredsubject == true && !string.IsNullOrEmpty(EmailSubject) 
                    && (emailRequest.DocumentType == "Invoice"))
                {
                    StoredEmailInfo.Subject = EmailSubject;
                }
                // Recipients are split on semicolons only, then trimmed one by one below.
                List<string> EmailIDs = new List<string>();

                string[] ToEmailIDs = null;
                if (!string.IsNullOrEmpty(EmailTo))
                {
                    ToEmailIDs = EmailTo.Split(';');
                }

                string[] CCEmailIDs = null;
                if (!string.IsNullOrEmpty(EmailCc))
                {
                    CCEmailIDs = EmailCc.Split(';');
                }

                string[] BccEmailIDs = null;
                if (!string.IsNullOrEmpty(EmailBcc))
                {
                    BccEmailIDs = EmailBcc.Split(';');
                }

                if (ToEmailIDs != null)
                {
                    EmailIDs.AddRange(ToEmailIDs);
                }
                if (CCEmailIDs != null)
                {
                    EmailIDs.AddRange(CCEmailIDs);
                }
                if (BccEmailIDs != null)
                {
                    EmailIDs.AddRange(BccEmailIDs);
                }

                List<string> storageEmailIDlist = new List<string>();
                // StoredEmailInfo.EmailIDList must be non-null; AddRange throws on null, and the
                // catch then logs it after sender and subject were already updated.
                storageEmailIDlist.AddRange(StoredEmailInfo.EmailIDList);

                if (EmailIDs != null)
                {
                    foreach (var address in EmailIDs)
                    {
                        char[] emailIDs = { ';', ' ' };
                        string emailaddress = address.Trim(emailIDs);
                        if (!storageEmailIDlist.Contains(emailaddress))
                        {
                            int EmptyEmailIndex = storageEmailIDlist.FindIndex(item => (item == string.Empty || item == null));
                            if (EmptyEmailIndex >= 0)
                            {
                                storageEmailIDlist.RemoveAt(EmptyEmailIndex);
                                storageEmailIDlist.Insert(EmptyEmailIndex, emailaddress);
                            }
                        }
                    }
                }

                StoredEmailInfo.EmailIDList = storageEmailIDlist.ToArray();
            }
            catch (Exception ex)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                errorReport.LogData("NotificationPreviewVM::StoreEmailInfo - " + ex.Message);
            }
        }
    }
}
