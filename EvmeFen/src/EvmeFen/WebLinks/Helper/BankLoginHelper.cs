/*
 * Drives partner bank login. A process-wide singleton fetches a partner's authorization redirect
 * URL from a REST endpoint, shows a MainContainer window on that URL, and returns the ReturnSLT
 * string the window produced. It also shows the invalid-credentials dialog and picks a logo image
 * by bank name. The force-closed flag lives on the shared singleton, so a caller must read it
 * after LaunchBankLoginDialog returns and before another launch.
 */
namespace EvmeFen.WebLinks.Helper
{
    using EvmeFen.Common.RestClient;
    using EvmeFen.WebLinks.Views;
    using Garmevo.Interface;
    using Garmevo.Interface.Net;
    using CyroLix.Authentication;
    using Intuit.Dalvevik.Services.Authentication;
    using System.IO;
    using System.Net;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Text;
    using System.Windows;
    using ErrorReporting = Garmevo.Interface.ErrorReport;

    /// <summary>
    /// JSON shape of the redirect response: an object holding a "uris" array, of which
    /// GetPartnerAuthRedirectURL uses only the first entry.
    /// </summary>
    [DataContract]
    internal class RedirectURIS
    {
        [DataMember(Name = "uris")]
        public string[] redirectURI { get; set; }
    }
    /// <summary>
    /// Defines the <see cref="BankLoginHelper" />.
    /// </summary>
    public class BankLoginHelper
    {
        #region Members
        /// <summary>
        /// Defines the bankLoginHelperInstance.
        /// </summary>
        private static readonly BankLoginHelper bankLoginHelperInstance = new BankLoginHelper();

        /// <summary>
        /// Defines the _RestServiceClient.
        /// </summary>
        private RestClientServiceHandler _RestServiceClient;
        #endregion
        /// <summary>
        /// Copied from the MainContainer after each shown dialog. It keeps its earlier value when
        /// no URL is found or the launch throws.
        /// </summary>
        public bool bankLoginWindowForceClosed { get; set; }

        #region Getter/Setter

