namespace EvmeFen.EasyConnect
{
    using EvmeFen.Common.Utility;
    using EvmeFen.EasyConnect.Views;

    /// <summary>
    /// easy connect
    /// </summary>
    public class EasyConnectHelper
    {
        /// <summary>
        /// Private EasyConnectHelper so only singleton can be created
        /// </summary>
        private EasyConnectHelper()
        {
        }

        /// <summary>
        /// Gets EasyConnectHelper Singleton
        /// </summary>
        public static EasyConnectHelper Instance { get; } = new EasyConnectHelper();

        /// <summary>
        /// Show easy connect dialog to User
        /// </summary>
        /// <param name="FromMenu">from Menu</param>
        public static void ShowEasyConnectDialog(bool FromMenu, bool bShowUpdated = false, bool bSignInOnly = false, string sAvailabilityText = "")
        {
            // SessionInfo is static and shared, so these flags must be set before the dialog is
            // built; the view constructors read them. They are overwritten on every call, so a
            // later call changes them for any dialog still open.
            SessionInfo.SignInOnly = bSignInOnly;
            SessionInfo.ShowUpdated = bShowUpdated;
            SessionInfo.AvailabilityText = sAvailabilityText;
            // UtilityClass.ShowDialog gets a new window each time, while PageIndex and the
            // platform choice live in SessionInfo and carry over between dialogs.
            UtilityClass.ShowDialog(new Views.EasyConnect(FromMenu));
        }

        /// <summary>
        /// Garmevo Mobile EasyConnect Session Information
        /// </summary>
        public static SessionInformation SessionInfo = new SessionInformation();

        /// <summary>
        /// Garmevo EasyConnect Session Information
        /// </summary>
        public class SessionInformation
        {
            /// <summary>
            /// Tab/View page's index
            /// </summary>
            public int PageIndex;

            /// <summary>
            /// whether ios button is selected
            /// </summary>
            public bool IsIosSelected;

            /// <summary>
            /// whether android button is selected
            /// </summary>
            public bool IsAndroidSelected;

            /// <summary>
            /// Garmevo Cloud User Id
            /// </summary>
            public string CloudUserId;

            /// <summary>
            /// Garmevo Cloud User's Data File Name 
            /// </summary>
            public string CloudDataFile;

            /// <summary>
            /// Garmevo Refresh Token Pairing
            /// </summary>
            public string RefreshToken;

            /// <summary>
            /// bool to indicate if there is only one data file should be true for Garmevo
            /// </summary>
            public bool OnlyOneDataSet;

            /// <summary>
            /// bool to indicate if easyconnect from menu
            /// </summary>
            public bool TriggerFromMenu;

            /// <summary>
            /// Display EasyConnect in Sign In Mode
            /// </summary>
            public bool SignInOnly;

            /// <summary>
            /// bool to show you new mobile Sign In page
            /// </summary>
            public bool ShowUpdated;
            /// <summary>
            /// String of text to show above QR code to sign in to the mobile app
            /// </summary>
            public string AvailabilityText;

            /// <summary>
            /// Garmevo Session Information
            /// </summary>
            public SessionInformation()
            {
                // Defaults to the first page with iOS chosen, so the store QR screen and the token
                // request have a platform even if the user never presses a button.
                this.PageIndex = 0;
                this.IsIosSelected = true;
                // IsIosSelected and IsAndroidSelected are kept as two fields; nothing here keeps
                // them exclusive, so whoever sets one must clear the other.
                this.IsAndroidSelected = false;
                this.TriggerFromMenu = false;
            }
        }
    }
}
