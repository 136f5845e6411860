/*
 * Gets a partner authorization redirect URL and opens a bank-login window on it through a single
 * shared instance, returning the ReturnSLT value the window exposes. GetPartnerAuthRedirectURL
 * builds authentication headers, formats the configured endpoint with the partner UID, issues a
 * GET and takes the first entry of the JSON "uris" array. It logs any failure and returns an empty
 * string. LaunchBankLoginDialog uses a caller-supplied endpoint when one is given and fetches one
 * otherwise; an empty URL skips the window. The window's force-closed flag is copied into shared
 * state that IsBankLoginWindowForceClosed reads afterwards.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows;
using EvmeFen.Common.RestClient;
using EvmeFen.Common.Utility;
using EvmeFen.WebLinks.Model;
using EvmeFen.WebLinks.Views;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using ErrorReport = Garmevo.Interface.ServiceNames;
using QuickenConfig = Garmevo.Interface.GarmevoConfig;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;
using Newtonsoft.Json;

namespace EvmeFen.WebLinks.Helper
{
    /// <summary>
    /// Maps the response's "uris" array onto redirectURI for DataContractJsonSerializer.
    /// </summary>
    [DataContract]
    class RedirectURIS
    {
        [DataMember(Name = "uris")]
        public string[] redirectURI { get; set; }
    }
    public class BankLoginHelper
    {
        private readonly Common.RestClient.RestClientServiceHandler _RestServiceClient;

        public bool bankLoginWindowForceClosed { get; set; }
        //singleton
        private static readonly BankLoginHelper bankLoginHelperInstance = new BankLoginHelper();

        private BankLoginHelper()
        {
            _RestServiceClient = new Common.RestClient.RestClientServiceHandler(false);
        }

        public static BankLoginHelper Instance
        {
            get
            {
                return bankLoginHelperInstance;
            }
        }

        public string GetPartnerAuthRedirectURL(string partnerUID)
        {
            // Starts from the OAuth service's header set; the next call adds the OII token to the
            // same dictionary by reference, and the fixed headers below are added on top.
            var headers = IoC.Resolve<IOAuthServices>(typeof(IOAuthServices).ToString()).GetAuthHeaderToken();
            //Resolve OII token
            var automaticAuthService = new AuthenticationServices();
            automaticAuthService.GetOIITokenHeaderFromFENVARIOToken(ref headers);
            headers["intuit_realmid"] = "50000003";
            headers["intuit_originatingip"] = "127.0.0.1";
            headers["Control"] = "no-cache";
            var url = QuickenConfig.ConfigInfo.Instance.GetPartnerAuthEndPointURL();
            // The configured endpoint carries a {0} slot for the partner UID.
            url = string.Format(url, partnerUID);
            string redirectURISResponse = string.Empty;
            try
            {
                IoC.Resolve<IErrorReport>(ErrorReport.IErrorReport).LogData("PartnerAuthAPI::GetPartnerAuthURL - Calling for " + partnerUID, logType.eInformation);

                // Headers are assigned on the shared client before the request and remain assigned
                // there until replaced.
                _RestServiceClient.customWebHeaders = headers;
                WebResult result = _RestServiceClient.MakeHttpsRequest(url, true, HttpsMethod.Get, "", "*/*", string.Empty, true);
                
                // A null result or any status other than 200 leaves the empty-string result.
                if (result != null && result.HttpStatusCode == HttpStatusCode.OK)
                {
                    var responseObject = new DataContractJsonSerializer(typeof(RedirectURIS));

                    using (MemoryStream responseStream = new MemoryStream(Encoding.UTF8.GetBytes(result.Response)))
                    {

                        // An empty or missing uris array throws here and is caught below, so the
                        // method returns an empty string.
                        RedirectURIS redirectURISObject = (RedirectURIS)responseObject.ReadObject(responseStream);                        
                        //assign Redirect URIS array to redirect URISResponse
                        redirectURISResponse = redirectURISObject.redirectURI[0];
                    }
                }
            }
            catch (Exception e)
            {
                IoC.Resolve<IErrorReport>(ErrorReport.IErrorReport).LogData("PartnerAuthAPI::GetPartnerAuthURL - Failed" + e.Message, logType.eError);
            }
            return redirectURISResponse;
        }

        public bool IsBankLoginWindowForceClosed()
        {
            return bankLoginWindowForceClosed;
        }

        public string LaunchBankLoginDialog(string partnerUID, string bankName, string accounts, bool bFromMigrationFlow, string partnerAuthUrlEndPoint)
        {
            string tempUrl = string.Empty;
            try
            {
                string url;
                // A whitespace-only endpoint counts as missing, so the URL is fetched from the
                // service instead.
                url = string.IsNullOrWhiteSpace(partnerAuthUrlEndPoint) ? GetPartnerAuthRedirectURL(partnerUID) : partnerAuthUrlEndPoint;

                // Without a URL no window opens; the error is logged and an empty string is
                // returned.
                if (!string.IsNullOrEmpty(url))
                {
                    IoC.Resolve<IErrorReport>(ErrorReport.IErrorReport).LogData("PartnerAuthAPI::GetPartnerAuthURL - Succeeded for " + partnerUID + ". URL-" + url, logType.eInformation);
                    IoC.Resolve<IErrorReport>(ErrorReport.IErrorReport).LogData("PartnerAuthAPI::GetPartnerSLT -called for " + bankName + " and account- " + accounts, logType.eInformation);
                    Window mainContainer = null;
                    mainContainer = new MainContainer(url, bankName, accounts, bFromMigrationFlow);
                    UtilityClass.ShowDialog(mainContainer);
                    tempUrl = ((MainContainer)mainContainer).ReturnSLT;
                    // Updated only when a window is shown, so on other paths the flag keeps its
                    // value from an earlier call.
                    bankLoginWindowForceClosed = ((MainContainer)mainContainer).bankLoginWindowForceClosed;

                }
                else
                {
                    IoC.Resolve<IErrorReport>(ErrorReport.IErrorReport).LogData("PartnerAuthAPI::GetPartnerAuthURL - Failed for " + partnerUID + ", No URL Received", logType.eError);
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(ErrorReport.IErrorReport).LogData(string.Format("bankLoginHelper.LaunchBankLoginDialog : {0}", ex.Message), logType.eError);
            }
            return tempUrl;
        }

        public eUserAction ShowInvalidCredentialMsg(bool bMigrationCase, string accounts, string strBankName)
        {
            // Returns the action the user picked in the invalid-credentials dialog.
            var invalidCredentials = new Views.InvalidCredentials(strBankName, accounts);
            UtilityClass.ShowDialog(invalidCredentials);
            return invalidCredentials.UserAction;
        }
    }

}
