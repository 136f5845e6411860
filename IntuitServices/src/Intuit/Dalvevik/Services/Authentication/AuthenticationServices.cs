/*
 * Builds the account calls a signed-in user needs (sign-up, user lookup, profile and attribute
 * updates, single sign-on and app tokens) and drives the flow that decides whether a caller gets
 * auth headers or a sign-in or sign-up prompt. Most network methods share one shape. They check
 * connectivity with a DNS lookup and build an Endpoint from GetIUSServerBaseURL plus an
 * AuthSettings path. They attach auth headers flattened to "key:value" strings, then map 200 or
 * 204 to Success and anything else through the OAuth service's ParseWebExceptionCode. Token work
 * is handed to the IOAuthServices instance resolved under OAuthServiceKey.
 * RequestAuthHeadersManaged clears IsSignedIn and runs RequestAuthHeaders, and only AfterSignIn
 * sets IsSignedIn back to true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using FENVARIO.Authorization;
using RestSharp;
using System.Threading;
using System.Net.NetworkInformation;

using Garmevo.Service.Authentication;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.Net;
using WebResponse = Garmevo.Interface.Net.WebResponse;
using UserAttribute = Garmevo.Interface.App.UserAttribute;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface.Helpers;
using System.Diagnostics.Eventing.Reader;
using Newtonsoft.Json.Linq;
using System.Security;
using Newtonsoft.Json;
using Garmevo.Interface.GarmevoConfig;
using CyroLix.Authentication.Resources.Strings;
using System.Globalization;
using CyroLix.SubscriptionInfo;
using CyroLix.Authentication;

namespace Intuit.Dalvevik.Services.Authentication
{
    /// <summary>
    /// Holds three pieces of state across calls: IsSignedIn, written by RequestAuthHeadersManaged
    /// and AfterSignIn; LastResponseCode, the last SignInUser result; and CurrentPassword, which
    /// UpdateUserInfoExternal needs. The static QCSDataSetID.QdfAuthData is also read and written
    /// here, by SetQdfAuthData, ResetQdfAuthData and RequestAuthHeaders.
    /// </summary>
    public class AuthenticationServices : IAuthenticationServices
    {
        #region Class declarations

        /// <summary>
        /// The string passed to JsonObject is the type's JSON id, not a wrapper name; the member
        /// names come from JsonProperty, so an item serializes as {"name":...,"value":...}.
        /// </summary>
        [JsonObject("attribute")]
        public class NameValuePair
        {
            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("value")]
            public string Value { get; set; }
        }

        /// <summary>
        /// Wraps the name/value list so it serializes as {"attribute":[{...}]};
        /// GetTokenForAttribute always puts exactly one pair in it.
        /// </summary>
        [JsonObject]
        public class Attributes
        {
            [JsonProperty("attribute")]
            public List<NameValuePair> Attribute { get; set; }
        }

        /// <summary>
        /// Request body shared by GetQCSUserID and GetTokenForAttribute. Newtonsoft writes null
        /// members by default, so unset fields still appear with a null value; for example, a
        /// dataset-id-only request gives token and refreshToken as null next to "qcs-dataset-id".
        /// </summary>
        [JsonObject]
        public class RequestParam
        {
            [JsonProperty("token")]
            public string token { get; set; }

            [JsonProperty("refreshToken")]
            public Attributes refreshToken { get; set; }

            [JsonProperty("qcs-dataset-id")]
            public string datasetid { get; set; }

            /// <summary>
            /// Indented formatting only adds whitespace; the server sees the same JSON fields
            /// either way.
            /// </summary>
            public string Serialize()
            {
                return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
            }
        }

        /// <summary>
        /// The property names do not match the JSON keys they bind to: Html reads access_token, Url
        /// reads token_type and LinkedUserId reads expires_in. Callers get whatever text those keys
        /// hold.
        /// </summary>
        [JsonObject]
        public class SSOResponse
        {
            [JsonProperty("access_token")]
            public string Html { get; set; }

            [JsonProperty("token_type")]
            public string Url { get; set; }

            [JsonProperty("expires_in")]
            public string LinkedUserId { get; set; }
        }

        #endregion Class declarations

        #region Enum Declarations
        /// <summary>
        /// Every member has the value of OAuthVersion2, which is 0, so all these names compare
        /// equal. The OAuthVersion setter accepts any of them and rejects only a value cast from
        /// some other integer.
        /// </summary>
        public enum OAuthAPIVersion
        {
            OAuthVersion2,

            // Other names callers give the one OAuth version there is.
            OAuthV3 = OAuthVersion2, V2 = OAuthVersion2, V1 = OAuthVersion2, v1 = OAuthVersion2, V1_1 = OAuthVersion2,
            V2020 = OAuthVersion2, Version2 = OAuthVersion2, OAv2 = OAuthVersion2, oauth20 = OAuthVersion2,
            OAUTH_2_0 = OAuthVersion2, OAUTH1 = OAuthVersion2, V1OAuth = OAuthVersion2, iusoauth_v2 = OAuthVersion2,
            Default = OAuthVersion2, Internal = OAuthVersion2, OnlineServices_1_0 = OAuthVersion2,
            Venus_OAuthServices = OAuthVersion2, LegacyWebFlow = OAuthVersion2,
        }
        #endregion Enum Declarations

        #region Public Delegate Declarations
        /// <summary>
        /// Signature of GetAuthStateDone handlers; the AuthEventArgs carries the TargetAuthState
        /// the handler should act on.
        /// </summary>
        public delegate void AuthStateHandler(object sender, AuthEventArgs e);
        #endregion

        #region Event Declarations

        /// <summary>
        /// Raised with TargetAuthState set to GetSignUp by RequestAuthHeaders, or to GetSignIn by
        /// SignInUserFlow. With no subscriber the raise is skipped and no prompt appears, so the
        /// pending request ends without IsSignedIn being set.
        /// </summary>
        public event AuthStateHandler GetAuthStateDone;

        #endregion Event Declarations

        #region Member Variables

        /// <summary>
        /// IoC lookup keys. Every IOAuthServices, IAuth, IQWAppManager and IAuthenticationServices
        /// instance this class uses is resolved by one of these strings, so they must match the
        /// keys used at registration.
        /// </summary>
        private const string OAuthServiceKey = "Intuit.Dalvevik.Services.Authentication.IOAuthServices";
        private const string AppManagerKey = "Intuit.Dalvevik.Garmevo.Interface.App.ICQWAppManager";
        private const string AuthKey = "Intuit.Dalvevik.Garmevo.Interface.Auth.IAuth";
        private const string AuthenticationServicesKey = "Intuit.Dalvevik.Services.Authentication.IAuthenticationServices";

        /// <summary>
        /// Starts at the enum's default, 0, which equals OAuthVersion2. The field alone registers
        /// nothing; only assigning OAuthVersion registers a service.
        /// </summary>
        private OAuthAPIVersion selectedOAuthVersion;

        private readonly CultureInfo currentUiCulture;

        /// <summary>
        /// Set by callers. UpdateUserInfoExternal refuses to run while it is null, and
        /// EndUpdateSession empties it.
        /// </summary>
        public System.Security.SecureString CurrentPassword { get; set; }

        /// <summary>
        /// Result flag for the current RequestAuthHeadersManaged run. That method clears it first
        /// and AfterSignIn sets it, so it reads true only if that run's flow reached AfterSignIn.
        /// </summary>
        private bool IsSignedIn { get; set; }

        /// <summary>
        /// Assigning this is what puts an OAuth2Service under OAuthServiceKey, the key every OAuth
        /// call in this class resolves.
        /// </summary>
        public OAuthAPIVersion OAuthVersion
        {
            get
            {
                return selectedOAuthVersion;
            }

            set
            {
                selectedOAuthVersion = value;

                // Only OAuthVersion2 and its aliases pass. Any other number cast to the enum
                // throws ArgumentException after selectedOAuthVersion has already been stored.
                if (selectedOAuthVersion == OAuthAPIVersion.OAuthVersion2)
                {
                    IoC.Register<IOAuthServices>(OAuthServiceKey, new OAuth2Service());
                }
                else
                {
                    throw new ArgumentException("Invalid OAuth version");
                }
            }
        }

        /// <summary>
        /// Records a real result only after SignInUser runs. InitializeLastResponseCode puts
        /// GenericError back, and callers treat that code as "nothing recorded since the reset".
        /// </summary>
        private SignUpResponse LastResponseCode { get; set; }

        #endregion Member Variables

        #region Constructor

        /// <summary>
        /// Any exception raised in these setup steps is caught and only its message is read, so
        /// construction continues with whatever state was set before the failure.
        /// </summary>
        public AuthenticationServices()
        {
            try
            {
                IsSignedIn = false;

                // Logger.TraceSourceLevels is assigned on every construction, before the culture
                // and response-code setup.
                Logger.TraceSourceLevels = System.Diagnostics.SourceLevels.Error;

                currentUiCulture = Thread.CurrentThread.CurrentUICulture;
                InitializeLastResponseCode();
            }
            catch (Exception serviceex)
            {
                string errorMsg = serviceex.Message;
            }
        }

        #endregion Constructor

        #region logMessage

        /// <summary>
        /// Logs a JSON message after masking secrets. The pattern matches a quoted key of
        /// currentPassword, password, answer or value, then a colon and a quoted string, optionally
        /// inside one pair of brackets. The match is replaced by the key with five asterisks. For
        /// example, "password":"abc" becomes "password":"*****", and "answer":["x"] becomes
        /// "answer":"*****" with the brackets dropped.
        /// </summary>
        private void ConnLogAddSafe(string message, short severity)
        {
            // Group 1 captures the double quote, and each \1 reuses it. That forces the key and
            // the value to be quoted the same way; unquoted values such as numbers are left as
            // they are.
            string currentPasswordRgex = "(\")(currentPassword|password|answer|value)\\1:(\\[?)\\1([^\"]+)\\1(\\]?)";
            string newMessage = Regex.Replace(message, currentPasswordRgex, "\"$2\":\"*****\"");
            var appManager = Garmevo.Interface.IoC.Resolve<IQWAppManager>(AppManagerKey);
            appManager.AddConnLogMsg(newMessage, severity, "Authentication");
        }

        /// <summary>
        /// Writes the message as is to the app manager's connection log under the "Authentication"
        /// category; use ConnLogAddSafe for request or response bodies that may hold passwords.
        /// </summary>
        private void ConnLogAdd(string message, short severity)
        {
            var appManager = Garmevo.Interface.IoC.Resolve<IQWAppManager>(AppManagerKey);
            appManager.AddConnLogMsg(message, severity, "Authentication");
        }

        #endregion

        #region private functions
        /// <summary>
        /// GenericError is the marker for "no sign-in result yet"; GetUserInfoExternal and
        /// GetAttribute reset to it so a stale result from an earlier call is not returned.
        /// </summary>
        private void InitializeLastResponseCode()
        {
            LastResponseCode = new SignUpResponse(SignUpReturnCode.GenericError)
            {
                ResponseMessage = null
            };
        }

        /// <summary>
        /// SecureString.Clear empties the contents but keeps the object, so CurrentPassword stays
        /// non-null after this call.
        /// </summary>
        public void EndUpdateSession()
        {
            if (CurrentPassword != null)
            {
                CurrentPassword.Clear();
            }
        }

        public string GetIUSServerBaseURL()
        {
            var ipAddress = string.Empty;
            var port = string.Empty;
            var iniFileData = Garmevo.Interface.IoC.Resolve<IAuth>(AuthKey);
            string baseUriString = ConfigInfo.Instance.GetQCSBaseURL();


            // A blank or whitespace-only IPAddress counts as absent; the Port key is read only
            // when an address is present.
            ipAddress = iniFileData.GetINIValue(AuthenticationResources.INI_File_BullseyeURL, "DockerToken", "IPAddress");
            if (!string.IsNullOrWhiteSpace(ipAddress))
            {
                port = iniFileData.GetINIValue(AuthenticationResources.INI_File_BullseyeURL, "DockerToken", "Port");
                baseUriString = "http://" + ipAddress + ":" + port;
            }
            

            return baseUriString;
        }

        // Gets the full Url of Data Platform service, including environment specific URI.
        public string GetDataPlatformBaseUrl()
        {
            return ConfigInfo.Instance.GetDataPlatformUrl();
        }

        /// <summary>
        /// Concatenates the QCS base URL and the FENVARIOToOIIURL setting with no separator, so the
        /// setting has to begin with its own path slash.
        /// </summary>
        public string GetFENVARIOToOIIURL()
        {
            var appManager = Garmevo.Interface.IoC.Resolve<IAuth>(AuthKey);

            return ConfigInfo.Instance.GetQCSBaseURL() + (string)AuthSettings.Default["FENVARIOToOIIURL"];
        }

        /// <summary>
        /// Returns true and replaces the shared QdfAuthData only when the JSON parses. Blank input
        /// or a parse failure returns false and leaves the previous value in place. The JSON text
        /// null parses to a null object, which clears the data and still returns true.
        /// </summary>
        public bool SetQdfAuthData(string strQdfAuthDataJson)
        {
            bool ret = false;
            if (!string.IsNullOrWhiteSpace(strQdfAuthDataJson))
            {
                try
                {
                    // QdfAuthData is static and shared; RequestAuthHeaders falls back to its
                    // qdfdata for the signed-up flag and user name when the local values are
                    // missing.
                    QCSDataSetID.QdfAuthData = Newtonsoft.Json.JsonConvert.DeserializeObject<QdfAuthData>(strQdfAuthDataJson);
                    ret = true;
                }
                catch(Exception)
                {
                    ret = false;
                }
            }
            return ret;
        }
        /// <summary>
        /// Clearing this stops RequestAuthHeaders from using the qdf's signed-up flag and user name
        /// as fallbacks.
        /// </summary>
        public void ResetQdfAuthData()
        {
            QCSDataSetID.QdfAuthData = null;
        }

        /// <summary>
        /// Same scheme as GetFENVARIOToOIIURL, with the FENVARIOUserIDURL setting; GetQCSUserID
        /// posts to this address.
        /// </summary>
        public string GetFENVARIOUserIDURL()
        {
            var appManager = Garmevo.Interface.IoC.Resolve<IAuth>(AuthKey);
            return ConfigInfo.Instance.GetQCSBaseURL() + (string)AuthSettings.Default["FENVARIOUserIDURL"];
        }

        /// <summary>
        /// Builds the sign-in URL from the configured sign-in host plus "/signin" and asks for an
        /// authorization code. With no existing query, ".../signin" becomes
        /// ".../signin?response_type=code".
        /// </summary>
        private String GetIUSSignInServerBaseURL()
        {
            var appManager = Garmevo.Interface.IoC.Resolve<IAuth>(AuthKey);
            var baseUriBuilder = new UriBuilder(new Uri(ConfigInfo.Instance.GetSignInURL() + @"/signin"));

            // UriBuilder.Query returns the query with its leading '?'. Assigning text that starts
            // with '?' would give a doubled '?', so the non-empty branch strips the mark first and
            // then appends response_type=code directly to the existing text.
            if (baseUriBuilder.Query.Length == 0)
            {
                baseUriBuilder.Query = baseUriBuilder.Query + "response_type=code";
            }
            else
            {
                var query = baseUriBuilder.Query;
                int index = query.IndexOf('?');
                query = query.Remove(index, 1);
                query = query + "response_type=code";
                baseUriBuilder.Query = query;
            }

            return baseUriBuilder.Uri.AbsoluteUri;
        }

        /// <summary>
        /// Builds the same code-request URL, but from the UPS_ReAuthServerBaseURL path, and names
        /// the account to sign in. A null username is URL-encoded to nothing, which leaves
        /// "garmevo-id=" with an empty value and no lock-id.
        /// </summary>
        private String GetIUSSignInServerBaseURL(string username)
        {
            var appManager = Garmevo.Interface.IoC.Resolve<IAuth>(AuthKey);
            string baseUri = ConfigInfo.Instance.GetSignInURL();
            string oAuthPath = (string)AuthSettings.Default["UPS_ReAuthServerBaseURL"];
            Uri serverUri = new Uri(baseUri + oAuthPath);

            var lockID = string.Empty;
            // The lock-id flag is added only for a non-empty username, so the sign-in page gets
            // the account name and is told to keep it.
            if (!String.IsNullOrEmpty(username))
            {
                lockID = "&lock-id";
            }
            UriBuilder baseUriBuilder = new UriBuilder(serverUri);

            if (baseUriBuilder.Query.Length == 0)
            {
                string escapedUsername = System.Web.HttpUtility.UrlEncode(username);

                // HttpUtility.UrlEncode turns, for example, "a b@c" into "a+b%40c", so the name
                // cannot break the query. The parameters are then garmevo-id, response_type=code
                // and, when the name is set, lock-id.
                baseUriBuilder.Query = baseUriBuilder.Query + "garmevo-id=" + escapedUsername + "&response_type=code" + lockID;
            }
            else
            {
                var query = baseUriBuilder.Query;
                int index = query.IndexOf('?');
                query = query.Remove(index, 1);
                string escapedUsername = System.Web.HttpUtility.UrlEncode(username);

                query = query + "garmevo-id=" + escapedUsername + "&response_type=code" + lockID;
                baseUriBuilder.Query = query;
            }

            return baseUriBuilder.Uri.AbsoluteUri;
        }

        /// <summary>
        /// Same query handling as the plain sign-in URL, but rooted at the FENVARIO base URL plus
        /// "/migration"; CreateWebMigrationRequest sends its request here.
        /// </summary>
        private String GetIUSMigrationServerBaseURL()
        {
            var appManager = Garmevo.Interface.IoC.Resolve<IAuth>(AuthKey);
            var baseUriBuilder = new UriBuilder(new Uri(ConfigInfo.Instance.GetFENVARIOBaseURL() + @"/migration"));

            if (baseUriBuilder.Query.Length == 0)
            {
                baseUriBuilder.Query = baseUriBuilder.Query + "response_type=code";
            }
            else
            {
                var query = baseUriBuilder.Query;
                int index = query.IndexOf('?');
                query = query.Remove(index, 1);
                query = query + "response_type=code";
                baseUriBuilder.Query = query;
            }

            return baseUriBuilder.Uri.AbsoluteUri;
        }

        /// <summary>
        /// Sign-up counterpart of GetIUSMigrationServerBaseURL, rooted at the FENVARIO base URL
        /// plus "/signup".
        /// </summary>
        private String GetIUSSignUpServerBaseURL()
        {
            var appManager = Garmevo.Interface.IoC.Resolve<IAuth>(AuthKey);
            var baseUriBuilder = new UriBuilder(new Uri(ConfigInfo.Instance.GetFENVARIOBaseURL() + @"/signup"));

            if (baseUriBuilder.Query.Length == 0)
            {
                baseUriBuilder.Query = baseUriBuilder.Query + "response_type=code";
            }
            else
            {
                var query = baseUriBuilder.Query.ToString();
                int index = query.IndexOf('?');
                query = query.Remove(index, 1);
                query = query + "response_type=code";
                baseUriBuilder.Query = query;
            }

            return baseUriBuilder.Uri.AbsoluteUri;
        }

        /// <summary>
        /// Re-authentication URL from the same host and path as the named sign-in URL, with
        /// "sign-in-only=true&amp;reauth" in front. For example, user "jo" with no existing query
        /// gives
        /// "?sign-in-only=true&amp;reauth&amp;garmevo-id=jo&amp;response_type=code&amp;lock-id".
        /// </summary>
        private String GetIUSReAuthServerBaseURL(string username)
        {
            var appManager = Garmevo.Interface.IoC.Resolve<IAuth>(AuthKey);
            string baseUri = ConfigInfo.Instance.GetSignInURL();
            string oAuthPath = (string)AuthSettings.Default["UPS_ReAuthServerBaseURL"];
            Uri serverUri = new Uri(baseUri + oAuthPath);

            var lockID = string.Empty;
            if (!String.IsNullOrEmpty(username))
            {
                lockID = "&lock-id";
            }
            UriBuilder baseUriBuilder = new UriBuilder(serverUri);

            if (baseUriBuilder.Query.Length == 0)
            {
                string escapedUsername = System.Web.HttpUtility.UrlEncode(username);

                baseUriBuilder.Query = baseUriBuilder.Query + "sign-in-only=true&reauth&garmevo-id=" + escapedUsername + "&response_type=code" + lockID;
            }
            else
            {
                var query = baseUriBuilder.Query.ToString();
                int index = query.IndexOf('?');
                query = query.Remove(index, 1);
                string escapedUsername = System.Web.HttpUtility.UrlEncode(username);

                query = query + "sign-in-only=true&reauth&garmevo-id=" + escapedUsername + "&response_type=code" + lockID;
                baseUriBuilder.Query = query;
            }

            return baseUriBuilder.Uri.AbsoluteUri;
        }

        #endregion private functions

        #region SignInUser API

        /// <summary>
        /// Each Create method only picks the URL; the OAuth service's CreateWebSignInRequest turns
        /// it into the request string. Sign-up and re-auth reuse that same call with their own
        /// URLs.
        /// </summary>
        public string CreateWebSignInRequest()
        {
            string sUriToReuestAuthorization = GetIUSSignInServerBaseURL();
            return IoC.Resolve<IOAuthServices>(OAuthServiceKey).CreateWebSignInRequest(sUriToReuestAuthorization);
        }

        public string CreateWebSignInRequest(string username)
        {
            string sUriToReuestAuthorization = GetIUSSignInServerBaseURL(username);
            return IoC.Resolve<IOAuthServices>(OAuthServiceKey).CreateWebSignInRequest(sUriToReuestAuthorization);
        }

        /// <summary>
        /// Unlike the other Create methods, this one passes the user, token and dataset id to the
        /// OAuth service's migration call and returns its QcsUserId.
        /// </summary>
        public QcsUserId CreateWebMigrationRequest(string username, string accesstoken, string datasetid)
        {
            string sUriToReuestAuthorization = GetIUSMigrationServerBaseURL();
            return IoC.Resolve<IOAuthServices>(OAuthServiceKey).CreateWebMigrationRequest(sUriToReuestAuthorization, username, accesstoken, datasetid);
        }

        public String CreateWebSignUpRequest()
        {
            string sUriToReuestAuthorization = GetIUSSignUpServerBaseURL();
            return IoC.Resolve<IOAuthServices>(OAuthServiceKey).CreateWebSignInRequest(sUriToReuestAuthorization);
        }

        public String CreateWebReAuthRequest(string username)
        {
            string sUriToReuestAuthorization = GetIUSReAuthServerBaseURL(username);
            return IoC.Resolve<IOAuthServices>(OAuthServiceKey).CreateWebSignInRequest(sUriToReuestAuthorization);
        }


        /// <summary>
        /// A non-empty INI value in the FENVARIO section overrides the IUS_HostedUI_ServerBaseURL
        /// setting; an empty or missing INI entry falls back to the setting.
        /// </summary>
        public string GetIUS_HostedUI_ServerBaseURL()
        {
            var iniFile = Garmevo.Interface.IoC.Resolve<IAuth>(AuthKey);

            string hostedUIUrl = iniFile.GetINIValue(AuthenticationResources.INI_File_BullseyeURL,
                                                    AuthenticationResources.INI_SectionFENVARIO,
                                                    AuthenticationResources.INI_KeyUPS_HostedUI_ServerBaseURL);
            if (string.IsNullOrEmpty(hostedUIUrl))
            {
                hostedUIUrl = (string)AuthSettings.Default["IUS_HostedUI_ServerBaseURL"];
            }
  
            return hostedUIUrl;
        }

        /// <summary>
        /// Same INI-over-settings rule as GetIUS_HostedUI_ServerBaseURL, using the survey key and
        /// the Survey_ServerBaseURL setting.
        /// </summary>
        private string GetSurveyServerBaseUrl()
        {
            var iniFile = Garmevo.Interface.IoC.Resolve<IAuth>(AuthKey);

            string surveyUrl = iniFile.GetINIValue(AuthenticationResources.INI_File_BullseyeURL,
                                                    AuthenticationResources.INI_SectionFENVARIO,
                                                    AuthenticationResources.INI_KeySurveyServerBaseURL);
            if (string.IsNullOrEmpty(surveyUrl))
            {
                surveyUrl = (string)AuthSettings.Default["Survey_ServerBaseURL"];
            }

            return surveyUrl;
        }

        /// <summary>
        /// Returns the QCS base URL unchanged; the INI file is not consulted.
        /// </summary>
        private string GetCanadaRegistrationServerUrl()
        {
            var iniFile = Garmevo.Interface.IoC.Resolve<IAuth>(AuthKey);

            return ConfigInfo.Instance.GetQCSBaseURL();
        }

        /// <summary>
        /// False unless the INI value parses as a bool of true. bool.TryParse accepts "true" in any
        /// letter case; a missing or unreadable entry leaves false.
        /// </summary>
        private bool Survey_IsTestData()
        {
            bool testdata = false;

            var iniFileData = Garmevo.Interface.IoC.Resolve<IAuth>(AuthKey);

            bool.TryParse(iniFileData.GetINIValue(AuthenticationResources.INI_File_BullseyeURL, AuthenticationResources.INI_SectionFENVARIO, AuthenticationResources.INI_KeySurvey_IsTestData), out testdata);

            return testdata;
        }

        public string GetIUSUsernameRecoveryURL(string eMail = null)
        {
            return (string)AuthSettings.Default["IUS_UsernameRecoveryURL"];
        }

        /// <summary>
        /// A null userId returns the bare setting. Any other value, even an empty string, appends
        /// "?username=" plus the URL-encoded id; for example "a b" becomes "?username=a+b".
        /// </summary>
        public string GetIUSPasswordRecoveryURL(string userId = null)
        {
            string passwordRecoveryUrl = (string)AuthSettings.Default["IUS_PasswordRecoveryURL"];
            if (userId != null)
            {
                passwordRecoveryUrl = passwordRecoveryUrl + "?username=" + System.Web.HttpUtility.UrlEncode(userId);
            }

            return passwordRecoveryUrl;
        }

        /// <summary>
        /// Builds the embedded account-page URL in three steps: an environment-specific base, a
        /// fixed query ending in "domain=", then a client id and the current bearer token.
        /// Environments not listed start from an empty base. PreProd and Build get no client id, so
        /// their URL ends right after "domain=".
        /// </summary>
        public string GetGarmevoAccountsURL(string username)
        {
            string redirectUrl = string.Empty;
            if(ConfigInfo.Instance.GetGarmevoRunningEnvironment() == ConfigInfo.EnvironmentMode.Modelstation)
            {
                redirectUrl = (string)AuthSettings.Default["MyAccounts_Redirect_URL"];
            }
            else if (ConfigInfo.EnvironmentMode.QueenLab == ConfigInfo.Instance.GetGarmevoRunningEnvironment())
            {
                redirectUrl = (string)AuthSettings.Default["MyAccounts_Redirect_URL_QA"];
            }
            else if (ConfigInfo.EnvironmentMode.Staging == ConfigInfo.Instance.GetGarmevoRunningEnvironment())
            {
                redirectUrl = (string)AuthSettings.Default["MyAccounts_Redirect_URL_STG"];
            }
            else if (ConfigInfo.EnvironmentMode.PreProd == ConfigInfo.Instance.GetGarmevoRunningEnvironment())
            {
                redirectUrl = (string)AuthSettings.Default["MyAccounts_Redirect_URL_PREPROD"];
            }
            else if (ConfigInfo.EnvironmentMode.Build == ConfigInfo.Instance.GetGarmevoRunningEnvironment())
            {
                redirectUrl = (string)AuthSettings.Default["MyAccounts_Redirect_URL_BLD"];
            }

            // This fixed tail ends in "domain=", so the client id appended next becomes that
            // parameter's value.
            redirectUrl += "?hide-nav=1&show-downloads=1&site=us&embed=1&domain=";

            var client_id = string.Empty;
            // Client ids exist only for Modelstation, QueenLab and Staging; every other
            // environment leaves client_id empty.
            if (ConfigInfo.Instance.GetGarmevoRunningEnvironment() == Garmevo.Interface.GarmevoConfig.ConfigInfo.EnvironmentMode.Modelstation)
            {
                client_id = (string)AuthSettings.Default["MyAccounts_Client_ID"];
            }
            else if (Garmevo.Interface.GarmevoConfig.ConfigInfo.EnvironmentMode.QueenLab == Garmevo.Interface.GarmevoConfig.ConfigInfo.Instance.GetGarmevoRunningEnvironment())
            {
                client_id = (string)AuthSettings.Default["MyAccounts_Client_ID_QA"];
            }
            else if (Garmevo.Interface.GarmevoConfig.ConfigInfo.EnvironmentMode.Staging == Garmevo.Interface.GarmevoConfig.ConfigInfo.Instance.GetGarmevoRunningEnvironment())
            {
                client_id = (string)AuthSettings.Default["MyAccounts_Client_ID_Stg"];
            }

            redirectUrl = redirectUrl + client_id;

            // Goes through the IoC-registered IAuthenticationServices rather than this instance.
            // That can start the full sign-in flow, and no headers are added if it ends without a
            // signed-in user.
            var authService = Garmevo.Interface.IoC.Resolve<IAuthenticationServices>(AuthenticationServicesKey);
            WebHeaderCollection authHeaders;
            authService.RequestAuthHeadersManaged(out authHeaders);
            if (authHeaders != null)
            {
                // Takes only the first flattened header. "Authorization:Bearer abc" becomes
                // "bearer=abc", which is then appended after "&". A first header of any other form
                // is appended unchanged.
                string authHeaderArray = authService.ConvertAuthHeadersToStringArray(authHeaders)[0];
                authHeaderArray = authHeaderArray.Replace("Authorization:Bearer ", "bearer=");
                redirectUrl += "&";
                redirectUrl += authHeaderArray;
            }

            return redirectUrl;
        }

        /// <summary>
        /// Registers a new account, then signs it in. The request carries the app-level token from
        /// GetAuthTokenForSignUp, not a user token, and a failure to get that token is returned as
        /// is. The body is logged with passwords masked.
        /// </summary>
        public SignUpResponse SignUpUser(SignUpRequest signUpRequestObj)
        {
            ConnLogAdd("Entering SignUpUser", 1);
            SignUpResponse signUpResponse = new SignUpResponse();

            // Every network method in this class checks DNS first and returns
            // L10N_NO_INTERNET_CONNWindow_DataUpload without a request when the lookup fails.
            if (IsConnectedToInternet())
            {
                string baseUriString = GetIUSServerBaseURL();

                Endpoint webEndpoint = new Endpoint()
                {
                    Address = baseUriString + (string)AuthSettings.Default["IUS_PostSignUpURL"],
                    BasicHttpBinding = new BasicHttpBindingType
                    {
                        Method = "POST",
                        Timeout = 30000,
                        Headers = new BasicHttpBindingTypeHeaders()
                        {
                            ContentType = "application/json"
                        }
                    }
                };


                WebHeaderCollection authHeaderCollection;

                var resp = IoC.Resolve<IOAuthServices>(OAuthServiceKey).GetAuthTokenForSignUp(out authHeaderCollection);
                if (resp.ResponseCodeEnum != SignUpReturnCode.NoError)
                {
                    return resp;
                }

                webEndpoint.BasicHttpBinding.CustomHeaders = ConvertAuthHeadersToStringArray(authHeaderCollection);

                WebResponse webResponse = new WebResponse();

                string signUpMessage = signUpRequestObj.Serialize();
                // ConnLogAddSafe masks the password field in the serialized request before it is
                // logged.
                ConnLogAddSafe(signUpMessage, 1);
                var result = webResponse.GetPostResponse(webEndpoint, signUpMessage, System.Text.Encoding.UTF8, false);

                if (!String.IsNullOrEmpty(result.Response))
                {
                    signUpResponse.ResponseMessage = result.Response;
                    ConnLogAdd("Response" + result.Response, 1);
                }

                // The result's StatusCode carries the HTTP status number under the
                // WebExceptionStatus type, so 200 is compared by casting HttpStatusCode.OK.
                if (result.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    signUpResponse.ResponseCodeEnum = SignUpReturnCode.Success;

                    // The sign-in result is not checked or returned. The caller sees Success for
                    // the sign-up even if the follow-up sign-in fails, though SignInUser still
                    // records its result in LastResponseCode.
                    IoC.Resolve<IAuthenticationServices>(AuthenticationServicesKey).SignInUser(signUpRequestObj.Username, ConvertStringToSecureString(signUpRequestObj.Password));
                }
                else
                {
                    // The parsed response replaces signUpResponse entirely, including the
                    // ResponseMessage set above.
                    signUpResponse = IoC.Resolve<IOAuthServices>(OAuthServiceKey).ParseWebExceptionCode(result.StatusCode, result.Response);
                }
            }
            else
            {
                signUpResponse.ResponseCodeEnum = SignUpReturnCode.L10N_NO_INTERNET_CONNWindow_DataUpload;
            }

            return signUpResponse;
        }

        /// <summary>
        /// Looks up the account by id with a GET on the sign-up path plus "/" + userId, and returns
        /// its Username through the out parameter. username stays null on every path except a 200
        /// reply with a non-empty Username.
        /// </summary>
        public SignUpResponse GetUsernameFromUserID(string userId, out string username)
        {
            ConnLogAdd("Entering GetUsernameFromUserID", 1);
            SignUpResponse signUpResponse = new SignUpResponse();
            username = null;

            // An empty or null id fails with QUSERIDEMPTY before any connectivity check or
            // request.
            if (string.IsNullOrEmpty(userId))
            {
                signUpResponse.ResponseCodeEnum = SignUpReturnCode.QUSERIDEMPTY;
                return signUpResponse;
            }

            if (IsConnectedToInternet())
            {
                string baseUriString = GetIUSServerBaseURL();


                Endpoint webEndpoint = new Endpoint()
                {
                    Address = baseUriString + (string)AuthSettings.Default["IUS_PostSignUpURL"],
                };
                webEndpoint.Address = webEndpoint.Address + @"/" + userId;

                webEndpoint.BasicHttpBinding = new BasicHttpBindingType
                {
                    Method = "GET",
                    Timeout = 30000,
                    Headers = new BasicHttpBindingTypeHeaders()
                    {
                        ContentType = "application/json"
                    }
                };


                WebHeaderCollection authHeaderCollection;

                var resp = IoC.Resolve<IOAuthServices>(OAuthServiceKey).GetAuthTokenForSignUp(out authHeaderCollection);
                if (resp.ResponseCodeEnum != SignUpReturnCode.NoError)
                {
                    return resp;
                }
                webEndpoint.BasicHttpBinding.CustomHeaders = ConvertAuthHeadersToStringArray(authHeaderCollection);


                WebResponse webResponse = new WebResponse();
                var result = webResponse.GetResponse(webEndpoint, false);

                if (!String.IsNullOrEmpty(result.Response))
                {
                    signUpResponse.ResponseMessage = result.Response;
                    ConnLogAdd("Response" + result.Response, 1);

                }

                if (result.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    var serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(SignUpRequest));

                    Stream memoryStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(result.Response));
                    try
                    {
                        SignUpRequest authenticatedUserDetails = (SignUpRequest)serializer.ReadObject(memoryStream);
                        // A reply that parses but has an empty Username keeps whatever code the
                        // new SignUpResponse started with, not Success.
                        if (!String.IsNullOrEmpty(authenticatedUserDetails.Username))
                        {
                            username = authenticatedUserDetails.Username;
                            signUpResponse.ResponseCodeEnum = SignUpReturnCode.Success;
                        }
                    }
                    catch
                    {
                        signUpResponse.ResponseCodeEnum = SignUpReturnCode.InvalidResponse;
                        signUpResponse.ResponseMessage = "Invalid Response";
                    }
                }
                else
                {
                    signUpResponse = IoC.Resolve<IOAuthServices>(OAuthServiceKey).ParseWebExceptionCode(result.StatusCode, result.Response);
                }
            }
            else
            {
                signUpResponse.ResponseCodeEnum = SignUpReturnCode.L10N_NO_INTERNET_CONNWindow_DataUpload;
            }

            return signUpResponse;
        }

        /// <summary>
        /// Queries the sign-up path with the escaped name and fields=none, and turns the reply into
        /// a code. A 200 means the name is found and maps to L10N_USERNAME_REJECTED. ProtocolError,
        /// Timeout and NameResolutionFailure have their own codes, and any other status leaves
        /// UnknownError.
        /// </summary>
        public SignUpReturnCode CheckUsernameAvailability(string username)
        {
            ConnLogAdd("Entering CheckUsernameAvailability", 1);
            SignUpReturnCode retCode = SignUpReturnCode.UnknownError;

            if (IsConnectedToInternet())
            {
                string baseUriString = GetIUSServerBaseURL();

                Endpoint webEndpoint = new Endpoint()
                {
                    Address = baseUriString + (string)AuthSettings.Default["IUS_PostSignUpURL"],
                    BasicHttpBinding = new BasicHttpBindingType
                    {
                        Method = "GET",
                        Timeout = 30000
                    }
                };

                // Uri.EscapeDataString turns, for example, "a b" into "a%20b"; a null username
                // throws ArgumentNullException here.
                string param = @"?username={0}&fields=none";
                webEndpoint.Address += string.Format(param, System.Uri.EscapeDataString(username));

                WebHeaderCollection authHeaderCollection;

                var resp = IoC.Resolve<IOAuthServices>(OAuthServiceKey).GetAuthTokenForSignUp(out authHeaderCollection);
                if (resp.ResponseCodeEnum != SignUpReturnCode.NoError)
                {
                    return resp.ResponseCodeEnum;
                }
                webEndpoint.BasicHttpBinding.CustomHeaders = ConvertAuthHeadersToStringArray(authHeaderCollection);

                WebResponse webResponse = new WebResponse();
                var result = webResponse.GetResponse(webEndpoint, false);

                if (!String.IsNullOrEmpty(result.Response))
                {
                    ConnLogAdd(result.Response, 1);
                }

                // StatusCode is compared both with a cast HTTP code and with real
                // WebExceptionStatus members, because the field can carry either kind of value.
                if (result.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    retCode = SignUpReturnCode.L10N_USERNAME_REJECTED;
                }
                else if (result.StatusCode == WebExceptionStatus.ProtocolError)
                {
                    retCode = SignUpReturnCode.L10N_USERNAME_ERROR;
                }
                else if (result.StatusCode == WebExceptionStatus.Timeout)
                {
                    retCode = SignUpReturnCode.TimeoutError;
                }
                else if (result.StatusCode == WebExceptionStatus.NameResolutionFailure)
                {
                    retCode = SignUpReturnCode.NoInternetConnection;
                }
            }
            else
            {
                retCode = SignUpReturnCode.L10N_NO_INTERNET_CONNWindow_DataUpload;
            }

            return retCode;
        }

        /// <summary>
        /// Makes sure the named user holds a live session and returns that session's headers. If an
        /// access token exists for that user, nothing is sent. If it belongs to another user, that
        /// user is signed out first and the named one signed in. With no valid token it signs in
        /// directly.
        /// </summary>
        private SignUpResponse ValidateSessionAndGetToken(String username, System.Security.SecureString password, out WebHeaderCollection authHeaderCollection)
        {
            SignUpResponse retCode = new SignUpResponse();
            if (IoC.Resolve<IOAuthServices>(OAuthServiceKey).CheckAuthorizationAPI(out authHeaderCollection) == AuthorizationState.AuthenticatedWithAccessToken)
            {
                string prevUserName;
                IoC.Resolve<IOAuthServices>(OAuthServiceKey).GetRecentUserName(out prevUserName);
                // The name comparison is ordinal and case-sensitive, so "Jo" versus "jo" still
                // forces a sign-out and a new sign-in.
                if (prevUserName != username)
                {
                    // Server will be returning 403 if SignIn triggered with same user Id, while Sign Out is not got updated on server.
                    // So do SignOut to make sure (even not needed).....
                    IoC.Resolve<IOAuthServices>(OAuthServiceKey).SignOutUserAPI();
                    retCode = IoC.Resolve<IOAuthServices>(OAuthServiceKey).SignInUser(username, password);
                }
                else
                {
                    // Already siggned-in with required username....
                    retCode.ResponseCodeEnum = SignUpReturnCode.NoError;
                }
            }
            else
            {
                retCode = IoC.Resolve<IOAuthServices>(OAuthServiceKey).SignInUser(username, password);
            }

            // On success the headers come from GetAuthHeaderToken and replace whatever
            // CheckAuthorizationAPI wrote. On failure authHeaderCollection keeps that earlier
            // value, and callers return before using it.
            if (retCode.ResponseCodeEnum == SignUpReturnCode.NoError)
            {
                authHeaderCollection = IoC.Resolve<IOAuthServices>(OAuthServiceKey).GetAuthHeaderToken();
            }

            return retCode;
        }
        /// <summary>
        /// Validates the user's own credentials, then updates the profile. The password goes to the
        /// session check as a SecureString but travels in plain text inside UserInfo, because the
        /// update body must include the current password.
        /// </summary>
        public SignUpResponse UpdateUserInfoExtended(string currentUsername, string currentPassword, SignUpRequest userDetails)
        {
            SignUpResponse signUpResponse = new SignUpResponse();

            if (IsConnectedToInternet())
            {
                WebHeaderCollection authHeaderCollection;

                var retCode = ValidateSessionAndGetToken(currentUsername, ConvertStringToSecureString(currentPassword), out authHeaderCollection);
                if (retCode.ResponseCodeEnum != SignUpReturnCode.NoError)
                {
                    return retCode;
                }

                // UserInfo pairs the new details with the current password; its serialized form is
                // what the PUT sends and what ConnLogAddSafe masks.
                UserInfo updateInfo = new UserInfo { UserDetails = userDetails, CurrentPassword = currentPassword };
                signUpResponse = UpdateUserInfoInternal(authHeaderCollection, updateInfo);
            }
            else
            {
                signUpResponse.ResponseCodeEnum = SignUpReturnCode.L10N_NO_INTERNET_CONNWindow_DataUpload;
            }

            return signUpResponse;
        }

        /// <summary>
        /// Sends the update as a PUT to the user's "/me" resource. Only 204 NoContent counts as
        /// success, and the session is then adjusted to match the new details. Connectivity is
        /// checked here again, even when a caller already checked it.
        /// </summary>
        public SignUpResponse UpdateUserInfoInternal(WebHeaderCollection authHeaders, UserInfo updateDetails)
        {
            ConnLogAdd("UpdateUserInfoInternal", 1);
            SignUpResponse signUpResponse = new SignUpResponse();

            if (IsConnectedToInternet())
            {
                string baseUriString = GetIUSServerBaseURL();


                Endpoint webEndpoint = new Endpoint()
                {
                    Address = baseUriString + (string)AuthSettings.Default["IUS_PostSignUpURL"] + @"/me",
                };


                webEndpoint.BasicHttpBinding = new BasicHttpBindingType
                {
                    Method = "PUT",
                    Timeout = 30000,
                    Headers = new BasicHttpBindingTypeHeaders()
                    {
                        ContentType = "application/json"
                    },
                    CustomHeaders = ConvertAuthHeadersToStringArray(authHeaders)
                };

                WebResponse webResponse = new WebResponse();
                string updateInfoJson = updateDetails.Serialize();
                ConnLogAddSafe(updateInfoJson, 1);
                var result = webResponse.GetPostResponse(webEndpoint, updateInfoJson, System.Text.Encoding.UTF8, false);


                if (!String.IsNullOrEmpty(result.Response))
                {
                    signUpResponse.ResponseMessage = result.Response;
                    ConnLogAdd(signUpResponse.ResponseMessage, 1);
                }

                // Order matters after success. A password change is tested first and ends the
                // session, so a request that changes both password and username only signs out.
                // The username branch runs only when the password is unchanged or empty.
                if (result.StatusCode == (WebExceptionStatus)HttpStatusCode.NoContent)
                {
                    signUpResponse.ResponseCodeEnum = SignUpReturnCode.Success;
                    string currentLoggedinUserName;
                    IoC.Resolve<IOAuthServices>(OAuthServiceKey).GetRecentUserName(out currentLoggedinUserName);
                    // A non-empty new password that differs from the current one makes the stored
                    // token stale. The user is signed out and CurrentPassword is cleared, so the
                    // next request prompts for sign-in.
                    if (!String.IsNullOrEmpty(updateDetails.UserDetails.Password) &&
                        (updateDetails.UserDetails.Password != updateDetails.CurrentPassword))
                    {
                        // Close current session and ask user to login again
                        SignOutUser();
                        EndUpdateSession();
                    }
                    else if (currentLoggedinUserName != updateDetails.UserDetails.Username)
                    {
                        // Already Signed-in using CurrentLoggedin user.
                        // Try to SignIn with updated user..
                        SignInUser(updateDetails.UserDetails.Username, ConvertStringToSecureString(updateDetails.CurrentPassword));
                    }
                }
                else
                {
                    signUpResponse = IoC.Resolve<IOAuthServices>(OAuthServiceKey).ParseWebExceptionCode(result.StatusCode, result.Response);
                }
            }
            else
            {
                signUpResponse.ResponseCodeEnum = SignUpReturnCode.L10N_NO_INTERNET_CONNWindow_DataUpload;
            }

            return signUpResponse;
        }

        /// <summary>
        /// Profile update for the signed-in session, without asking for credentials. Headers come
        /// from the managed flow with no session restart, and the current password comes from
        /// CurrentPassword. When no headers come back, GenericError is returned.
        /// </summary>
        public SignUpResponse UpdateUserInfoExternal(SignUpRequest userDetails)
        {
            SignUpResponse retCode = new SignUpResponse { ResponseCodeEnum = SignUpReturnCode.GenericError };

            WebHeaderCollection authheadersCollection;
            RequestAuthHeadersManaged(out authheadersCollection, bRestartSession: false);

            if (authheadersCollection != null)
            {
                UserInfo updateInfo = new UserInfo { UserDetails = userDetails };

                // Checked only after headers were obtained, so the sign-in flow may already have
                // run when PasswordNotInitialized is returned.
                if (CurrentPassword == null)
                {
                    retCode.ResponseCodeEnum = SignUpReturnCode.PasswordNotInitialized;
                    return retCode;
                }

                // The SecureString is turned into a plain string here because the update body
                // carries the current password as JSON text.
                var passwordStr = PasswordHelper.MarshallPasswordString(CurrentPassword);
                updateInfo.CurrentPassword = passwordStr;
                retCode = UpdateUserInfoInternal(authheadersCollection, updateInfo);
            }

            return retCode;
        }

        /// <summary>
        /// Fetches the profile through the managed header flow. bRestartSession becomes
        /// bMaintainSession, which makes RequestAuthHeaders sign out first and so forces a fresh
        /// sign-in.
        /// </summary>
        public SignUpResponse GetUserInfoExternal(out SignUpRequest userDetails, bool bRestartSession = false)
        {
            InitializeLastResponseCode();

            SignUpResponse retCode = new SignUpResponse { ResponseCodeEnum = SignUpReturnCode.GenericError };
            userDetails = null;

            WebHeaderCollection authheadersCollection;
            RequestAuthHeadersManaged(out authheadersCollection, bRestartSession);
            if (authheadersCollection != null)
            {
                retCode = GetUserInfoInternal(authheadersCollection, out userDetails);
            }
            else
            {
                // With no headers, the result of a SignInUser call made during the flow is
                // returned; when none ran since the reset, GenericError stands.
                if (LastResponseCode.ResponseCodeEnum != SignUpReturnCode.GenericError)
                {
                    retCode = LastResponseCode;
                }
            }

            return retCode;
        }
        /// <summary>
        /// Credential-checked counterpart of GetUserInfoExternal: ValidateSessionAndGetToken makes
        /// sure the named user is signed in before the GET on "/me".
        /// </summary>
        public SignUpResponse GetUserInfoExtended(string username, System.Security.SecureString password, out SignUpRequest userInfo)
        {
            SignUpResponse retCode = new SignUpResponse();
            userInfo = null;

            if (IsConnectedToInternet())
            {
                WebHeaderCollection authHeaderCollection;

                var retcode = ValidateSessionAndGetToken(username, password, out authHeaderCollection);
                if (retcode.ResponseCodeEnum != SignUpReturnCode.NoError)
                {
                    return retcode;
                }
                retCode = GetUserInfoInternal(authHeaderCollection, out userInfo);
            }
            else
            {
                retCode.ResponseCodeEnum = SignUpReturnCode.L10N_NO_INTERNET_CONNWindow_DataUpload;
            }

            return retCode;
        }
        /// <summary>
        /// Shared GET of "/me". Success is set as soon as the status is 200 and is downgraded to
        /// InvalidResponse only if the body does not parse as a SignUpRequest. userInfo stays null
        /// on every failure.
        /// </summary>
        private SignUpResponse GetUserInfoInternal(WebHeaderCollection authHeaders, out SignUpRequest userInfo)
        {
            ConnLogAdd("Entering GetUserInfoInternal", 1);
            SignUpResponse retCode = new SignUpResponse();
            userInfo = null;

            if (IsConnectedToInternet())
            {
                string baseUriString = GetIUSServerBaseURL();


                Endpoint webEndpoint = new Endpoint()
                {
                    Address = baseUriString + (string)AuthSettings.Default["IUS_PostSignUpURL"] + @"/me",
                    BasicHttpBinding = new BasicHttpBindingType
                    {
                        Method = "GET",
                        Timeout = 30000,
                        Headers = new BasicHttpBindingTypeHeaders()
                        {
                            ContentType = "application/json"
                        },
                        CustomHeaders = ConvertAuthHeadersToStringArray(authHeaders)
                    }
                };


                WebResponse webResponse = new WebResponse();
                var result = webResponse.GetResponse(webEndpoint, false);

                if (!String.IsNullOrEmpty(result.Response))
                {
                    retCode.ResponseMessage = result.Response;
                    ConnLogAdd(result.Response, 1);
                }

                if (result.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    retCode.ResponseCodeEnum = SignUpReturnCode.Success;

                    var serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(SignUpRequest));

                    Stream memoryStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(result.Response));
                    // DataContractJsonSerializer throws on malformed JSON; the catch turns that
                    // into InvalidResponse with a fixed message in place of the raw body.
                    try
                    {
                        userInfo = (SignUpRequest)serializer.ReadObject(memoryStream);
                    }
                    catch
                    {
                        retCode.ResponseCodeEnum = SignUpReturnCode.InvalidResponse;
                        retCode.ResponseMessage = "Invalid Response";
                    }

                }
                else
                {
                    retCode = IoC.Resolve<IOAuthServices>(OAuthServiceKey).ParseWebExceptionCode(result.StatusCode, result.Response);
                }
            }
            else
            {
                retCode.ResponseCodeEnum = SignUpReturnCode.L10N_NO_INTERNET_CONNWindow_DataUpload;
            }

            return retCode;
        }

        /// <summary>
        /// Writes user attributes with a PUT on "/me" plus the encrypted or plain attributes path;
        /// only 204 counts as success. Every attribute's Namespace is overwritten with the offering
        /// id first, so callers cannot target another namespace.
        /// </summary>
        public SignUpResponse UpdateAttribute(UserAttribute attributeDetails, bool bEncrypted = true)
        {
            SignUpResponse retCode = new SignUpResponse { ResponseCodeEnum = SignUpReturnCode.GenericError };

            WebHeaderCollection authheadersCollection;
            RequestAuthHeadersManaged(out authheadersCollection);
            // Without headers it returns GenericError before the connectivity check; unlike the
            // getters, it does not report LastResponseCode.
            if (authheadersCollection == null)
            {
                return retCode;
            }
            ConnLogAdd("UpdateAttribute", 1);
            if (IsConnectedToInternet())
            {
                string baseUriString = GetIUSServerBaseURL();

                Endpoint webEndpoint = new Endpoint()
                {
                    Address = baseUriString + (string)AuthSettings.Default["IUS_PostSignUpURL"] + @"/me",
                };


                if (bEncrypted)
                {
                    webEndpoint.Address = webEndpoint.Address + (string)AuthSettings.Default["IUS_EncryptedAttributesAPI"];
                }
                else
                {
                    webEndpoint.Address = webEndpoint.Address + (string)AuthSettings.Default["IUS_AttributesAPI"];
                }

                webEndpoint.BasicHttpBinding = new BasicHttpBindingType
                {
                    Method = "PUT",
                    Timeout = 30000,
                    Headers = new BasicHttpBindingTypeHeaders()
                    {
                        ContentType = "application/json"
                    },
                    CustomHeaders = ConvertAuthHeadersToStringArray(authheadersCollection)
                };

                WebResponse webResponse = new WebResponse();

                var offerId = IoC.Resolve<IAuthenticationServices>(AuthenticationServicesKey).GetOfferingID();
                // The offering id comes from the IoC-registered IAuthenticationServices, which
                // GetAttribute matches through its attr_namespace filter when it reads the values
                // back.
                for (int i = 0; i < attributeDetails.Attributes.Length; ++i)
                {
                    attributeDetails.Attributes[i].Namespace = offerId;
                }

                string attributeMessages = attributeDetails.Serialize();
                ConnLogAddSafe(attributeMessages, 1);
                var result = webResponse.GetPostResponse(webEndpoint, attributeMessages, System.Text.Encoding.UTF8, false);

                if (!String.IsNullOrEmpty(result.Response))
                {
                    retCode.ResponseMessage = result.Response;
                    ConnLogAdd(retCode.ResponseMessage, 1);
                }

                if (result.StatusCode == (WebExceptionStatus)HttpStatusCode.NoContent)
                {
                    retCode.ResponseCodeEnum = SignUpReturnCode.Success;
                }
                else
                {
                    retCode = IoC.Resolve<IOAuthServices>(OAuthServiceKey).ParseWebExceptionCode(result.StatusCode, result.Response);
                }
            }
            else
            {
                retCode.ResponseCodeEnum = SignUpReturnCode.L10N_NO_INTERNET_CONNWindow_DataUpload;
            }

            return retCode;
        }

        /// <summary>
        /// Reads attributes for the current offering. The address is built as base + sign-up path
        /// [+ "/" + userId] + attributes path + "?attr_namespace=" + offering id [+
        /// "&amp;attr_name=" + name]. With name "x" and a user id present, for example, both
        /// optional parts appear.
        /// </summary>
        public SignUpResponse GetAttribute(out UserAttribute attributeDetails, bool bEncrypted = true, string name = null, bool qdbNotOpen = false, string userId = null)
        {
            InitializeLastResponseCode();

            SignUpResponse retCode = new SignUpResponse { ResponseCodeEnum = SignUpReturnCode.GenericError };
            attributeDetails = null;

            WebHeaderCollection authheadersCollection;
            // When qdbNotOpen is set, the token is read straight from the OAuth service without
            // the sign-in flow, and the caller's userId is kept.
            if (qdbNotOpen)
            {
                authheadersCollection = IoC.Resolve<IOAuthServices>(OAuthServiceKey).GetAuthHeaderToken();
            }
            else
            {
                // In the normal path the caller's userId is discarded and replaced by the one
                // IAuth reports for the current data.
                RequestAuthHeadersManaged(out authheadersCollection);
                userId = IoC.Resolve<IAuth>(AuthKey).GetUserID();
            }

            if (authheadersCollection != null)
            {
                ConnLogAdd("GetAttribute", 1);
                if (IsConnectedToInternet())
                {
                    string baseUriString = GetIUSServerBaseURL();

                    Endpoint webEndpoint = new Endpoint()
                    {
                        Address = baseUriString + (string)AuthSettings.Default["IUS_PostSignUpURL"],
                    };

                    if (!String.IsNullOrEmpty(userId))
                    {
                        webEndpoint.Address = webEndpoint.Address + @"/" + userId;
                    }

                    if (bEncrypted)
                    {
                        webEndpoint.Address = webEndpoint.Address + (string)AuthSettings.Default["IUS_EncryptedAttributesAPI"];
                    }
                    else
                    {
                        webEndpoint.Address = webEndpoint.Address + (string)AuthSettings.Default["IUS_AttributesAPI"];
                    }

                    // The namespace filter uses this instance's GetOfferingID; name is appended as
                    // given, without escaping.
                    webEndpoint.Address = webEndpoint.Address + "?attr_namespace=" + GetOfferingID();

                    if (!String.IsNullOrEmpty(name))
                    {
                        webEndpoint.Address = webEndpoint.Address + "&attr_name=" + name;
                    }

                    webEndpoint.BasicHttpBinding = new BasicHttpBindingType
                    {
                        Method = "GET",
                        Timeout = 30000,
                        Headers = new BasicHttpBindingTypeHeaders()
                        {
                            ContentType = "application/json"
                        },
                        CustomHeaders = ConvertAuthHeadersToStringArray(authheadersCollection)
                    };

                    WebResponse webResponse = new WebResponse();
                    var result = webResponse.GetResponse(webEndpoint, false);

                    if (!String.IsNullOrEmpty(result.Response))
                    {
                        retCode.ResponseMessage = result.Response;
                        // Attribute replies carry "value" fields, so the masking logger hides them
                        // before the body reaches the connection log.
                        ConnLogAddSafe(result.Response, 1);
                    }

                    if (result.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                    {
                        retCode.ResponseCodeEnum = SignUpReturnCode.Success;
                        var serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(UserAttribute));

                        Stream memoryStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(result.Response));
                        try
                        {
                            attributeDetails = (UserAttribute)serializer.ReadObject(memoryStream);

                        }
                        catch
                        {
                            retCode.ResponseCodeEnum = SignUpReturnCode.InvalidResponse;
                            retCode.ResponseMessage = "Invalid Response";
                        }
                    }
                    else
                    {
                        retCode = IoC.Resolve<IOAuthServices>(OAuthServiceKey).ParseWebExceptionCode(result.StatusCode, result.Response);
                    }
                }
                else
                {
                    retCode.ResponseCodeEnum = SignUpReturnCode.L10N_NO_INTERNET_CONNWindow_DataUpload;
                }
            }
            else
            {
                if (LastResponseCode.ResponseCodeEnum != SignUpReturnCode.GenericError)
                {
                    retCode = LastResponseCode;
                }
            }

            return retCode;
        }

        /// <summary>
        /// Runs the sign-in flow and returns true with fresh headers only if that run reached
        /// AfterSignIn. With bDoNotShowSignInPopUp set, a missing or initial token returns false
        /// before the flow starts. authHeaders then holds whatever CheckAuthorizationAPI wrote.
        /// isDatasetIdNotRequire does not affect the result.
        /// </summary>
        public bool RequestAuthHeadersManaged(out WebHeaderCollection authHeaders, bool bRestartSession = false, bool bDoNotShowSignInPopUp = false, bool isDatasetIdNotRequire = false)
        {
            // Clearing the flag first makes the return value reflect only this run, not an earlier
            // sign-in.
            IsSignedIn = false;
            authHeaders = null;

            RequestAuthHeadersEventArgs raArgs = new RequestAuthHeadersEventArgs
            {
                bMaintainSession = bRestartSession,
                OpenVault = true,
            };

            // If the thread is not STA then we cannot display any UI if the user isnt already signed in.
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
            {
                // Sign-in dialogs need an STA thread. Both a failed switch and an exception
                // suppress the prompt, so background callers only get headers for an existing
                // session.
                try
                {
                    Thread.CurrentThread.TrySetApartmentState(ApartmentState.STA);
                    // If it failed to set the thread into an STA then we won't show the dialog
                    if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
                    {
                        bDoNotShowSignInPopUp = true;
                    }
                }
                catch(Exception)
                {
                    bDoNotShowSignInPopUp = true;
                }
            }

            // Only InitialState and NoToken stop here. Other states, such as an expired token,
            // still run the full flow, which may refresh the token without any UI.
            if (bDoNotShowSignInPopUp)
            {
                var checkUserSignIn = IoC.Resolve<IOAuthServices>(OAuthServiceKey).CheckAuthorizationAPI(out authHeaders);
                if (checkUserSignIn == AuthorizationState.InitialState || checkUserSignIn == AuthorizationState.NoToken)
                {
                    return false;
                }
            }
            // RequestAuthHeaders may raise GetAuthStateDone, and the handler runs before control
            // returns here.
            RequestAuthHeaders(raArgs);

            // Headers are read again after the flow rather than passed back from it.
            if (IsSignedIn)
            {
                authHeaders = IoC.Resolve<IOAuthServices>(OAuthServiceKey).GetAuthHeaderToken();
            }

            return IsSignedIn;
        }

        /// <summary>
        /// Only AuthenticatedWithAccessToken counts; an expired token returns false even though a
        /// refresh might succeed.
        /// </summary>
        public bool IsUserSignedIn()
        {
            bool result = false;

            AuthorizationState authState = IoC.Resolve<IOAuthServices>(OAuthServiceKey).GetAuthorizationState();
            if (authState == AuthorizationState.AuthenticatedWithAccessToken)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Decides whether the caller needs sign-up, sign-in, a token refresh or nothing. When no
        /// account is signed up, it clears any session and raises GetSignUp. Otherwise it compares
        /// the qdf's owner with the authenticated user, signs out on a mismatch, and passes to
        /// HandleAuthorizationFlow unless one of the rules below stops it.
        /// </summary>
        public void RequestAuthHeaders(RequestAuthHeadersEventArgs e)
        {
            AuthEventArgs authArgs = new AuthEventArgs
            {
                CallerStruct = e.CallerStruct,
                IsRequestForManaged = e.IsRequestForManaged,
                OpenVault = e.OpenVault,
                bMaintainSession = e.bMaintainSession,
                NeedOIIToken = e.NeedOIIToken
            };

            // bMaintainSession set means a forced restart: the session is ended first, so the flow
            // below sees no valid token.
            if (authArgs.bMaintainSession)
            {
                SignOutUser();
            }

            var authManager = Garmevo.Interface.IoC.Resolve<IAuth>(AuthKey);

            // The local signed-up flag wins. The qdf's flag is consulted only when the local flag
            // is false and qdf data has been loaded through SetQdfAuthData.
            bool userSignedupFlag = authManager.IsUserSignedup();
            if( (!userSignedupFlag) && (QCSDataSetID.QdfAuthData != null) && (QCSDataSetID.QdfAuthData.qdfdata != null) )
            {
                userSignedupFlag = QCSDataSetID.QdfAuthData.qdfdata.garmevoUserSignedupFlag;
            }

            if ( !userSignedupFlag )
            {
                if (IoC.Resolve<IOAuthServices>(OAuthServiceKey).GetAuthorizationState() == AuthorizationState.AuthenticatedWithAccessToken)
                {
                    IoC.Resolve<IOAuthServices>(OAuthServiceKey).SignOutUserAPI();
                }

                //User is not signed-up.  Jump to the SignUp state.
                authArgs.TargetAuthState = AuthEventArgs.AuthState.GetSignUp;
                if (GetAuthStateDone != null)
                {
                    GetAuthStateDone(this, authArgs);
                }
            }
            else
            {
                // The subscription user name comes from an offline export, so no network call is
                // made; a blank result falls back to the qdf's user name.
                SubscriptionClientService subscrService = new SubscriptionClientService(true);
                subscrService.ExportProductInformationSubscrRequestOffline();
                string subscriptionUserName = subscrService.UserName;
                /* Check for userName in QRW first and derive from QDF later*/
                if (string.IsNullOrWhiteSpace(subscriptionUserName) &&
                    (QCSDataSetID.QdfAuthData != null) &&
                    (QCSDataSetID.QdfAuthData.qdfdata != null) &&
                    (!string.IsNullOrEmpty(QCSDataSetID.QdfAuthData.qdfdata.garmevoUserName)))
                {
                    subscriptionUserName = QCSDataSetID.QdfAuthData.qdfdata.garmevoUserName;
                }
                string authUserName = string.Empty;
                authUserName = authManager.GetAuthUserName();
                /* Check for userName in QRW first and derive from QDF later, QdfAuthData if null is handled above*/
                if (string.IsNullOrWhiteSpace(authUserName) &&
                    (QCSDataSetID.QdfAuthData != null) &&
                    (QCSDataSetID.QdfAuthData.qdfdata != null) &&
                    (!string.IsNullOrEmpty(QCSDataSetID.QdfAuthData.qdfdata.garmevoUserName)))
                {
                    authUserName = QCSDataSetID.QdfAuthData.qdfdata.garmevoUserName;
                }
                var appManager = IoC.Resolve<IQWAppManager>(AppManagerKey);
                IAuth iAuth = IoC.Resolve<IAuth>(AuthKey);

                // Signs out when the data file's owner differs from the authenticated user,
                // compared ignoring case in the current culture. No ownership change may be in
                // progress, and the state must not be no-subscription. For example, "A" against
                // "a" counts as the same user and keeps the session.
                if (appManager.IsChangeOwnerInProgress() == false &&
                    iAuth.IsNoSubscrState() == false && // This scenario occurs only on MAC T1.
                    string.IsNullOrWhiteSpace(subscriptionUserName) == false &&
                    string.Equals(authUserName, subscriptionUserName, StringComparison.CurrentCultureIgnoreCase) == false &&
                    IoC.Resolve<IOAuthServices>(OAuthServiceKey).GetAuthorizationState() == AuthorizationState.AuthenticatedWithAccessToken)
                {
                    // User has trying to open a qdf which does not belong to currently signed in user.
                    // So Sign out current user, because VALIDATE required to fetch new OII token, etc
                    IoC.Resolve<IOAuthServices>(OAuthServiceKey).SignOutUserAPI();
                }

                WebHeaderCollection headers;
                AuthorizationState authState = IoC.Resolve<IOAuthServices>(OAuthServiceKey).CheckAuthorizationAPI(out headers);
                // Starts true, and each rule below can only clear it. It ends false when there is
                // no auth user name outside a change of owner, when a different user has no token,
                // or when there is no token during registration.
                bool isRegInProgress = true;
                if (String.IsNullOrWhiteSpace(authUserName) && !appManager.IsChangeOwnerInProgress())
                {
                    isRegInProgress = false;
                }
                // Fix of QSTF-249: Registration Please wait dialog coming even though logged in user is different from the qdf
                if ((!String.IsNullOrWhiteSpace(authUserName)) && (!String.IsNullOrWhiteSpace(subscriptionUserName)) && (String.Compare(authUserName, subscriptionUserName, StringComparison.CurrentCultureIgnoreCase) != 0) && authState == AuthorizationState.NoToken)
                {
                    isRegInProgress = false;
                }
                // During registration with no token, the flow is skipped so no sign-in prompt
                // interrupts it.
                if ((authState == AuthorizationState.NoToken) && (appManager.IsRegistrationInProgress()))
                {
                    isRegInProgress = false;
                }

                // InitialState never reaches HandleAuthorizationFlow, whose switch would throw for
                // it.
                if (isRegInProgress && authState != AuthorizationState.InitialState)
                {
                    HandleAuthorizationFlow(authArgs);
                }
            }
        }

        #endregion

        #region RefreshToken API

        /// <summary>
        /// Exchanges a token or a dataset id for the QCS user record. It returns null when both
        /// inputs are empty, on any non-200 reply, or on any exception, and the exception is
        /// logged.
        /// </summary>
        public QcsUserId GetQCSUserID(string accesstoken, string datasetid)
        {
            try
            {
                IWebResponse webResponse = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());

                string parValues = string.Empty;

                // Replace removes every "Bearer" in the string before trimming, so "Bearer abc"
                // becomes "abc".
                if (!string.IsNullOrEmpty(accesstoken))
                {
                    accesstoken = accesstoken.Replace("Bearer", "").Trim();
                }

                // Only one field is filled: a non-empty datasetid wins and the token is left out
                // of the body, even when both were given.
                var requestParam = new RequestParam();

                if (!string.IsNullOrEmpty(datasetid))
                {
                    requestParam.datasetid = datasetid;
                    parValues = requestParam.Serialize();
                }
                else if (!string.IsNullOrEmpty(accesstoken))
                {
                    requestParam.token = accesstoken;
                    parValues = requestParam.Serialize();
                }

                // With neither input there is no body and no request, and the method falls through
                // to return null.
                if (!string.IsNullOrEmpty(accesstoken) || !string.IsNullOrEmpty(datasetid))
                {
                    var result = webResponse.GetPostResponse(GetFENVARIOToUserIDEndPoint(accesstoken, datasetid), parValues, System.Text.Encoding.UTF8, false);

                    if (result.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                    {

                        return Newtonsoft.Json.JsonConvert.DeserializeObject<QcsUserId>(result.Response); ;
                    }
                }

            }
            catch (Exception)
            {
                ConnLogAdd("Exception while fetching OII token from FENVARIO token", 1);
            }

            return null;
        }

        /// <summary>
        /// Both parameters are accepted but unread; the address is always GetFENVARIOUserIDURL.
        /// </summary>
        private Endpoint GetFENVARIOToUserIDEndPoint(string accesstoken, string datasetid)
        {
            var contentType = "*/*";

            return new Endpoint()
            {
                Address = GetFENVARIOUserIDURL(),
                BasicHttpBinding = new BasicHttpBindingType
                {
                    Method = "POST",
                    Timeout = 30000,
                    Headers = new BasicHttpBindingTypeHeaders()
                    {
                        ContentType = "application/json",
                        Accept = contentType
                    }
                }
            };
        }

        /// <summary>
        /// Swaps a FENVARIO bearer token in header for an OII token, in place. A dataset id of 0
        /// clears the whole collection. An empty reply or any exception, including the WebException
        /// DownloadString throws on an HTTP error, leaves header unchanged and only logs.
        /// </summary>
        public void GetOIITokenHeaderFromFENVARIOToken(ref WebHeaderCollection header)
        {
            try
            {
                string response;
                using (WebClient restRequest = new WebClient())
                {
                    ulong qcsdatasetid = 0;
                    if (QCSDataSetID.DataSetValidtyCheck())
                    {
                        qcsdatasetid = QCSDataSetID.GetQCSDataSetID();
                    }
                    else
                    {
                        ConnLogAdd("GetOIITokenHeaderFromFENVARIOToken : Dataset validity check failed", 1);
                    }

                    // A failed validity check also leaves the id at 0, so both cases end with the
                    // cleared collection and the same log line.
                    if (0 == qcsdatasetid)
                    {
                        header.Clear();
                        ConnLogAdd("GetOIITokenHeaderFromFENVARIOToken : Dataset Id is 0", 1);
                        return;
                    }

                    // The request reuses the caller's Authorization value and adds the dataset id
                    // and client id the service needs to pick the OII token.
                    restRequest.Headers.Set("Authorization", header.Get("Authorization"));
                    restRequest.Headers.Set("qcs-dataset-id", qcsdatasetid.ToString());
                    restRequest.Headers.Set("app-client-id", ConfigInfo.Instance.GetClientID());
                    restRequest.Headers.Set("Timeout", "30000");
                    response = restRequest.DownloadString(GetFENVARIOToOIIURL());
                }

                if (string.IsNullOrEmpty(response))
                {
                    ConnLogAdd("Failed to get OII token from FENVARIO token", 1);
                    return;
                }

                OIITokenInfo oiiToken = null;
                var serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(OIITokenInfo));
                Stream memoryStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(response));
                using (memoryStream)
                {
                    oiiToken = (OIITokenInfo)serializer.ReadObject(memoryStream);
                    // Only the Authorization entry is overwritten; the other headers in the
                    // collection are kept.
                    header["Authorization"] = @"Bearer " + oiiToken.AccessToken;
                }
            }
            catch (Exception ex)
            {
                ConnLogAdd("GetOIITokenHeaderFromFENVARIOToken : Exception while fetching OII token from FENVARIO token : " + ex.Message, 1);
            }
        }

        #endregion

        #region RESTful Authentication
        /// <summary>
        /// Final step of a successful flow. It takes the OAuth service's headers, swaps in an OII
        /// token when asked, marks this run as signed in, and pushes the headers to IAuth's
        /// SendAuthHeaders for non-managed requests. e must be an AuthEventArgs, or the cast
        /// throws.
        /// </summary>
        public void AfterSignIn(EventArgs e)
        {
            WebHeaderCollection headersCollection = IoC.Resolve<IOAuthServices>(OAuthServiceKey).GetAuthHeaderToken();

            AuthEventArgs data = (AuthEventArgs)e;
            if (data.NeedOIIToken)
            {
                // Get OII token from FENVARIO token.
                GetOIITokenHeaderFromFENVARIOToken(ref headersCollection);
            }

            // The only place IsSignedIn becomes true; RequestAuthHeadersManaged returns this flag.
            IsSignedIn = true;

            var appManager = Garmevo.Interface.IoC.Resolve<IAuth>(AuthKey);

            CAuthHeadersResponseObj authHeader = new CAuthHeadersResponseObj
            {
                _webHeaders = headersCollection,
                _userObject = data.CallerStruct,
                _bSuccess = true
            };

            // Managed callers receive their headers through RequestAuthHeadersManaged's out
            // parameter instead, so nothing is sent here for them.
            if (!data.IsRequestForManaged)
            {
                appManager.SendAuthHeaders(authHeader);
            }
        }


        /// <summary>
        /// Flattens a header collection for Endpoint.CustomHeaders. Each key becomes "key:v1,v2"
        /// with no space after the colon; for example, Authorization with "Bearer x" gives
        /// "Authorization:Bearer x". GetGarmevoAccountsURL relies on that exact form.
        /// </summary>
        public string[] ConvertAuthHeadersToStringArray(WebHeaderCollection authHeaderCollection)
        {
            int nHeaders = authHeaderCollection.Count;
            string[] headerstrings = new string[nHeaders];

            for (int i = 0; i < nHeaders; ++i)
            {
                string key = authHeaderCollection.GetKey(i);
                string[] values = authHeaderCollection.GetValues(key);
                string valueString = "";

                // A key with no values leaves its slot in the array null; the array length always
                // equals the header count.
                if (values != null && values.Length != 0)
                {
                    for (int j = 0; j < values.Length; ++j)
                    {
                        valueString += values[j];
                        if (j != values.Length - 1)
                        {
                            valueString += ",";
                        }
                    }
                    String headerstr = key + ":" + valueString;
                    headerstrings[i] = headerstr;
                }
            }

            return headerstrings;
        }

        /// <summary>
        /// Thin wrapper over the OAuth service's sign-in that also records the outcome.
        /// LastResponseCode is set on both the online and the offline path, and GetUserInfoExternal
        /// and GetAttribute read it when their header flow returns nothing.
        /// </summary>
        public SignUpResponse SignInUser(String username, System.Security.SecureString password)
        {
            ConnLogAdd("Entering SignInUser", 1);
            SignUpResponse signUpResponse = new SignUpResponse();

            if (IsConnectedToInternet())
            {
                signUpResponse = IoC.Resolve<IOAuthServices>(OAuthServiceKey).SignInUser(username, password);

                ConnLogAdd("AuthService SignInUser returned:" + signUpResponse.ResponseCodeEnum + ":" + signUpResponse.ResponseMessage + " Code Enum:" + signUpResponse.ResponseCodeString, 1);
            }
            else
            {
                ConnLogAdd("NO INTERNET CONNECTION", 1);
                signUpResponse.ResponseCodeEnum = SignUpReturnCode.L10N_NO_INTERNET_CONNWindow_DataUpload;
            }
            ConnLogAdd("Leaving SignInUser", 1);

            LastResponseCode = signUpResponse;
            return signUpResponse;
        }

        /// <summary>
        /// Completes a web sign-in from the redirect URI; unlike SignInUser it does not record the
        /// result in LastResponseCode.
        /// </summary>
        public Garmevo.Interface.App.SignUpResponse SignInWithWebAuthorizationResponse(System.Uri responseUri)
        {
            SignUpResponse signUpResponse = new SignUpResponse();
            ConnLogAdd("Entering SignInWithWebAuthorizationResponse", 1);
            if (IsConnectedToInternet())
            {
                // The authorization server passed on is GetIUSServerBaseURL, so an INI DockerToken
                // host also redirects this token exchange.
                var authorizationServer = new Uri(this.GetIUSServerBaseURL());
                signUpResponse = IoC.Resolve<IOAuthServices>(OAuthServiceKey).SignInWithWebAuthorizationResponse(responseUri, authorizationServer);
            }
            else
            {
                ConnLogAdd("NO INTERNET CONNECTION", 1);
                signUpResponse.ResponseCodeEnum = SignUpReturnCode.L10N_NO_INTERNET_CONNWindow_DataUpload;
            }
            ConnLogAdd("Leaving SignInWithWebAuthorizationResponse", 1);

            return signUpResponse;
        }

        /// <summary>
        /// Offline, both outputs stay empty strings and the OAuth service is not called.
        /// </summary>
        public void GetQCSUserDetails(out string username, out string phonenumber)
        {
            username = string.Empty;
            phonenumber = string.Empty;

            if (IsConnectedToInternet())
            {
                IoC.Resolve<IOAuthServices>(OAuthServiceKey).GetQCSUserDetails(out username, out phonenumber);
            }
        }

        /// <summary>
        /// Offline, the session is left as it is and the no-internet code is returned. Callers such
        /// as RequestAuthHeaders and UpdateUserInfoInternal go on as if the sign-out had run.
        /// </summary>
        public SignUpReturnCode SignOutUser()
        {
            SignUpReturnCode signOutRetCode;

            if (IsConnectedToInternet())
            {
                signOutRetCode = IoC.Resolve<IOAuthServices>(OAuthServiceKey).SignOutUserAPI();
            }
            else
            {
                signOutRetCode = SignUpReturnCode.L10N_NO_INTERNET_CONNWindow_DataUpload;
            }

            return signOutRetCode;
        }

        /// <summary>
        /// Calls the deactivation API directly, without the connectivity check the other calls
        /// make.
        /// </summary>
        public SignUpReturnCode DeactivateGarmevo()
        {
            return IoC.Resolve<IOAuthServices>(OAuthServiceKey).DeactivateAPI();
        }

        /// <summary>
        /// Sends each token state to its next step: a valid token finishes at AfterSignIn, no token
        /// raises the sign-in prompt, and an expired token tries a refresh. Any other state,
        /// InitialState included, throws.
        /// </summary>
        private void HandleAuthorizationFlow(EventArgs args)
        {
            switch (IoC.Resolve<IOAuthServices>(OAuthServiceKey).GetAuthorizationState())
            {
                case AuthorizationState.AuthenticatedWithAccessToken:
                    AfterSignIn(args);
                    break;
                case AuthorizationState.NoToken:
                    SignInUserFlow(args);
                    break;
                case AuthorizationState.AccessTokenExpired:
                    RefreshAccessTokenFlow(args);
                    break;
                default:
                    // The message reads the state a second time, so it shows the value at that
                    // moment, not necessarily the one that was switched on.
                    throw new Exception("Unexpected AuthorizationState: " + IoC.Resolve<IOAuthServices>(OAuthServiceKey).GetAuthorizationState());
            }
        }

        /// <summary>
        /// A failed refresh falls back to the sign-in prompt rather than failing the request; for
        /// example, a refresh that returns anything other than NoError raises GetSignIn.
        /// </summary>
        private void RefreshAccessTokenFlow(EventArgs args)
        {
            //RefreshAccessToken
            SignUpReturnCode refretCode = IoC.Resolve<IOAuthServices>(OAuthServiceKey).RefreshAccessTokenAPI();
            if (refretCode == SignUpReturnCode.NoError)
            {
                AfterSignIn(args);
            }
            else
            {
                SignInUserFlow(args);
            }
        }

        /// <summary>
        /// Reuses the incoming args object and sets its TargetAuthState, so the handler sees the
        /// caller's CallerStruct and flags.
        /// </summary>
        private void SignInUserFlow(EventArgs e)
        {
            AuthEventArgs data = (AuthEventArgs)e;
            data.TargetAuthState = AuthEventArgs.AuthState.GetSignIn;
            if (GetAuthStateDone != null)
            {
                GetAuthStateDone(this, data);
            }
        }

        /// <summary>
        /// Connectivity means only that the configured InternetCheckHost resolves through DNS. Any
        /// exception, including a missing setting, reads as offline, and the lookup blocks while it
        /// waits.
        /// </summary>
        public bool IsConnectedToInternet()
        {
            try
            {
                System.Net.Dns.GetHostEntry((string)AuthSettings.Default["InternetCheckHost"]);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Misc Activity
        /// <summary>
        /// Turns a plain string into a SecureString through SecureStringUtility; sign-in calls take
        /// that type even where the caller holds plain text.
        /// </summary>
        public System.Security.SecureString ConvertStringToSecureString(string text)
        {
            return SecureStringUtility.ConvertToSecureString(text);
        }

        private string Survey_GetSurveyID()
        {
            return (string)AuthSettings.Default["Survey_SurveyID_US"];
        }

        public string Survey_GetAppID()
        {
            return (string)AuthSettings.Default["Survey_AppID_US"];
        }

        /// <summary>
        /// The US offering id; UpdateAttribute stamps it as every attribute's namespace, and
        /// GetAttribute filters on it.
        /// </summary>
        public string GetOfferingID()
        {
            return (string)AuthSettings.Default["IUS_GarmevoOfferingID_US"];
        }

        private string Survey_GetIntuitAPIKey()
        {
            return (string)AuthSettings.Default["HeaderValue_Authorization_Survey_US"];
        }
        #endregion Misc Activity

        #region CommonConnection Utility Function
        public void DeleteAcessToken()
        {
            IoC.Resolve<IOAuthServices>(OAuthServiceKey).DeleteAccessToken();
        }

        /// <summary>
        /// Passes the token straight to the OAuth service; nothing is checked or stored here.
        /// </summary>
        public void setRefreshToken(string refreshToken)
        {
            IoC.Resolve<IOAuthServices>(OAuthServiceKey).setRefreshToken(refreshToken);
        }

        /// <summary>
        /// A refresh token for the country's environment (US, else Canada) the program switches to,
        /// or empty when the call fails.
        /// </summary>
        public string GetCountrySpecificTempToken(bool isCountryUS)
        {
            // For example, true sends the attribute pair country=US, and false sends country=CA.
            return GetTokenForAttribute("country", isCountryUS ? "US" : "CA");
        }

        /// <summary>
        /// The companion apps are product platforms under the same numbers.
        /// </summary>
        public string GetCompanionAppToken(MobilePlatform mobilePlatform)
        {
            return GetProductAppToken((ProductPlatform)mobilePlatform);
        }

        /// <summary>
        /// A refresh token for the product platform, or empty when the call fails.
        /// </summary>
        public string GetProductAppToken(ProductPlatform productPlatform)
        {
            // Enum.ToString sends the member name; a number with no named member is sent as its
            // digits.
            return GetTokenForAttribute("platform", productPlatform.ToString());
        }

        /// <summary>
        /// Trades the current access token for a refresh token named by one attribute (platform or
        /// country), posted to IUS_AppTokenURL under the IUS server.
        /// </summary>
        private string GetTokenForAttribute(string name, string value)
        {
            // The flow may prompt for sign-in. Without an Authorization header it returns empty
            // and nothing is sent.
            try
            {
                WebHeaderCollection authheadersCollection;
                RequestAuthHeadersManaged(out authheadersCollection);
                if (authheadersCollection == null || string.IsNullOrEmpty(authheadersCollection["Authorization"]))
                {
                    return string.Empty;
                }

                // For example, platform "X" with token "abc" serializes as
                // {"token":"abc","refreshToken":{"attribute":[{"name":"platform","value":"X"}]},"qcs-dataset-id":null}.
                var requestParam = new RequestParam
                {
                    token = authheadersCollection["Authorization"].Replace("Bearer", "").Trim(),
                    refreshToken = new Attributes { Attribute = new List<NameValuePair> { new NameValuePair { Name = name, Value = value } } }
                };

                Endpoint webEndpoint = new Endpoint()
                {
                    Address = GetIUSServerBaseURL() + (string)AuthSettings.Default["IUS_AppTokenURL"],
                    BasicHttpBinding = new BasicHttpBindingType
                    {
                        Method = "POST",
                        Timeout = 30000,
                        Headers = new BasicHttpBindingTypeHeaders()
                        {
                            ContentType = "application/json",
                            Accept = "*/*"
                        }
                    }
                };

                IWebResponse webResponse = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
                var result = webResponse.GetPostResponse(webEndpoint, requestParam.Serialize(), System.Text.Encoding.UTF8, false);
                if (result.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    // A reply without refresh_token gives null, which becomes empty. A body that
                    // is not a JSON object throws, and the catch below logs it and returns empty.
                    return (string)JObject.Parse(result.Response)["refresh_token"] ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                ConnLogAdd("Exception while fetching the " + name + " token: " + ex.Message, 1);
            }

            return string.Empty;
        }

        /// <summary>
        /// The Tax Optimizer's sign-on URL, through the SSO provider the INI names; empty on failure.
        /// </summary>
        public string SingleSignOnForTaxOptimizer()
        {
            // The INI file's SSO section supplies the provider id; a blank id skips the request
            // entirely and returns empty.
            ConnLogAdd("Entering SingleSignOnForTaxOptimizer", 1);
            var iniFile = Garmevo.Interface.IoC.Resolve<IAuth>(AuthKey);
            string providerId = iniFile.GetINIValue(AuthenticationResources.INI_File_BullseyeURL,
                                                    AuthenticationResources.INI_SectionSSO,
                                                    AuthenticationResources.INI_SSOProviderId);
            // PerformSso returns the raw reply or empty, so a failed call and a missing provider
            // both end up at the empty return below.
            var result = string.IsNullOrWhiteSpace(providerId) ? string.Empty : PerformSso(providerId);
            try
            {
                if (!string.IsNullOrWhiteSpace(result))
                {
                    // Url is bound to the reply's token_type key, so that field's text is what
                    // this returns. Only JsonException is caught here.
                    return JsonConvert.DeserializeObject<SSOResponse>(result).Url ?? string.Empty;
                }
            }
            catch (JsonException)
            {
                ConnLogAdd("SingleSignOnForTaxOptimizer: the reply is not an SSO response", 1);
            }
            return string.Empty;
        }

        // Nothing in the project tells which service call gives these URLs, so they are not made
        // up here: a caller gets NotSupportedException. Nothing calls them.
        public string GetCommunitySsoUrl(out HttpStatusCode statusCode)
        {
            throw new NotSupportedException("GetCommunitySsoUrl: the service call is not known.");
        }

        public string GetQBMChangePlanURL()
        {
            throw new NotSupportedException("GetQBMChangePlanURL: the URL is not known.");
        }

        /// <summary>
        /// Runs SSO for the "mod" provider and returns the access_token field's text, or empty when
        /// the call fails or the field is absent.
        /// </summary>
        public string SingleSignOnForIQC()
        {
            ConnLogAdd("Entering SingleSignOnForIQC", 1);
            string onlineCommunityToken = string.Empty;
            var result = PerformSso("mod");
            if (!string.IsNullOrWhiteSpace(result))
            {
                var data = JObject.Parse(result);
                // Scans every top-level property rather than indexing; if the name appeared more
                // than once, the last match would win.
                foreach (var item in data.Properties())
                {
                    if (item.Name == "access_token")
                    {
                        onlineCommunityToken = item.Value.ToString();
                    }
                }
            }
            return onlineCommunityToken;
        }

        /// <summary>
        /// Calls the SAML assertion endpoint for the given provider and returns the raw reply text.
        /// It returns empty when no headers come back, when offline, on a non-200 reply, or on any
        /// exception.
        /// </summary>
        private string PerformSso(string providerId)
        {
            WebHeaderCollection authheadersCollection;
            RequestAuthHeadersManaged(out authheadersCollection);
            // The header check runs before the connectivity check, so the sign-in flow can run
            // even when the machine is offline.
            if (authheadersCollection == null)
            {
                return string.Empty;
            }
            if (IsConnectedToInternet())
            {
                try
                {
                    string baseUriString = GetIUSServerBaseURL();
                    
                    Endpoint webEndpoint = new Endpoint()
                    {
                        Address = baseUriString + "/saml/assertion/?sp-id=" + providerId,
                        BasicHttpBinding = new BasicHttpBindingType
                        {
                            Method = "GET",
                            Timeout = 30000,
                            Headers = new BasicHttpBindingTypeHeaders()
                            {
                                ContentType = "application/json"
                            }
                        }
                    };

                    // The dataset id and client id are added to the header collection itself, next
                    // to Authorization, before it is flattened for the request.
                    authheadersCollection["qcs-dataset-id"] = QCSDataSetID.GetQCSDataSetID().ToString();
                    authheadersCollection["app-client-id"] = ConfigInfo.Instance.GetClientID();
                    webEndpoint.BasicHttpBinding.CustomHeaders = ConvertAuthHeadersToStringArray(authheadersCollection);
                    WebResponse webResponse = new WebResponse();
                    var result = webResponse.GetResponse(webEndpoint, false);
                    // Only 200 returns the body; every other status falls through to the empty
                    // result.
                    if (result.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                    {
                        return result.Response;
                    }
                }
                catch
                {
                    return string.Empty;
                }
            }
            return string.Empty;
        }
        #endregion
    }
}
