/*
 * Backs the rent-receipt preview window. The constructor takes the tenant currently held by
 * RentReceiptHelper.Instance and sets the signature and date properties the view binds to.
 * Printing lays out the receipt Border given as the command parameter on the printer's imageable
 * area, prints it, then restores its on-screen layout. E-mail fills a resource format string with
 * HTML-encoded tenant values, appends the signature, and sends the request as JSON through
 * EmailNotificationManager, then tracks the result. The amount properties turn the tenant's stored
 * amounts into currency strings for both the view and the e-mail body.
 */
using EvmeFen.Common.Print;
using EvmeFen.Common.Utility;
using EvmeFen.DocumentUploadHandler;
using EvmeFen.DocumentUploadHandler.RequestObjects;
using EvmeFen.NotificationManager;
using EvmeFen.NotificationManager.RestClientService.RequestObjects;
using EvmeFen.RentReceipt.Model;
using EvmeFen.RentReceipt.Resources;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace EvmeFen.RentReceipt.ViewModel
{
    /// <summary>
    /// PreviewReceiptViewModel
    /// </summary>
    public class PreviewReceiptViewModel : ViewModelBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentWindow"></param>
        public PreviewReceiptViewModel(Window parentWindow)
        {
            _parentWindow = parentWindow;
            // PreviewKeyDown tunnels from the window down, so Escape reaches HandleEsc even when a
            // child control has focus.
            _parentWindow.PreviewKeyDown += HandleEsc;
            // The tenant is read once here, so later changes to the helper's tenant are not
            // reflected. It must be non-null, because the lines below dereference it without a
            // check.
            SelectedTenant = RentReceiptHelper.Instance.SelectedTenant;
            PrintCommand = new DelegateCommand<Object>(OnPrint);
            SendEmailCommand = new DelegateCommand(OnSendEmail);
            // The signature shows only when the tenant opted in and a signature object exists.
            // Otherwise neither visibility property is assigned, and both keep their default
            // value.
            if (SelectedTenant.UseSignature && SelectedTenant.Signature != null)
            {
                // UseImage is tested first, so a signature with both flags set is shown as an
                // image.
                if (SelectedTenant.Signature.UseImage)
                {
                    SignUseImageControl = System.Windows.Visibility.Visible;
                    SignUseTextControl = System.Windows.Visibility.Collapsed;
                    // The Uri constructor throws on a null or relative path, so SignImagePath must
                    // hold an absolute path or URI here.
                    SignImageSource = new BitmapImage(new Uri(SelectedTenant.Signature.SignImagePath));
                }
                else if (SelectedTenant.Signature.UseText)
                {
                    SignUseImageControl = System.Windows.Visibility.Collapsed;
                    SignUseTextControl = System.Windows.Visibility.Visible;
                    SignatureText = SelectedTenant.Signature.SignatureText;
                    // The stored font name is resolved as a family name. If it is never set,
                    // SignatureFontName falls back to the resource default.
                    SignatureFontName = new FontFamily(SelectedTenant.Signature.FontName);
                }
            }
            // Convert.ToDateTime parses using the current culture and yields DateTime.MinValue for
            // null. OnSendEmail repeats the same conversion, so the preview and the e-mail show
            // the same date.
            DateTime rentTill = System.Convert.ToDateTime(SelectedTenant.DateRentTill);
            RentRecvdDate = rentTill.ToShortDateString();
        }

        /// <summary>
        /// To close the window on Escape key
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleEsc(object sender, KeyEventArgs e)
        {
            // Other keys pass through untouched, and the event is not marked handled.
            if (e.Key == Key.Escape)
            {
                _parentWindow.Close();
            }
        }

        /// <summary>
        /// This is assigned only in the constructor and raises no change notification, so the view
        /// sees only the value present when it first reads it.
        /// </summary>
        public BitmapImage SignImageSource { get; set; }

        /// <summary>
        /// To call print event
        /// </summary>
        /// <param name="parameter"></param>
        private void OnPrint(object parameter)
        {
            // ShowDialog returns a nullable bool, and only an explicit true continues. Cancel or
            // close does nothing.
            PrintDialog printDialog = new PrintDialog();
            var result = printDialog.ShowDialog();
            if (result == true)
            {
                // The command parameter is expected to be the receipt element. Print treats it as
                // a Border.
                FrameworkElement receiptCanvas = parameter as FrameworkElement;
                if (receiptCanvas != null)
                {
                    // This is a case-sensitive comparison of the chosen queue name with the
                    // printer-name constant on PrintPDF. Only that queue goes through the PrintPDF
                    // setup.
                    if (string.Compare(printDialog.PrintQueue.FullName, PrintPDF.AMYUNIPRINTERNAME) == 0)
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        PrintPDF printPDF = new PrintPDF();
                        // The receipt is printed only if both initialization and GetPDFFileName
                        // succeed. UnInitializePrinter runs whenever initialization succeeded,
                        // even if no file name was obtained.
                        if (printPDF.InitializePrinter())
                        {
                            if (printPDF.GetPDFFileName())
                            {
                                Print(printDialog, receiptCanvas);
                            }
                            printPDF.UnInitializePrinter();
                        }
                        Mouse.OverrideCursor = Cursors.Arrow;
                    }
                    else
                    {
                        Print(printDialog, receiptCanvas);
                    }
                    // The event is tracked for every accepted dialog with a receipt element,
                    // including the PDF case where nothing was printed.
                    UtilityClass.TrackEvent("RentReceipt:Print;Source:ViewRentReceipt");
                }
            }
        }

        /// <summary>
        /// To Print the Receipt
        /// </summary>
        /// <param name="prtDlg"></param>
        /// <param name="win"></param>
        private void Print(PrintDialog prtDlg, FrameworkElement win)
        {
            // The transform, actual size, height and border thickness are saved first, because
            // printing re-measures and re-arranges the same element that is on screen.
            Border border = win as Border;
            Transform transform = border.LayoutTransform;
            Size size = new Size(border.ActualWidth, border.ActualHeight);
            double height = border.Height;
            Thickness marginborder = border.BorderThickness;

            // The imageable area comes from the capabilities of the queue and ticket chosen in the
            // dialog, in 1/96-inch units.
            PageImageableArea imageablearea = prtDlg.PrintQueue.GetPrintCapabilities(prtDlg.PrintTicket).PageImageableArea;
            Size sz1 = new Size(imageablearea.ExtentWidth, imageablearea.ExtentHeight);

            // The border line is dropped for the printout. Height is pinned to the current
            // rendered height so measuring against the page size does not stretch it.
            border.BorderThickness = new Thickness(0);
            border.Height = win.ActualHeight;
            border.Measure(sz1);
            double paddingWidth = 50;
            // An origin of zero falls back to a 50-unit margin. For example, an 816x1056 extent
            // with origin 0,0 arranges the receipt at (50,50) with size 766x1006. A nonzero origin
            // is used as is and also subtracted from the extent.
            double originWidth = imageablearea.OriginWidth > 0 ? imageablearea.OriginWidth : paddingWidth;
            double originheight = imageablearea.OriginHeight > 0 ? imageablearea.OriginHeight : paddingWidth;
            double extentWidth = imageablearea.ExtentWidth - originWidth;
            double ExtentHeight = imageablearea.ExtentHeight - originheight;
            border.Arrange(new System.Windows.Rect(originWidth, originheight, extentWidth, ExtentHeight));
            // win and border are the same object, so the element printed is the one just arranged
            // for the page.
            prtDlg.PrintVisual(win, "Print Receipt");
            // Each saved value is put back, then the element is measured and arranged at (0,0)
            // with its old actual size, so the on-screen preview returns to its previous layout.
            border.BorderThickness = marginborder;
            border.Height = height;
            border.LayoutTransform = transform;
            border.Measure(size);
            border.Arrange(new System.Windows.Rect(new System.Windows.Point(0, 0), size));
        }

        /// <summary>
        /// To call sendemail event
        /// </summary>
        private void OnSendEmail()
        {
            // With no tenant, nothing is sent or tracked.
            if (SelectedTenant != null)
            {
                // A missing owner or tenant address becomes an empty string rather than null in
                // the request.
                string strFromEmail = string.Empty;
                if (!string.IsNullOrEmpty(RentReceiptHelper.Instance.OwnerEmailAdress))
                {
                    strFromEmail = RentReceiptHelper.Instance.OwnerEmailAdress;
                }

                string strtoEmail = string.Empty;
                if (!string.IsNullOrEmpty(SelectedTenant.TenantEmail))
                {
                    strtoEmail = SelectedTenant.TenantEmail;
                }

                EmailRequest emailRequest = new EmailRequest();
                emailRequest.ToEmail = strtoEmail;
                emailRequest.ToName = SelectedTenant.TenantName;
                emailRequest.FromEmail = strFromEmail;
                emailRequest.FromName = SelectedTenant.ReceiverAddress.Name;
                emailRequest.Subject = SelectedTenant.TenantName + ": Rent Receipt";
                emailRequest.EmailBody = RentReceiptResource.RentEmailContent;

                StringBuilder emailmessage = new StringBuilder();
                emailmessage.Append("<html><head></head><body>");
                // The received-till date is converted exactly as in the constructor.
                DateTime rentTill = System.Convert.ToDateTime(SelectedTenant.DateRentTill);
                string receivedDate = rentTill.ToShortDateString();
                // The arguments fill placeholders {0} to {19} in this order: receiver details,
                // tenant details, the three amounts, property address, then date, payment mode,
                // mode text and message. Each value is HTML-encoded, so markup in user data shows
                // as text. State and zip are joined with a space, so "CA" with an empty zip gives
                // "CA ".
                string strEmailContent = string.Format(RentReceiptResource.RentEmailContent
                    , HtmlText(SelectedTenant.ReceiverAddress.Name)
                    , HtmlText(SelectedTenant.ReceiverAddress.PhoneNumber)
                    , HtmlText(SelectedTenant.ReceiverAddress.Street)
                    , HtmlText(SelectedTenant.ReceiverAddress.City)
                    , HtmlText(SelectedTenant.ReceiverAddress.State + " " + SelectedTenant.ReceiverAddress.ZipCode)
                    , HtmlText(SelectedTenant.TenantName)
                    , HtmlText(SelectedTenant.SenderAddress.PhoneNumber)
                    , HtmlText(SelectedTenant.SenderAddress.Street)
                    , HtmlText(SelectedTenant.SenderAddress.City)
                    , HtmlText(SelectedTenant.SenderAddress.State + " " + SelectedTenant.SenderAddress.ZipCode)
                    , HtmlText(AmountDue)
                    , HtmlText(AmountPaid)
                    , HtmlText(Balance)
                    , HtmlText(SelectedTenant.PropertyAddress.Street)
                    , HtmlText(SelectedTenant.PropertyAddress.City)
                    , HtmlText(SelectedTenant.PropertyAddress.State + " " + SelectedTenant.PropertyAddress.ZipCode),
                    HtmlText(receivedDate), HtmlText(SelectedTenant.ModeOfPayment), HtmlText(SelectedTenant.ModeOfPayementText), HtmlText(SelectedTenant.MessageToTenant));

                emailmessage.Append(strEmailContent);

                // The e-mail uses only the uploaded CloudLocation for an image signature, not the
                // local file. Without a cloud location, no signature is appended.
                if (SelectedTenant.UseSignature && SelectedTenant.Signature != null)
                {
                    if (SelectedTenant.Signature.UseImage)
                    {
                        if (!string.IsNullOrEmpty(SelectedTenant.Signature.CloudLocation))
                        {
                            string cloudLocation = SelectedTenant.Signature.CloudLocation;
                            if (!string.IsNullOrEmpty(cloudLocation))
                            {
                                // The image is shown at a fixed 150x40. The URL is HTML-encoded
                                // because it sits inside a double-quoted attribute.
                                string strcloudLocation = "<br><p><img width=150 height=40 src=\"{0}\"></p>";
                                //Then add this to message body
                                emailmessage.Append(string.Format(strcloudLocation, HtmlText(cloudLocation)));
                            }
                        }
                    }
                    else if (SelectedTenant.Signature.UseText)
                    {
                        // The font name sits inside a single-quoted style attribute, and
                        // HtmlEncode also escapes single quotes, so a font name cannot close the
                        // attribute.
                        string userNameFont = "<br><p><span style='font-size:10.0pt;font-family:{0},sans-serif'>{1}</span></p>";
                        emailmessage.Append(string.Format(userNameFont, HtmlText(SelectedTenant.Signature.FontName), HtmlText(SelectedTenant.Signature.SignatureText)));
                    }
                }

                emailmessage.Append("</body></html>");
                // The assembled HTML replaces the body set earlier, so the document closes with
                // the signature as the last element.
                emailRequest.EmailBody = emailmessage.ToString();
                string jsonString = JsonConvert.SerializeObject(emailRequest);
                EmailNotificationManager notificationManager = new EmailNotificationManager();
                string sendStatus = string.Empty;
                bool isSuccess = ((INotificationManager)notificationManager).SendNotification(jsonString, true, out sendStatus);
                // sendStatus is read as an EmailRequestResponse. When it carries a Canceled text,
                // that text replaces the generic "Failed" reason.
                EmailRequestResponse response = JsonConvert.DeserializeObject<EmailRequestResponse>(sendStatus);
                string failReason = "Failed";
                if (response != null && !string.IsNullOrEmpty(response.Canceled))
                {
                    failReason = response.Canceled;
                }
                // For example, a failed send with no Canceled text is tracked as
                // "...;Sent:Failed", and a successful one as "...;Sent:Success".
                string senderStatus = isSuccess ? "Success" : failReason;
                UtilityClass.TrackEvent("RentReceipt:SendEmail;Source:ViewRentReceipt;Sent:" + senderStatus);
            }

        }

        /// <summary>
        /// Formats a value as text for the HTML email body
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string HtmlText(object value)
        {
            // Convert.ToString turns null into an empty string, and HtmlEncode escapes <, >, &,
            // and quotes. For example, "A&B" becomes "A&amp;B".
            return WebUtility.HtmlEncode(System.Convert.ToString(value));
        }

        /// <summary>
        /// To get the balance
        /// </summary>
        public string Balance
        {
            get
            {
                // The result stays null when there is no tenant or both amounts are empty.
                // HtmlText then turns that null into an empty string in the e-mail.
                string strbalance = null;
                if (SelectedTenant != null)
                {
                    //must be either AmountDue or AmountPaid or both
                    if (!string.IsNullOrEmpty(SelectedTenant.AmountPaid) || !string.IsNullOrEmpty(SelectedTenant.AmountDue))
                    {
                        // The balance is due minus paid, converted to numbers and back to a
                        // currency string. If only one amount is filled, the other is converted on
                        // its own, and paying more than is due gives a negative difference.
                        double balanceDue = UtilityClass.GetAmountWithoutCurrencySymbol(SelectedTenant.AmountDue);
                        double amountPaid = UtilityClass.GetAmountWithoutCurrencySymbol(SelectedTenant.AmountPaid);
                        strbalance = UtilityClass.GetAmountWithCurrencySymbol(balanceDue - amountPaid);
                    }
                }
                return strbalance;
            }
        }

        /// <summary>
        /// AmountDue
        /// </summary>
        public string AmountDue
        {
            get
            {
                // Unlike Balance, this has no tenant check, so it requires SelectedTenant to be
                // set. The same applies to AmountPaid.
                return UtilityClass.GetAmountWithCurrencySymbol(SelectedTenant.AmountDue);
            }
        }

        /// <summary>
        /// AmountPaid
        /// </summary>
        public string AmountPaid
        {
            get
            {
                return UtilityClass.GetAmountWithCurrencySymbol(SelectedTenant.AmountPaid);
            }
        }

        /// <summary>
        /// This is the backing value for the image signature's visibility. It is set only in the
        /// constructor.
        /// </summary>
        private System.Windows.Visibility _SignUseImageControl;
        /// <summary>
        /// Flag to indicate image should be displayed
        /// </summary>
        public System.Windows.Visibility SignUseImageControl
        {
            get
            {
                return _SignUseImageControl;
            }
            set
            {
                _SignUseImageControl = value;
                RaisePropertyChanged("SignUseImageControl");
            }
        }

        /// <summary>
        /// This is the backing value for the text signature's visibility. The constructor sets it
        /// opposite to the image visibility.
        /// </summary>
        private System.Windows.Visibility _SignUseTextControl;
        /// <summary>
        /// Flag to indicate signature to be displayed
        /// </summary>
        public System.Windows.Visibility SignUseTextControl
        {
            get
            {
                return _SignUseTextControl;
            }
            set
            {
                _SignUseTextControl = value;
                RaisePropertyChanged("SignUseTextControl");
            }
        }

        /// <summary>
        /// This holds the text signature, copied from the tenant's signature in the constructor.
        /// </summary>
        private string _SignatureText;
        /// <summary>
        /// Signature text to be displayed
        /// </summary>
        public string SignatureText
        {
            get
            {
                return _SignatureText;
            }
            set
            {
                _SignatureText = value;
                RaisePropertyChanged("SignatureText");
            }
        }

        private System.Windows.Media.FontFamily _SignatureFontName;
        /// <summary>
        /// This holds the formatted received-till date set in the constructor.
        /// </summary>
        private string _RentRecvdDate;

        /// <summary>
        /// Signature font to display
        /// </summary>
        public System.Windows.Media.FontFamily SignatureFontName
        {
            get
            {
                // When no font was set, for example for an image signature or no signature, each
                // read builds a new FontFamily from the resource default name. Nothing is cached.
                if (_SignatureFontName == null)
                {
                    return new System.Windows.Media.FontFamily(Resources.RentReceiptResource.DefaultFontName);
                }
                return _SignatureFontName;
            }
            set
            {
                _SignatureFontName = value;
                RaisePropertyChanged("SignatureFontName");
            }
        }

        /// <summary>
        /// // Rent Received till Date
        /// </summary>
        public string RentRecvdDate
        {
            get
            {
                return _RentRecvdDate;
            }
            set
            {
                // This value is already formatted with the current culture's short date pattern.
                _RentRecvdDate = value;
                RaisePropertyChanged("RentRecvdDate");
            }
        }

        /// <summary>
        /// Print command
        /// </summary>
        public DelegateCommand<Object> PrintCommand { get; set; }

        /// <summary>
        /// Preview command
        /// </summary>
        public DelegateCommand PreviewCommand { get; set; }

        /// <summary>
        /// SendEmail comand
        /// </summary>
        public DelegateCommand SendEmailCommand { get; set; }

        /// <summary>
        /// Selected Tenant from outer window
        /// </summary>
        public TenantInfo SelectedTenant { get; set; }

        /// <summary>
        /// _parentWindow
        /// </summary>
        public Window _parentWindow { get; set; }
    }
}
