/*
 * Wraps one AuthorizationClient and turns its OAuth2 operations into SignUpReturnCode or
 * AuthorizationState results for callers. The constructor gathers base URLs, an app token, an
 * offering id, client credentials and an identity slot picked by AuthBucketManager, then builds
 * the client from them; most later methods go through that single client. Refresh, sign-in,
 * sign-out and deactivation catch AuthorizationException, WebException and any other exception,
 * and map each one through ParseAuthExceptionCode, HandleWebExceptionForOAuthAPIs or
 * HandleExceptionForOAuthAPIs. GetQCSUserDetails calls the QCS profile endpoint with the current
 * access token and writes any returned username back to both the client and the chosen slot.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.Security;

using FENVARIO.Authorization;

using Intuit.Dalvevik.Quicken.Interface;
using Garmevo.Interface.GarmevoConfig;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Garmevo.Interface.Net;

using Newtonsoft.Json;
using CyroLix.Authentication.Resources.Strings;
using CyroLix.Authentication;
using System.Web;

namespace Intuit.Dalvevik.Services.Authentication
{
    internal class OAuth2Service : IOAuthServices
    {
        #region OAuth2SignUpData

        /// <summary>
        /// Kept as raw strings so later calls can build URLs by concatenation: QCSServerBaseUrlText
        /// prefixes the profile endpoint, and OAuth2RedirectUriText is parsed again for each
        /// sign-in request.
        /// </summary>
        private string OAuth2RedirectUriText;
        private string FENVARIOServerBaseUrlText;
        private string QCSServerBaseUrlText;

        #endregion

        /// <summary>
        /// The slot index comes from the bucket manager. It is handed to the client as
        /// authorizedIdentitySlot and reused by GetQCSUserDetails when the slot's username is
        /// reset, so both must keep referring to the same slot.
        /// </summary>
        private AuthBucketManager _authBucketMgr;
        private int _authSlotToUse;
        /// <summary>
        /// Assigned only in the constructor, so every call on this instance shares one client and
        /// its stored tokens.
        /// </summary>
        private readonly AuthorizationClient _authClient;

        #region Constructor & Init

        /// <summary>
        /// Nothing here is caught, so any failure reaches the caller and no half-built service is
        /// returned. For example, a malformed configured base URL makes new Uri throw
        /// UriFormatException before the client exists.
        /// </summary>
        public OAuth2Service()
        {
            IAuth objAuth = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
            //Initialize members
            FENVARIOServerBaseUrlText = ConfigInfo.Instance.GetFENVARIOBaseURL();
            QCSServerBaseUrlText = ConfigInfo.Instance.GetQCSBaseURL();

            // Parsing both base URLs up front validates them before they reach the bucket manager
            // and the client.
            Uri QCSServerBaseUrl = new Uri(QCSServerBaseUrlText);
            Uri FENVARIOServerBaseUrl = new Uri(FENVARIOServerBaseUrlText);
            // The redirect URI is plain string joining, so the settings path must fit directly
            // after the base URL. A base of X and a setting of /cb yields X/cb, with no separator
            // added or removed.
            OAuth2RedirectUriText = FENVARIOServerBaseUrlText + (String)AuthSettings.Default["KeyAuthServerRedirectURL"];
            Uri OAuth2RedirectUri = new Uri(OAuth2RedirectUriText);

            string appToken = objAuth.GetINIValue(AuthenticationResources.INI_File_BullseyeURL, AuthenticationResources.INI_SectionFENVARIO, AuthenticationResources.INI_KeyAppToken);
            // A non-empty app token in the INI file wins. A null or empty value falls back to the
            // fixed AppToken_US setting.
            if (string.IsNullOrEmpty(appToken))
            {
                appToken = GetAppToken();
            }

            string clientId = string.Empty;
            clientId = ConfigInfo.Instance.GetClientID();

            string clientSecret = string.Empty;
            clientSecret = ConfigInfo.Instance.GetClientSecret();
            
            string quickenOfferingId = GetOfferingID();
            _authSlotToUse = 0;
            _authBucketMgr = new AuthBucketManager(FENVARIOServerBaseUrl, OAuth2RedirectUri, QCSServerBaseUrl, appToken, quickenOfferingId, clientId, clientSecret);

            // This replaces the 0 set above. The manager must already exist, which is why the slot
            // is read only after it is built.
            _authSlotToUse = _authBucketMgr.GetAuthBucketForUser();

            QuickenAuthorizationData data = new QuickenAuthorizationData();
            data.dataStorageScope = DataStorageScope.User;
            data.authorizationServerBaseUrl = FENVARIOServerBaseUrl;
            data.redirectURL = OAuth2RedirectUri;
            data.IUSRedirectURL = QCSServerBaseUrl;
            data.appToken = appToken;
            data.offeringId = quickenOfferingId;
            data.authorizedIdentitySlot = _authSlotToUse;
            data.ClientId = clientId;
            data.ClientSecret = clientSecret;

            // Create an authorization client with local options.
            _authClient = new AuthorizationClient(data);
        }


        private string GetAppToken()
        {
            return (String)AuthSettings.Default["AppToken_US"];
        }

        private string GetOfferingID()
        {
            return (String)AuthSettings.Default["IUS_GarmevoOfferingID_US"];
        }

        #endregion

        #region OAuth2 API Calls

        public SignUpResponse GetAuthTokenForSignUp(out WebHeaderCollection AuthWebHeaders)
        {
            SignUpResponse objSignUpResponse = new SignUpResponse();
            // The out parameter is set to null before anything else, and nothing on this path
            // assigns it again.
            AuthWebHeaders = null;
            if (objSignUpResponse.ResponseCodeEnum == SignUpReturnCode.SUCCESS)
            {
                try
                {
                    objSignUpResponse.ResponseCodeEnum = SignUpReturnCode.SUCCESS;
                }
                #region Exception handling
                catch (AuthorizationException ex)
                {
                    objSignUpResponse.ResponseCodeEnum = this.ParseAuthExceptionCode(ex.ServerError);
                }
                catch (WebException exWeb)
                {
                    objSignUpResponse = HandleWebExceptionForOAuthAPIs(exWeb);
                }
                catch (Exception ex)
                {
                    objSignUpResponse = HandleExceptionForOAuthAPIs(ex);
                }
                #endregion
            }

            return objSignUpResponse;
        }

        /// <summary>
        /// Only TemporarilyUnavailable triggers a refresh; NotAuthorized and any other state return
        /// false at once. RefreshAccessTokenSilent swallows its own errors, so the second state
        /// read alone decides the result.
        /// </summary>
        public bool IsSessionValid(bool trySilentRefresh)
        {
            AuthorizationState authState = GetAuthorizationState();

            if (trySilentRefresh && authState == AuthorizationState.TemporarilyUnavailable)
            {
                 RefreshAccessTokenSilent();
                 authState = GetAuthorizationState();
            }  
            
            return (authState == AuthorizationState.Authorized);
        }

        /// <summary>
        /// Gets the current authorization state of the session.
        /// </summary>
        /// <returns>Returns the current state of the authorization session</returns>
        public AuthorizationState GetAuthorizationState()
        {
            // This default is what callers get when an AuthorizationException is caught, whatever
            // its cause.
            AuthorizationState authState = AuthorizationState.NotAuthorized;
            try
            {
                authState = _authClient.AuthorizationState;
            }
            catch (AuthorizationException ae)
            {
                // The inner exception is matched by its exact full type name, so a subclass of
                // UnauthorizedAccessException does not show the dialog. Any other
                // AuthorizationException yields NotAuthorized silently, and exceptions of other
                // types are not caught here and reach the caller.
                if (ae.InnerException != null && ae.InnerException.GetType().FullName.CompareTo("System.UnauthorizedAccessException") == 0)
                {
                    authState = AuthorizationState.NotAuthorized;
                    DisplayAuthError();
                }
            }

            return authState;
        }
        
        //Attaches the Authorization Header to the Quicken API calls. The client who makes the API calls doesn't
        // have to worry about refreshing an expired access token.
        public WebHeaderCollection GetAuthHeaderToken()
        {
           // Returns the client's header collection as it is at the time of the call; this method
           // adds nothing to it.
           return _authClient.WebRequestAuthorizationHeaders;
        }

        /// <summary>
        /// Maps a server error onto a sign-up code. Blocked and locked accounts both become
        /// OAUTH2_USER_ACCOUNT_LOCKED, and every other server error becomes
        /// USERNAME_PASSWORD_NOTALLOWED.
        /// </summary>
        private SignUpReturnCode ParseAuthExceptionCode(AuthorizationServerError AuthError)
        {
            switch (AuthError)
            {
                case AuthorizationServerError.AccountBlocked:
                case AuthorizationServerError.AccountLocked:
                    return SignUpReturnCode.OAUTH2_USER_ACCOUNT_LOCKED;
                default:
                    return SignUpReturnCode.USERNAME_PASSWORD_NOTALLOWED;
            }          
        }

        //Calls the api to refresh the Oauth2 access token silently. User is unaware of the refresh action.
        public void RefreshAccessTokenSilent()
        {
            try
            {
                // Every exception is discarded and the refresh result is ignored, so callers have
                // to re-read the state to learn whether the refresh worked.
                _authClient.RefreshAccessToken();
            }
            catch(Exception)
            {
                //Silent expire refresh axcess token does not need any action
            }
        }

        //Calls the api to refresh the Oauth2 access token. Deletes all stored data if the refresh fails.
        public SignUpReturnCode RefreshAccessTokenAPI()
        {
            // QFC_ERROR stays the result when RefreshAccessToken returns false, which also happens
            // after the stored data has been deleted.
            SignUpReturnCode returnCode = SignUpReturnCode.QFC_ERROR;
            try
            {
                if(_authClient.RefreshAccessToken())
                {
                    returnCode = SignUpReturnCode.SUCCESS;
                }
                else
                {
                    // If DeleteAllData throws, the catch blocks below provide the return code
                    // instead of QFC_ERROR.
                    _authClient.DeleteAllData();
                }
            }
            catch (AuthorizationException ex)
            {
                returnCode = ParseAuthExceptionCode(ex.ServerError);                
            }
            catch (WebException exWeb)
            {
                returnCode = HandleWebExceptionForOAuthAPIs(exWeb).ResponseCodeEnum;
            }
            catch (Exception ex)
            {
                returnCode = HandleExceptionForOAuthAPIs(ex).ResponseCodeEnum;
            }

            return returnCode;
        }

        //Close the User session by deleting the Refresh token in the server which requires re-login when resuming session by the user.
        public SignUpReturnCode SignOutUserAPI()
        {            
            try
            {
                // SUCCESS is reported only when SignOut returns without throwing.
                _authClient.SignOut();
                return SignUpReturnCode.SUCCESS;
            }
            catch (AuthorizationException ex)
            {
                return ParseAuthExceptionCode(ex.ServerError);
            }
            catch (WebException exWeb)
            {
                return HandleWebExceptionForOAuthAPIs(exWeb).ResponseCodeEnum;
            }
            catch (Exception ex)
            {
                return HandleExceptionForOAuthAPIs(ex).ResponseCodeEnum;
            }
        }        

        //Delete the Refresh & Access tokens in the server & in the Vault.
        public SignUpReturnCode DeactivateAPI()
        {
            try
            {
                // SUCCESS is reported only when DeleteAllData returns without throwing; a failure
                // leaves the result to the matching handler.
                _authClient.DeleteAllData();
                return SignUpReturnCode.SUCCESS;
            }
            catch (AuthorizationException ex)
            {
                return ParseAuthExceptionCode(ex.ServerError);
            }
            catch (WebException exWeb)
            {
                return HandleWebExceptionForOAuthAPIs(exWeb).ResponseCodeEnum;
            }
            catch (Exception ex)
            {
                return HandleExceptionForOAuthAPIs(ex).ResponseCodeEnum;
            }
        }

        //Returns the Username of the user who last signed in into the Vault
        public bool GetRecentUserName(out string UserName)
        {
            // UserName stays null whenever the client reports no stored username, and the return
            // value mirrors HasUsername.
            UserName = null;
            if (_authClient.HasUsername)
            {
                UserName = _authClient.Username;
            }
            return _authClient.HasUsername;
        }

        public SignUpResponse SignInUser(string username, SecureString password)
        {
            SignUpResponse objSignUpResponse = new SignUpResponse();
            try
            {
                objSignUpResponse.ResponseCodeEnum = SignUpReturnCode.USERNAME_PASSWORD_NOTALLOWED;
            }
            #region Exception handling
            catch (AuthorizationException ex)
            {
                objSignUpResponse.ResponseCodeEnum = ParseAuthExceptionCode(ex.ServerError);
            }
            catch (WebException exWeb)
            {
                objSignUpResponse = HandleWebExceptionForOAuthAPIs(exWeb);
            }
            catch (Exception ex)
            {
                objSignUpResponse = HandleExceptionForOAuthAPIs(ex);
            }
            #endregion

            return objSignUpResponse;
        }

        //Get UserId, Username & Access Token from FENVARIO using the token returned from the User login to CyroLix page.
        public SignUpResponse SignInWithWebAuthorizationResponse(Uri responseUri, Uri IUSServerBaseURL)
        {
            SignUpResponse objSignUpResponse = new SignUpResponse();
            try
            {
                // The client does the token exchange with the redirect URI. SUCCESS is set only if
                // that call does not throw.
                _authClient.SignInWithWebAuthorizationResponse(responseUri, IUSServerBaseURL);
                objSignUpResponse.ResponseCodeEnum = SignUpReturnCode.SUCCESS;
            }
            #region Exception handling
            catch (AuthorizationException ex)
            {
                objSignUpResponse.ResponseCodeEnum = ParseAuthExceptionCode(ex.ServerError);
            }
            catch (WebException exWeb)
            {
                objSignUpResponse = HandleWebExceptionForOAuthAPIs(exWeb);
            }
            catch (Exception ex)
            {
                objSignUpResponse = HandleExceptionForOAuthAPIs(ex);
            }
            #endregion
            return objSignUpResponse;
        }

        //Delete the access token in the Vault only.
        public void DeleteAccessToken()
        {
            _authClient.DeleteAccessToken();
        }

        /// <summary>
        /// The auth headers as "name:value" lines, the form an Endpoint's CustomHeaders takes.
        /// </summary>
        public string[] GetAllHeaderTokens()
        {
            // Resolves the authentication service on every call and lets it flatten the current
            // header collection.
            return IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices").ConvertAuthHeadersToStringArray(GetAuthHeaderToken());
        }

        /// <summary>
        /// Stores the given refresh token in this slot and trades it for an access token.
        /// </summary>
        public void setRefreshToken(string refreshToken)
        {
            _authClient.setRefreshToken(refreshToken);
        }
        #region Private methods

        /// <summary>
        /// Target type for the profile JSON: the keys userId, username and phonenumber fill userid,
        /// username and phonenumber. Keys that are missing leave their property null.
        /// </summary>
        public class UserProfile
        {
            [Newtonsoft.Json.JsonProperty("userId")]
            public string userid { get; set; }

            [Newtonsoft.Json.JsonProperty("username")]
            public string username { get; set; }

            [Newtonsoft.Json.JsonProperty("phonenumber")]
            public string phonenumber { get; set; }
        }
        //Gets the Username & Phone number related to the logged in user.
        public void GetQCSUserDetails(out string username, out string phonenumber)
        {
            username = string.Empty;
            phonenumber = string.Empty;
            try
            {
                #region API call to Get the Username & Phone number related to the logged in user.

                var endpoint = new Endpoint();
                // The endpoint path is added to the configured QCS base by concatenation, with no
                // separator handling.
                endpoint.Address = QCSServerBaseUrlText + "/userprofiles/me";
                endpoint.BasicHttpBinding = new BasicHttpBindingType();
                endpoint.BasicHttpBinding.Method = "GET";
                // The value 30 * 1000 evaluates to 30000.
                endpoint.BasicHttpBinding.Timeout = 30 * 1000;
                endpoint.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders();
                // The access token is fetched when the request is built, so the request carries
                // whatever token the client holds at that moment.
                endpoint.BasicHttpBinding.CustomHeaders = new string[] { "Authorization: Bearer " + _authClient.GetAccessToken() };

                WebResult result = IoC.Resolve<IWebResponse>(typeof(Garmevo.Interface.Net.IWebResponse).ToString()).GetResponse(endpoint, false);

                // An empty or whitespace-only body skips parsing, and both out values stay empty
                // strings.
                if (!string.IsNullOrWhiteSpace(result.Response))
                {
                    UserProfile rtn = JsonConvert.DeserializeObject<UserProfile>(result.Response);

                    // The username is written to the client first and then to the bucket slot, so
                    // the slot ends up with the name the server just returned. An empty name
                    // changes neither.
                    if (!string.IsNullOrEmpty(rtn.username))
                    {
                        username = rtn.username;

                        // Update the username in FENVARIO
                        _authClient.SetUserName(username);

                        // Update the username in the bucket
                        _authBucketMgr.ResetAuthSlotWithUserName(_authSlotToUse, username);
                    }

                    if (!string.IsNullOrEmpty(rtn.phonenumber))
                    {
                        phonenumber = rtn.phonenumber;
                    }
                }
                #endregion
                #region Exception handling
            }
            catch (AuthorizationException ex)
            {
                // Every failure is only logged, and username and phonenumber keep whatever values
                // they held, starting as empty strings. A caller therefore cannot tell an error
                // from a profile with no data.
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(ex.Message, logType.EXCEPTION);
            }
            catch (WebException exWeb)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(exWeb.Message, logType.EXCEPTION);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(ex.Message, logType.EXCEPTION);
            }
            #endregion
        }

        public AuthorizationState CheckAuthorizationAPI(out WebHeaderCollection authorizationHeaders)
        {
            try
            {
                // On success the client fills the headers; every failure path below sets them to
                // null.
                return _authClient.CheckAuthorization(out authorizationHeaders);
            }
            catch (AuthorizationException ex)
            {
                // The full ToString, including the stack trace, is logged for authorization
                // errors, while other exceptions log only their Message.
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(ex.ToString(), logType.EXCEPTION);
                authorizationHeaders = null;
                // As in GetAuthorizationState, only an exact System.UnauthorizedAccessException
                // inner type shows the dialog.
                if (ex.InnerException != null && ex.InnerException.GetType().FullName.CompareTo("System.UnauthorizedAccessException") == 0)
                    DisplayAuthError();
                
                return AuthorizationState.NotAuthorized;
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(ex.Message, logType.EXCEPTION);
                authorizationHeaders = null;
                return AuthorizationState.NotAuthorized;
            }
        }

        /// <summary>
        /// Turns a WebException status, and for ProtocolError the error body, into a sign-up
        /// response.
        /// </summary>
        public SignUpResponse ParseWebExceptionCode(WebExceptionStatus StatusCode, string response = null)
        {
            SignUpResponse objSignUpResponse = new SignUpResponse();
            if (StatusCode == WebExceptionStatus.ProtocolError)
            {
                // A ProtocolError with no body is reported as OAUTH2_NETWORK_ERROR.
                if (String.IsNullOrEmpty(response))
                    objSignUpResponse.ResponseCodeEnum = SignUpReturnCode.OAUTH2_NETWORK_ERROR;
                else
                {
                    // The body is read as a JSON SignUpResponse. Its ResponseCodeString then has
                    // to name a SignUpReturnCode member (Enum.Parse is case-sensitive and also
                    // accepts numeric text); for example OAUTH2_TIMEOUT_ERROR becomes that enum
                    // value.
                    var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(SignUpResponse));
                    System.IO.Stream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(response));
                    try
                    {
                        objSignUpResponse = (SignUpResponse)ser.ReadObject(stream);
                        try
                        {
                            objSignUpResponse.ResponseCodeEnum = (SignUpReturnCode)Enum.Parse(typeof(SignUpReturnCode), objSignUpResponse.ResponseCodeString);
                        }
                        catch
                        {
                            // A body that parses but holds an unknown or missing code string falls
                            // back to USERNAME_PASSWORD_NOTALLOWED.
                            objSignUpResponse.ResponseCodeEnum = SignUpReturnCode.USERNAME_PASSWORD_NOTALLOWED;
                        }
                    }
                    catch
                    {
                        // A body that is not valid JSON for SignUpResponse replaces the result
                        // with OAUTH2_INVALID_RESPONSE and the message "Invalid Response".
                        objSignUpResponse.ResponseCodeEnum = SignUpReturnCode.OAUTH2_INVALID_RESPONSE;
                        objSignUpResponse.ResponseMessage = "Invalid Response";
                    }
                }                    
            }
            else if (StatusCode == WebExceptionStatus.NameResolutionFailure)
            {
                // Failures to resolve the host name map to OAUTH2_REQUEST_DATA_NOT_LOADED.
                // Timeouts get their own code, and any other status becomes
                // USERNAME_PASSWORD_NOTALLOWED.
                objSignUpResponse.ResponseCodeEnum = SignUpReturnCode.OAUTH2_REQUEST_DATA_NOT_LOADED;
            }
            else if (StatusCode == WebExceptionStatus.Timeout)
            {
                objSignUpResponse.ResponseCodeEnum = SignUpReturnCode.OAUTH2_TIMEOUT_ERROR;
            }
            else
            {
                objSignUpResponse.ResponseCodeEnum = SignUpReturnCode.USERNAME_PASSWORD_NOTALLOWED;
            }


            return objSignUpResponse;
        }

        public SignUpResponse HandleWebExceptionForOAuthAPIs(WebException we)
        {
            string response = null;
            // Only an exception that carries a response has a body. The whole body is read as text
            // and the reader is closed before parsing.
            if (we.Response != null)
            {
                var stream = new System.IO.StreamReader(we.Response.GetResponseStream());
                string responseValue = stream.ReadToEnd();
                stream.Close();
                response = responseValue;
            }

            return ParseWebExceptionCode(we.Status, response);
        }

        public SignUpResponse HandleExceptionForOAuthAPIs(Exception e)
        {
            SignUpResponse objSignUpResponse = new SignUpResponse();
            // IndexOf > 0 matches only when "proxy" appears after the first character. For
            // example, "Unable to reach proxy" gives REQUEST_DATA_NOT_LOADED, while a message that
            // starts with "Proxy" gets USERNAME_PASSWORD_NOTALLOWED.
            if (e.Message.IndexOf("proxy", StringComparison.OrdinalIgnoreCase) > 0)
            {
                objSignUpResponse.ResponseCodeEnum = SignUpReturnCode.OAUTH2_REQUEST_DATA_NOT_LOADED;
            }
            else
            {
                objSignUpResponse.ResponseCodeEnum = SignUpReturnCode.USERNAME_PASSWORD_NOTALLOWED;
            }
            return objSignUpResponse;
        }

        /// <summary>
        /// Builds a web sign-in URL enriched with the QCS user id and the client username, and
        /// returns it in QcsUserId.TargetUrl.
        /// </summary>
        public QcsUserId CreateWebMigrationRequest(string serverbaseURL, string username, string accesstoken, string datasetid)
        {
            QcsUserId qcsUserIdRes = null;
            try
            {
                // A dataset id of "0" counts as no dataset.
                if (String.Compare(datasetid, "0") == 0)
                {
                    datasetid = String.Empty;
                }

                // The QCS lookup runs when either the token or the dataset id is present. With
                // neither, an empty QcsUserId is used, so the URL is still built but carries no
                // qcs-id.
                if (!String.IsNullOrEmpty(accesstoken) || !String.IsNullOrEmpty(datasetid))
                {
                    qcsUserIdRes = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices").GetQCSUserID(accesstoken, datasetid);
                }
                else
                {
                    qcsUserIdRes = new QcsUserId();
                }

                // A null lookup result ends the method early, and no URL is built.
                if (null == qcsUserIdRes)
                    return qcsUserIdRes;

                // The flag is appended with '&', so serverbaseURL is expected to already contain a
                // query string before it is parsed.
                serverbaseURL += "&hide-logo=1";

                Uri serverBaseURI = new Uri(serverbaseURL);
                Uri redirectUri = new Uri(OAuth2RedirectUriText);

                Uri WebSignInRequest = _authClient.CreateWebSignInRequest(serverBaseURI, redirectUri, null, null);
                qcsUserIdRes.TargetUrl = WebSignInRequest.AbsoluteUri;

                if (!string.IsNullOrEmpty(qcsUserIdRes.userID))
                {
                    qcsUserIdRes.TargetUrl += "&qcs-id=" + qcsUserIdRes.userID;
                }

                // The username is URL-encoded, so "a b" becomes "&client-username=a+b".
                if (!string.IsNullOrEmpty(username))
                {
                    qcsUserIdRes.TargetUrl += "&client-username=" + HttpUtility.UrlEncode(username);
                }
            }
            #region Exception handling
            catch (AuthorizationException ex)
            {
                // The handlers' results are not used. The method returns qcsUserIdRes as it stood
                // when the exception occurred: null, or an object without a complete TargetUrl.
                ParseAuthExceptionCode(ex.ServerError);
            }
            catch (WebException exWeb)
            {
                HandleWebExceptionForOAuthApIs(exWeb);
            }
            catch (Exception ex)
            {
                HandleExceptionForOAuthApIs(ex);
            }
            #endregion

            return qcsUserIdRes;
        }

        /// <summary>
        /// Same body-reading and status mapping as HandleWebExceptionForOAuthAPIs.
        /// </summary>
        public SignUpResponse HandleWebExceptionForOAuthApIs(WebException we)
        {
            string response = null;
            if (we.Response != null)
            {
                var stream = new System.IO.StreamReader(we.Response.GetResponseStream());
                string responseValue = stream.ReadToEnd();
                stream.Close();
                response = responseValue;
            }

            return ParseWebExceptionCode(we.Status, response);
        }

        public SignUpResponse HandleExceptionForOAuthApIs(Exception e)
        {
            SignUpResponse objSignUpResponse = new SignUpResponse();

            // Same rule as HandleExceptionForOAuthAPIs: "proxy" must appear after the first
            // character of the message to count.
            if ((e.Message.IndexOf("proxy", StringComparison.OrdinalIgnoreCase) > 0))
            {
                objSignUpResponse.ResponseCodeEnum = SignUpReturnCode.OAUTH2_REQUEST_DATA_NOT_LOADED;
            }
            else
            {
                objSignUpResponse.ResponseCodeEnum = SignUpReturnCode.USERNAME_PASSWORD_NOTALLOWED;
            }
            return objSignUpResponse;
        }

        /// <summary>
        /// The message box is modal, so the calling thread blocks until the user clicks OK. This
        /// happens inside GetAuthorizationState and CheckAuthorizationAPI.
        /// </summary>
        public void DisplayAuthError()
        {
            System.Windows.Forms.MessageBox.Show("An unknown error occurred during authorization. Please try again.\n\nOR\n\nTry the following actions to solve the issue:\n1. Delete all files from IsolatedStorage folder present at path [C:\\Users\\<user>\\AppData\\Local\\IsolatedStorage]\n2. Check that you have admin rights on this system.\n\nIf the issue persists, contact Support and provide the QCS and Quicken Authorization log files.", "Authorize Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        #endregion

        /// <summary>
        /// Returns the absolute sign-in URL built from the given base and the stored redirect URI.
        /// On any exception it returns an empty string, because the handler results are discarded.
        /// </summary>
        public string CreateWebSignInRequest(string serverBaseURL)
        {
            string targetURL = string.Empty;
            try
            {
                Uri serverBaseURI = new Uri(serverBaseURL);
                Uri redirectUri = new Uri(OAuth2RedirectUriText);
                Uri WebSignInRequest = _authClient.CreateWebSignInRequest(serverBaseURI, redirectUri, null, null);
                targetURL = WebSignInRequest.AbsoluteUri;
            }
            #region Exception handling
            catch (AuthorizationException ex)
            {
                ParseAuthExceptionCode(ex.ServerError);
            }
            catch (WebException exWeb)
            {
                HandleWebExceptionForOAuthAPIs(exWeb);
            }
            catch (Exception ex)
            {
                HandleExceptionForOAuthAPIs(ex);
            }
            #endregion

            return targetURL;
        }

        #endregion
    }
}
