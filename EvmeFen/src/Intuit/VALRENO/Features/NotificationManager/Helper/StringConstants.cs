/*
 * Fixed message texts, names and keys for the notification email feature, covering validation
 * errors, send results and the PayPal payment link.
 */
namespace EvmeFen.NotificationManager.Helper
{
    internal class StringConstants
    {
        public StringConstants(){
        }

		public static readonly string NoInternetConnectivity = "No internet connection.\r\nPlease check your internet connection and try again later.";
        public static readonly string EmailSuccessMsg = "Email sent successfully";
        public static readonly string Quicken = "Quicken";
        public static readonly string EmailFailureMsg = "Unable to send email.\r\nThere may be a problem with the mail server or network. Try again later.";
        public static readonly string Email_Error_Empty = "Enter an email address";
        public static readonly string Email_Error_NotEmailID = "Invalid email address";
        public static readonly string Email_Subject_Error_Empty = "Enter a subject";
        public static readonly string Email_Attachment_Upload_Error = "Unable to send email with attachment. Try again later.";
        /// <summary>
        /// CanSendMail shows this when a rejected address entry holds more than one '@', such as
        /// two addresses joined by a comma.
        /// </summary>
        public static readonly string Email_Error_Format = "Email-ID's should be separated by semicolon";

        /// <summary>
        /// When the payment link is checked at send time, every occurrence of this text in the sent
        /// body is replaced by the configured payment URL with the rent amount added.
        /// </summary>
        public static readonly string PaymentURL = "https://www.paypal.com";
        /// <summary>
        /// The preview checks whether this id is in the body to decide whether the payment link is
        /// already inserted.
        /// </summary>
        public static readonly string PaymenthtmlElementID = "paypallink";
        public static readonly string Reminder_html_file = "Quicken_RentReminder.htm";

        public static readonly string IniFile_PaymentLinks_Section = "PAYMENTLINKS";
        public static readonly string IniFile_PaymentLinks_key = "BannerShown";
    }
}
