namespace EvmeFen.WebLinks.Helper
{
    /// <summary>
    /// Defines the <see cref="StringConstants" />.
    /// </summary>
    class StringConstants
    {
        /// <summary>
        /// Defines the Setup.
        /// </summary>
        public static readonly string Setup = "set up...";

        /// <summary>
        /// Defines the LinksMaxCountReached.
        /// </summary>
        public static readonly string LinksMaxCountReached = "Maximum Custom links supported is six!";

        /// <summary>
        /// Defines the Garmevo.
        /// </summary>
        public static readonly string Garmevo = "Garmevo";
        
        /// <summary>
        /// Defines the PaypalPaymentDefaultURL.
        /// </summary>
        public static readonly string PaypalPaymentDefaultURL = "https://www.paypal.com/cgi-bin/webscr?cmd=_xclick&business={0}&item_name=&amount=&currency_code=USD&bn=Garmevo_SP";

        /// <summary>
        /// Defines the PaypalPaymentURL.
        /// </summary>
        public static readonly string PaypalPaymentURL = "{0}/cgi-bin/webscr?cmd=_xclick&business={1}&item_name=&amount=&currency_code=USD&bn=Garmevo_SP";


        /// <summary>
        /// Defines the PayPalMerchantID.
        /// </summary>
        public static readonly string PayPalMerchantID = "YOUR_PAYPAL_PARTNER_ID";

        /// <summary>
        /// Defines the PaypalSigninDefaultURL.
        /// </summary>
        public static readonly string PaypalSigninDefaultURL = "https://www.paypal.com/webapps/merchantboarding/webflow/externalpartnerflow?partnerId=YOUR_PAYPAL_PARTNER_ID&productIntentID=addipmt&displayMode=regular&countryCode=US&returnToPartnerUrl=https%3A%2F%2Fwww.app-vendor.example%2Fpaypalreturn%2F";
               

        /// <summary>
        /// Defines the SandBoxMerchantID.
        /// </summary>
        public static readonly string SandBoxMerchantID = "YOUR_PAYPAL_SANDBOX_PARTNER_ID";

        /// <summary>
        /// Defines the PaypalSigninURL.
        /// </summary>
        public static readonly string PaypalSigninURL = "{0}/webapps/merchantboarding/webflow/externalpartnerflow?partnerId={1}&productIntentID=addipmt&displayMode=regular&countryCode=US&returnToPartnerUrl=https%3A%2F%2Fwww.app-vendor.example%2Fpaypalreturn%2F";
        
        
        /// <summary>
        /// Defines the PaypalSetupCancelConfirmationMsg.
        /// </summary>
        public static readonly string PaypalSetupCancelConfirmationMsg = "Closing this window will cancel your PayPal setup.\nDo you want to continue?";

        /// <summary>
        /// Defines the DirectionLink_Empty.
        /// </summary>
        public static readonly string DirectionLink_Empty = "Map Link cannot be empty";

        /// <summary>
        /// Defines the DirectionLink_ExceedsCharLimit.
        /// </summary>
        public static readonly string DirectionLink_ExceedsCharLimit = "Map link cannot exceed 512 characters";

        /// <summary>
        /// Defines the CustomLink_Empty.
        /// </summary>
        public static readonly string CustomLink_Empty = "Custom Link cannot be empty";

        /// <summary>
        /// Defines the CustomLink_ExceedsCharLimit.
        /// </summary>
        public static readonly string CustomLink_ExceedsCharLimit = "Custom link cannot exceed 512 characters";

        /// <summary>
        /// Defines the EmailID_Empty.
        /// </summary>
        public static readonly string EmailID_Empty = "Email ID cannot be empty";

        /// <summary>
        /// Defines the EmailID_ExceedsCharLimit.
        /// </summary>
        public static readonly string EmailID_ExceedsCharLimit = "Email ID cannot exceed 512 characters";

        /// <summary>
        /// Defines the WebLink_Empty.
        /// </summary>
        public static readonly string WebLink_Empty = "Website Link cannot be empty";

        /// <summary>
        /// Defines the WebLink_ExceedsCharLimit.
        /// </summary>
        public static readonly string WebLink_ExceedsCharLimit = "Website Link cannot exceed 512 characters";

        /// <summary>
        /// Defines the YelpLink_Empty.
        /// </summary>
        public static readonly string YelpLink_Empty = "Yelp Link cannot be empty";

        /// <summary>
        /// Defines the YelpLink_ExceedsCharLimit.
        /// </summary>
        public static readonly string YelpLink_ExceedsCharLimit = "Yelp Link cannot exceed 512 characters";

        /// <summary>
        /// Defines the DisplayText_Empty.
        /// </summary>
        public static readonly string DisplayText_Empty = "Text to Display cannot be empty";

        /// <summary>
        /// Defines the DisplayText_ExceedsCharLimit.
        /// </summary>
        public static readonly string DisplayText_ExceedsCharLimit = "Text to Display cannot exceed 64 characters";

        /// <summary>
        /// Defines the DisplayText_SpecialCharLimit.
        /// </summary>
        public static readonly string DisplayText_SpecialCharLimit = "Text to Display cannot contain the characters: < >";

        /// <summary>
        /// Defines the Yelp_Default_DisplayText.
        /// </summary>
        public static readonly string Yelp_Default_DisplayText = "Find us on Yelp";

        /// <summary>
        /// Defines the BankLogInCancelConfirmationMsg.
        /// </summary>
        public static readonly string BankLogInCancelConfirmationMsg = "Closing this window will cancel your Bank Login setup.\nDo you want to continue?";

        /// <summary>
        /// Defines the MixPanel_PaypalSetup.
        /// </summary>
        public static readonly string MixPanel_PaypalSetup = "WebLinks:PaypalSetup;Success:{0};Mode:{1}";

        /// <summary>
        /// Defines the MixPanel_YelpSetup.
        /// </summary>
        public static readonly string MixPanel_YelpSetup = "WebLinks:YelpSetupDone";

        /// <summary>
        /// Defines the MixPanel_ClaimOnYelp.
        /// </summary>
        public static readonly string MixPanel_ClaimOnYelp = "WebLinks:AddBusinessOnYelpClicked";

        /// <summary>
        /// Defines the MixPanel_MapSetup.
        /// </summary>
        public static readonly string MixPanel_MapSetup = "WebLinks:MapSetupDone";

        /// <summary>
        /// Defines the MixPanel_WebsiteSetup.
        /// </summary>
        public static readonly string MixPanel_WebsiteSetup = "WebLinks:WebsiteSetupDone";

        /// <summary>
        /// Defines the MixPanel_EmailSetup.
        /// </summary>
        public static readonly string MixPanel_EmailSetup = "WebLinks:EmailSetupDone";
    }
}