        /// <summary>
        /// Initializes a new instance of the <see cref="BankLoginHelper"/> class.
        /// </summary>
        private BankLoginHelper()
        {
            // All calls reuse this single client, and each request replaces its customWebHeaders
            // before sending.
            _RestServiceClient = new RestClientServiceHandler(false);
        }

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static BankLoginHelper Instance
        {
            get { return bankLoginHelperInstance; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the first redirect URI for partnerUID. It returns an empty string when the
        /// result is null, the status is not 200, or anything throws, and only thrown failures are
        /// logged here.
        /// </summary>
        public string GetPartnerAuthRedirectURL(string partnerUID)
        {
            var webHeaderAuth = IoC.Resolve<IOAuthServices>(typeof(IOAuthServices).FullName).GetAuthHeaderToken();
            var authenticationServices = new AuthenticationServices();
            // The OAuth header dictionary is converted in place through the ref argument before
            // the fixed extra headers are added to it.
            authenticationServices.GetOIITokenHeaderFromFENVARIOToken(ref webHeaderAuth);
            webHeaderAuth["intuit_realmid"] = "50000003";
            webHeaderAuth["intuit_originatingip"] = "127.0.0.1";
            webHeaderAuth["Control"] = "no-cache";
            var finalURL = Garmevo.Interface.GarmevoConfig.ConfigInfo.Instance.GetPartnerAuthEndPointURL();
            // The configured endpoint is a format string, and partnerUID replaces its {0}
            // placeholder.
            finalURL = string.Format(finalURL, partnerUID);
            var fixedLink = "";
            try
            {
                IoC.Resolve<ErrorReporting.IErrorReport>(typeof(ErrorReporting.IErrorReport).FullName).LogData("PartnerAuthAPI::GetPartnerAuthURL - Calling for " + partnerUID, ErrorReporting.logType.INFO);
                _RestServiceClient.customWebHeaders = webHeaderAuth;
                WebResult webResult = _RestServiceClient.MakeHttpsRequest(finalURL, true, HttpsMethod.Get, "", "*/*", "", true, "");
                if (webResult != null && webResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    //parse the response
                    var ser = new DataContractJsonSerializer(typeof(RedirectURIS));
                    var stream1 = new MemoryStream(Encoding.UTF8.GetBytes(webResult.Response));
                    using (stream1)
                    {
                        var data = (RedirectURIS)ser.ReadObject(stream1);
                        // An empty uris array throws here; the catch below logs it and the result
                        // stays empty.
                        fixedLink = data.redirectURI[0];
                    }
                }
            }
            catch (System.Exception ex)
            {
                IoC.Resolve<ErrorReporting.IErrorReport>(typeof(ErrorReporting.IErrorReport).FullName).LogData("PartnerAuthAPI::GetPartnerAuthURL - Failed" + ex.Message, ErrorReporting.logType.ERRORLOG);
            }
            return fixedLink;
        }

        public bool IsBankLoginWindowForceClosed()
        {
            return bankLoginWindowForceClosed;
        }
        /// <summary>
        /// The LaunchBankLoginDialog.
        /// </summary>
        /// <param name="partnerUID">The partnerUID<see cref="string"/>.</param>
        /// <param name="bankName">The bankName<see cref="string"/>.</param>
        /// <param name="accounts">The accounts<see cref="string"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        public string LaunchBankLoginDialog(string partnerUID, string bankName, string accounts, bool bFromMigrationFlow, string partnerAuthUrlEndPoint)
        {
            var ReturnSLT = "";

            try
            {
                // A non-blank endpoint from the caller is used as is and skips the network lookup.
                string partnerAuthUrl = string.IsNullOrWhiteSpace(partnerAuthUrlEndPoint) ? GetPartnerAuthRedirectURL(partnerUID) : partnerAuthUrlEndPoint;
                if (!string.IsNullOrEmpty(partnerAuthUrl))
                {
                    IoC.Resolve<ErrorReporting.IErrorReport>(typeof(ErrorReporting.IErrorReport).FullName).LogData("PartnerAuthAPI::GetPartnerAuthURL - Succeeded for " + partnerUID + ". URL-" + partnerAuthUrl, ErrorReporting.logType.INFO);
                    IoC.Resolve<ErrorReporting.IErrorReport>(typeof(ErrorReporting.IErrorReport).FullName).LogData("PartnerAuthAPI::GetPartnerSLT -called for " + bankName + " and account- " + accounts, ErrorReporting.logType.INFO);
                    Window w = null;
                    w = new MainContainer(partnerAuthUrl, bankName, accounts, bFromMigrationFlow);

                    EvmeFen.Common.Utility.UtilityClass.ShowDialog(w);

                    // The flag and ReturnSLT are read from the window after
                    // UtilityClass.ShowDialog returns. Any exception along the way is logged and
                    // yields an empty string.
                    bankLoginWindowForceClosed = ((MainContainer)w).bankLoginWindowForceClosed;
                    ReturnSLT = ((MainContainer)w).ReturnSLT;
                }
                else
                {
                    IoC.Resolve<ErrorReporting.IErrorReport>(typeof(ErrorReporting.IErrorReport).FullName).LogData("PartnerAuthAPI::GetPartnerAuthURL - Failed for " + partnerUID + ", No URL Received", ErrorReporting.logType.ERRORLOG);
                }
            }
            catch (System.Exception e)
            {
                IoC.Resolve<ErrorReporting.IErrorReport>(typeof(ErrorReporting.IErrorReport).FullName).LogData($"bankLoginHelper.LaunchBankLoginDialog : {e.Message}", ErrorReporting.logType.ERRORLOG);
            }
            return ReturnSLT;
        }

        /// <summary>
        /// The ShowInvalidCredentialMsg.
        /// </summary>
        /// <param name="bMigrationCase">The bMigrationCase<see cref="bool"/>.</param>
        /// <param name="accounts">The accounts<see cref="string"/>.</param>
        /// <param name="strBankName">The strBankName<see cref="string"/>.</param>
        /// <returns>The <see cref="eUserAction"/>.</returns>
        public eUserAction ShowInvalidCredentialMsg(bool bMigrationCase, string accounts, string strBankName)
        {
            var w = new InvalidCredentials(strBankName, accounts);

            EvmeFen.Common.Utility.UtilityClass.ShowDialog(w);
            // The caller gets the UserAction left on the dialog once UtilityClass.ShowDialog
            // returns.
            return w.UserAction;
        }

        public System.Windows.Media.ImageSource GetLogoURI(string bankName)
        {
            // Falls back to a placeholder logo. The two name checks are case-sensitive substring
            // matches tried in order, so the first match wins, and bankName must not be null.
            var logoType = new System.Uri("../../../Common/Resources/Images/BankDummylogo.png", System.UriKind.Relative);

            if (bankName.Contains("Charles Schwab"))
            {
                logoType = new System.Uri("../../../Common/Resources/Images/charles_schwab.png", System.UriKind.Relative);
            }
            else if (bankName.Contains("Capital One"))
            {
                logoType = new System.Uri("../../../Common/Resources/Images/CapitalOne_logo.png", System.UriKind.Relative);
            }
            return new System.Windows.Media.Imaging.BitmapImage(logoType);
        }
        #endregion
    }
}
