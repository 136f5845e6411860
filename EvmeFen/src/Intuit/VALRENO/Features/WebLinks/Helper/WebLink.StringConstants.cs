/*
 * Holds the web-links feature's user-facing messages, PayPal URL templates and analytics event
 * formats as static readonly strings.
 */
using System;

namespace EvmeFen.WebLinks.Helper
{
    internal class StringConstants
    {
        #region placeholder text
        /// <summary>
        /// WebLinksData stores and returns this placeholder whenever a display text is empty, and
        /// treats it as not set up.
        /// </summary>
        public static readonly string Setup = @"set up...";
        /// <summary>
        /// The limit of six exists here only as wording.
        /// </summary>
        public static readonly string LinksMaxCountReached = @"Maximum Custom links supported is six!";
        #endregion placeholder text

        public static readonly string Quicken = @"Quicken";

        /// <summary>
        /// Format slot {0} takes the business value; the variant below adds a base address as {0}
        /// and moves the business value to {1}.
        /// </summary>
        public static readonly string PaypalPaymentDefaultURL = @"https://www.paypal.com/cgi-bin/webscr?cmd=_xclick&business={0}&item_name=&amount=&currency_code=USD&bn=Quicken_SP";
        public static readonly string PaypalPaymentURL = @"{0}/cgi-bin/webscr?cmd=_xclick&business={1}&item_name=&amount=&currency_code=USD&bn=Quicken_SP";

        public static readonly string PayPalMerchantID = @"YOUR_PAYPAL_PARTNER_ID";

        /// <summary>
        /// The return address is percent-encoded because it sits inside the query string; the
        /// variant below takes the base address as {0} and the partner ID as {1}.
        /// </summary>
        public static readonly string PaypalSigninDefaultURL = @"https://www.paypal.com/webapps/merchantboarding/webflow/externalpartnerflow?partnerId=YOUR_PAYPAL_PARTNER_ID&productIntentID=addipmt&displayMode=regular&countryCode=US&returnToPartnerUrl=https%3A%2F%2Fwww.finance-app.example%2Fpaypalreturn%2F";
        public static readonly string SandBoxMerchantID = "YOUR_PAYPAL_SANDBOX_PARTNER_ID";
        public static readonly string PaypalSigninURL = @"{0}/webapps/merchantboarding/webflow/externalpartnerflow?partnerId={1}&productIntentID=addipmt&displayMode=regular&countryCode=US&returnToPartnerUrl=https%3A%2F%2Fwww.finance-app.example%2Fpaypalreturn%2F";

        /// <summary>
        /// The newline is joined as a regular string because verbatim strings keep backslash
        /// escapes literally.
        /// </summary>
        public static readonly string PaypalSetupCancelConfirmationMsg = @"Closing this window will cancel your PayPal setup." + "\n" + @"Do you want to continue?";

        public static readonly String DirectionLink_Empty = @"Map Link cannot be empty";
        /// <summary>
        /// The 512 and 64 character limits appear only inside these message texts; nothing in this
        /// class enforces them.
        /// </summary>
        public static readonly String DirectionLink_ExceedsCharLimit = @"Map link cannot exceed 512 characters";

        public static readonly String CustomLink_Empty = @"Custom Link cannot be empty";
        public static readonly String CustomLink_ExceedsCharLimit = @"Custom link cannot exceed 512 characters";

        public static readonly String EmailID_Empty = @"Email ID cannot be empty";
        public static readonly String EmailID_ExceedsCharLimit = @"Email ID cannot exceed 512 characters";

        public static readonly String WebLink_Empty = @"Website Link cannot be empty";
        public static readonly String WebLink_ExceedsCharLimit = @"Website Link cannot exceed 512 characters";

        public static readonly String YelpLink_Empty = @"Yelp Link cannot be empty";
        public static readonly String YelpLink_ExceedsCharLimit = @"Yelp Link cannot exceed 512 characters";

        public static readonly String DisplayText_Empty = @"Text to Display cannot be empty";
        public static readonly String DisplayText_ExceedsCharLimit = @"Text to Display cannot exceed 64 characters";
        public static readonly String DisplayText_SpecialCharLimit = @"Text to Display cannot contain the characters: < >";

        public static readonly String Yelp_Default_DisplayText = @"Find us on Yelp";

        /// <summary>
        /// Same two-line pattern as the PayPal cancel prompt, for the bank login window.
        /// </summary>
        public static readonly string BankLogInCancelConfirmationMsg = @"Closing this window will cancel your Bank Login setup." + "\n" + @"Do you want to continue?";

        /// <summary>
        /// Analytics event text: {0} takes the success value and {1} the mode.
        /// </summary>
        public static readonly string MixPanel_PaypalSetup = @"WebLinks:PaypalSetup;Success:{0};Mode:{1}";
        public static readonly string MixPanel_YelpSetup = @"WebLinks:YelpSetupDone";
        public static readonly string MixPanel_ClaimOnYelp = @"WebLinks:AddBusinessOnYelpClicked";
        public static readonly string MixPanel_MapSetup = @"WebLinks:MapSetupDone";
        public static readonly string MixPanel_WebsiteSetup = @"WebLinks:WebsiteSetupDone";
        public static readonly string MixPanel_EmailSetup = @"WebLinks:EmailSetupDone";
    }
}
