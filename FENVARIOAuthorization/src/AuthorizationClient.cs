using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Specialized;
using FENVARIO.Authorization.Internal;
using FENVARIO.Authorization.Internal.Transactions.RequestSignInViaWeb;
using FENVARIO.Authorization.Internal.Tracing;
using FENVARIO.Authorization.Internal.Transactions.RefreshAccessToken;
using FENVARIO.Authorization.Internal.Transactions.RequestAccessTokenFromAuthCode;
using System.Collections.Generic;
using Garmevo.Interface.IniReader;
using FENVARIO.Authorization.Internal.Transactions.Revoke;

namespace FENVARIO.Authorization
{
    /// <summary>
    /// Signs the user in through a web page, trades the returned code for tokens, refreshes or
    /// revokes them, and builds bearer headers. Instances share one static lock and one static
    /// failure record, so a failed token call in one instance pauses token calls in every instance.
    /// </summary>
    public sealed class AuthorizationClient
    {
        private Uri mAuthorizationServerBaseUrl;
        private Uri mRedirectUrl;
        private Uri mFenvarioBaseUrl;
        private bool mIsBusy;

        private readonly SecureData mSecureData;
        private readonly string mClientId;
        private readonly string mClientSecret;
                
        private static readonly object sSyncLock = new object();
        /// <summary>
        /// Holds the UTC time of the last token call that got a status of 401 or higher, and is
        /// read only while LastOAuthCallStatusCode is not OK.
        /// </summary>
        private static DateTime LastOAuthCallFailureTime = new DateTime();
        /// <summary>
        /// OK means no pause is in force. Any other value starts the wait measured from
        /// LastOAuthCallFailureTime.
        /// </summary>
        private static HttpStatusCode LastOAuthCallStatusCode = HttpStatusCode.OK;
        /// <summary>
        /// Read once per process when the type is first used, so changes to the ini file take
        /// effect only after a restart.
        /// </summary>
        private static double OAuthCallWaitTime = GetOAuthCallWaitTime();
                
        #region construction

        /// <summary>
        /// Any failure, including a failed parameter check, reaches the caller as an
        /// AuthorizationException, and the original exception is kept as the inner exception.
        /// </summary>
        public AuthorizationClient(QuickenAuthorizationData qaData)
        {
            try
            {
                ParamValidator.CheckIsValidEnum(
                    qaData.dataStorageScope,
                    "dataStorageScope");
                ParamValidator.CheckIsNotNull(
                    qaData.authorizationServerBaseUrl,
                    "authorizationServerBaseUrl");
                ParamValidator.CheckIsNotNull(
                    qaData.redirectURL,
                    "redirectURL");
                ParamValidator.CheckIsNotNull(
                    qaData.IUSRedirectURL,
                    "IUSRedirectURL");
                // A value greater than -1 means zero is the lowest slot accepted.
                ParamValidator.CheckIsGreaterThan(
                    qaData.authorizedIdentitySlot,
                    -1,
                    "authorizedIdentitySlot");
                ParamValidator.CheckIsNotNullOrWhitespaceOnlyString(
                    qaData.ClientId,
                    "ClientId");
                ParamValidator.CheckIsNotNullOrWhitespaceOnlyString(
                    qaData.ClientSecret,
                    "ClientSecret");

                // Stored data is keyed by the server host, so a different authorization server
                // host means a separate store.
                mSecureData = new SecureData(
                    qaData.dataStorageScope,
                    qaData.authorizationServerBaseUrl.Host,
                    qaData.appToken,
                    qaData.authorizedIdentitySlot);
                
                AuthorizationServerBaseUrl = qaData.authorizationServerBaseUrl;
                mRedirectUrl = qaData.redirectURL;
                mFenvarioBaseUrl = qaData.IUSRedirectURL;

                mClientId = qaData.ClientId;
                // Client id and secret are copied into the store so that transactions built on
                // mSecureData can read them.
                mSecureData.ClientId = mClientId;
                mClientSecret = qaData.ClientSecret;
                mSecureData.ClientSecret = qaData.ClientSecret;
            }
            catch (Exception e)
            {
                CustomTraceSource.Instance.Error(e);
                if (e is AuthorizationException)
                {
                    throw;
                }

                throw new AuthorizationException(e.Message, e);
            }
        }

        #endregion construction

        /// <summary>
        /// Checks the current <code>AuthorizationState</code> and will refresh access token if required.
        /// This method will return the final, usable, authorization state.
		/// If a successfull refresh occurred, also the identity as well as the <code>authorizationHeaders</code>
        /// will be updated automatically.
        /// </summary>
        /// <returns>the current authorization state of this AuthorizationClient</returns>
        public AuthorizationState CheckAuthorization(out WebHeaderCollection authorizationHeaders)
        {
            // Never throws. The busy-state InvalidOperationException from a refresh leaves the
            // stored data alone; any other exception deletes all stored data and reports SignedOut.
            try
            {
                CustomTraceSource.Instance.Method(MethodBase.GetCurrentMethod());

                // clear out output param
                authorizationHeaders = null;

                // The state read, the refresh, the header build and the re-read run under one
                // lock, so other threads cannot change tokens between them. The lock is a Monitor,
                // so the nested locks taken by the properties on this thread do not block.
                lock (sSyncLock)
                {
                    // so previous data or configuration issues don't hold up the next request...
                    AuthorizationState state = AuthorizationState;
                    if (state == AuthorizationState.RefreshAccessTokenRequired)
                    {
                        HttpStatusCode statusCode = HttpStatusCode.OK;

                        // True here can also mean the call was skipped during the failure pause.
                        // In that case no new token is stored and the state re-read below can
                        // still be RefreshAccessTokenRequired.
                        if (!this.RefreshAccessTokenInternal(null, ref statusCode))
                        {
                            // A 5xx result, or the 500 that stands in for a network failure, keeps
                            // the stored refresh token so the user stays signed in for the next
                            // try.
                            if( statusCode >= HttpStatusCode.InternalServerError )
                            {
                                // don't delete tokens, possibly transient, leave state alone
                                return AuthorizationState.RefreshAccessTokenRequired;
                            }
                            else
                            {
                                // A 4xx result, or any other failure, means the refresh token
                                // cannot be used again, so everything is wiped and the user has to
                                // sign in again.
                                DeleteAllData();
                                return AuthorizationState.SignedOut;
                            }
                        }

                        // Headers are built only after a successful refresh, so they carry the new
                        // access token.
                        authorizationHeaders = this.WebRequestAuthorizationHeaders;

                        state = this.AuthorizationState;
                    }
                    else if (state == AuthorizationState.SignedIn)
                    {
                        authorizationHeaders = this.WebRequestAuthorizationHeaders;
                    }

                    return state;
                }
            }
            catch (InvalidOperationException)
            {
                // another operation is in progress, keep the stored tokens
                authorizationHeaders = null;
                return AuthorizationState.RefreshAccessTokenRequired;
            }
            catch (Exception)
            {
                // never let internal troubles crack through
                authorizationHeaders = null;
                DeleteAllData();

                return AuthorizationState.SignedOut;
            }
        }

        /// <summary>
        /// Each call makes a new client with a fresh quicken_tid, so every token request carries
        /// its own transaction id.
        /// </summary>
        private static WebClient CreateWebClient()
        {
            WebClient webClient = new WebClient();

            // NOTE: without this setting, to use our domain service to sign the user
            // would have to type in his username and password, ugh.

            webClient.UseDefaultCredentials = true;

            webClient.Headers[HttpRequestHeader.UserAgent] = HttpUserAgent.Instance.Text;
            webClient.Headers[HttpRequestHeader.AcceptLanguage] = System.Threading.Thread.CurrentThread.CurrentCulture.ToString();
            webClient.Headers[HttpRequestHeader.CacheControl] = "no-cache, no-store";
            webClient.Headers["quicken_tid"] = Guid.NewGuid().ToString();
            webClient.Headers["quicken_locale"] = System.Threading.Thread.CurrentThread.CurrentCulture.ToString();
            // RegionInfo throws for a neutral culture name such as "en". Callers catch that as an
            // ordinary failure of the request.
            webClient.Headers["quicken_country"] = new System.Globalization.RegionInfo(System.Threading.Thread.CurrentThread.CurrentCulture.Name).TwoLetterISORegionName;

            return webClient;
        }

        #region AuthorizationServerBaseUrl

        /// <summary>
        /// The URL of the authorization server
        /// </summary>
        public Uri AuthorizationServerBaseUrl
        {
            get
            {
                try
                {
                    CustomTraceSource.Instance.Method(MethodBase.GetCurrentMethod());
                    return mAuthorizationServerBaseUrl;
                }
                catch (Exception e)
                {
                    CustomTraceSource.Instance.Error(e);
                    if (e is AuthorizationException)
                    {
                        throw;
                    }

                    throw new AuthorizationException(e.Message, e);
                }
            }
            private set
            {
                mAuthorizationServerBaseUrl = value;
            }
        }
        #endregion AuthorizationServerBaseUrl

        #region RedirectUrl

        /// <summary>
        /// The URL to be redirected to in order to do a website authorization
        /// </summary>
        public Uri RedirectUrl
        {
            get
            {
                try
                {
                    CustomTraceSource.Instance.Method(MethodBase.GetCurrentMethod());
                    return mRedirectUrl;
                }
                catch (Exception e)
                {
                    CustomTraceSource.Instance.Error(e);
                    if (e is AuthorizationException)
                    {
                        throw;
                    }

                    throw new AuthorizationException(e.Message, e);
                }
            }
            private set
            {
                mRedirectUrl = value;
            }
        }
        #endregion RedirectUrl

        #region IUSRedirectURL
        /// <summary>
        /// The URL of the identity service
        /// </summary>
        public Uri IUSRedirectURL
        {
            get
            {
                try
                {
                    CustomTraceSource.Instance.Method(MethodBase.GetCurrentMethod());
                    return mFenvarioBaseUrl;
                }
                catch (Exception e)
                {
                    CustomTraceSource.Instance.Error(e);
                    if (e is AuthorizationException)
                    {
                        throw;
                    }

                    throw new AuthorizationException(e.Message, e);
                }
            }
            private set
            {
                mFenvarioBaseUrl = value;
            }
        }

        #endregion IUSRedirectURL

        #region AuthorizationState

        /// <summary>
        /// Gets the current <code>AuthorizationState</code> without checking or updating the current state.
        /// Tokens are used as-is; anything beyond exceptions indicating an illegal state is merely thrown.
        /// </summary>
        /// <returns>the current <code>AuthorizationState</code></returns>
        public AuthorizationState AuthorizationState
        {
            get
            {
                try
                {
                    CustomTraceSource.Instance.Method(MethodBase.GetCurrentMethod());
                    lock (sSyncLock)
                    {
                        return AuthorizationStateInternal;
                    }
                }
                catch (Exception e)
                {
                    CustomTraceSource.Instance.Error(e);
                    if (e is AuthorizationException)
                    {
                        throw;
                    }

                    throw new AuthorizationException(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Each CryptographicException wipes the store and tries again. With the store empty the
        /// Has checks return false, so the second pass normally ends in SignedOut.
        /// </summary>
        private AuthorizationState AuthorizationStateInternal
        {
            get
            {
                while (true)
                {
                    try
                    {
                        // A valid access token wins over the refresh token.
                        // RefreshAccessTokenRequired is returned only when the access token is
                        // missing, not yet valid, or inside the 30-second margin.
                        if (this.HasValidAccessToken)
                        {
                            return AuthorizationState.SignedIn;
                        }

                        if (this.HasValidRefreshToken)
                        {
                            return AuthorizationState.RefreshAccessTokenRequired;
                        }

                        return AuthorizationState.SignedOut;
                    }
                    catch (CryptographicException e)
                    {
                        // 1804 is ERROR_INVALID_PASSWORD
                        // 0x80090005 is NTE_BAD_DATA
                        // Neither of these cases should blow back into Quicken or the user.
                        // Wipe out what's there and send them back to sign-in screen
                        CustomTraceSource.Instance.Warning("Encountered CryptographicException (" + e.Message + "). Deleting all data to reset to default state.");
                        this.mSecureData.DeleteAll();

                        // and loop around and try again...
                    }
                }
            }
        }

        #endregion AuthorizationState

        #region HasUsername

        /// <summary>
        /// Gets a value indicating whether a username exists.
        /// </summary>
        public bool HasUsername
        {
            // The lock is taken outside the try, so the trace call and the wipe after a
            // CryptographicException both run under it.
            get
            {
                lock (sSyncLock)
                {
                    try
                    {
                        CustomTraceSource.Instance.Method(MethodBase.GetCurrentMethod());
                        return mSecureData.HasUsername;
                    }
                    catch (CryptographicException e)
                    {
                        // 1804 is ERROR_INVALID_PASSWORD
                        // 0x80090005 is NTE_BAD_DATA
                        // Neither of these cases should blow back into Quicken or the user.
                        // Wipe out what's there and send them back to sign-in screen
                        CustomTraceSource.Instance.Warning("Encountered CryptographicException (" + e.Message + "). Deleting all data to reset to default state.");
                        this.mSecureData.DeleteAll();

                        return false;
                    }
                    catch (Exception e)
                    {
                        CustomTraceSource.Instance.Error(e);
                        if (e is AuthorizationException)
                        {
                            throw;
                        }

                        throw new AuthorizationException(e.Message, e);
                    }
                }
            }
        }

        #endregion HasUsername
        
        #region Has{Valid}AccessToken
        /// <summary>
        /// Reads the store without locking. Public callers of this property reach it through
        /// AuthorizationStateInternal under sSyncLock, except GetAccessToken.
        /// </summary>
        private bool HasValidAccessToken
        {
            get
            {
                // This is not status, additional status. So we do not need a lock for this
                if (!this.mSecureData.HasAccessToken)
                {
                    return false;
                }

                DateTime? startTime = this.mSecureData.AccessTokenValidStartDateTime;
                if (!startTime.HasValue)
                {
                    return false;
                }

                // Stored validity times are compared as UTC.
                DateTime timeNow = TimeZoneInfo.ConvertTimeToUtc(DateTime.Now);
                if (timeNow < startTime)
                {
                    return false;
                }

                var endTime = this.mSecureData.AccessTokenValidEndDateTime;
                if (!endTime.HasValue)
                {
                    return false;
                }

                // Slip time 30 seconds so an expired token is not returned
                timeNow = timeNow.AddSeconds(30);
                if (timeNow > endTime)
                {
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// Unlike the access token, this has no margin: the token is valid up to and including its
        /// end time.
        /// </summary>
        private bool HasValidRefreshToken
        {
            get
            {
                if (!this.mSecureData.HasRefreshToken)
                {
                    return false;
                }

                DateTime? startTime = this.mSecureData.RefreshTokenValidStartDateTime;
                if (!startTime.HasValue)
                {
                    return false;
                }

                DateTime timeNow = TimeZoneInfo.ConvertTimeToUtc(DateTime.Now);
                if (timeNow < startTime)
                {
                    return false;
                }

                var endTime = this.mSecureData.RefreshTokenValidEndDateTime;
                if (!endTime.HasValue)
                {
                    return false;
                }

                if (timeNow > endTime)
                {
                    return false;
                }

                return true;
            }
        }
        #endregion Has{Valid}AccessToken

        #region Username

        /// <summary>
        /// Gets the current authenticated username.
        /// </summary>
        /// <returns>The authenticated username for current user, or <code>null</code> if not authenticated.</returns>
        public string Username
        {
            get
            {
                lock (sSyncLock)
                {
                    try
                    {
                        CustomTraceSource.Instance.Method(MethodBase.GetCurrentMethod());

                        return mSecureData.Username;
                    }
                    catch (CryptographicException e)
                    {
                        // 1804 is ERROR_INVALID_PASSWORD
                        // 0x80090005 is NTE_BAD_DATA
                        // Neither of these cases should blow back into Quicken or the user.
                        // Wipe out what's there and send them back to sign-in screen
                        CustomTraceSource.Instance.Warning("Encountered CryptographicException (" + e.Message + "). Deleting all data to reset to default state.");
                        this.mSecureData.DeleteAll();

                        return null;
                    }
                    catch (Exception e)
                    {
                        CustomTraceSource.Instance.Error(e);
                        if (e is AuthorizationException)
                        {
                            throw;
                        }

                        throw new AuthorizationException(e.Message, e);
                    }
                }
            }
        }

        /// <summary>
        /// Writes without taking sSyncLock and without the CryptographicException handling used by
        /// Username.
        /// </summary>
        public void SetUserName(string username)
        {
            this.mSecureData.Username = username;
        }

        #endregion Username
                
        #region WebRequestAuthorization

        /// <summary>
        /// Gets the <code>WebHeaderCollection</code> which needs to be included in all authenticated Web Service requests.
        /// If the authorization state is incorrect or the access token has expired, the collection will be empty.
        /// </summary>
        public WebHeaderCollection WebRequestAuthorizationHeaders
        {
            get
            {
                try
                {
                    CustomTraceSource.Instance.Method(MethodBase.GetCurrentMethod());
                    lock (sSyncLock)
                    {
                        WebHeaderCollection headers = new WebHeaderCollection();

                        // If there is no token, or only whitespace, the collection comes back
                        // empty instead of carrying an empty "Bearer " value.
                        if (!String.IsNullOrWhiteSpace(mSecureData.AccessToken))
                        {
                            headers.Add("Authorization", "Bearer " + mSecureData.AccessToken);
                        }

                        return headers;
                    }
                }
                catch (Exception e)
                {
                    CustomTraceSource.Instance.Error(e);
                    if (e is AuthorizationException)
                    {
                        throw;
                    }

                    throw new AuthorizationException(e.Message, e);
                }
            }
        }

        #endregion

        #region CreateWebSignInRequest

        /// <summary>
        /// Generates a URL for sign in via the website.
        /// </summary>
        /// <param name="baseUri">The URI of the sign in website</param>
        /// <param name="redirectUri">The URI the sign in website will redirect to after user has signed in</param>
        /// <returns>complete URL for sign in via the website</returns>
        public Uri CreateWebSignInRequest(Uri baseUri, Uri redirectUri, Collection<string> scopes, NameValueCollection extraParameters)
        {
            try
            {
                ParamValidator.CheckIsNotNull(baseUri, "baseUri");
                ParamValidator.CheckIsNotNull(redirectUri, "redirectUri");

                var requestSignInViaWebTransaction = new RequestSignInViaWebTransaction(mSecureData);
                requestSignInViaWebTransaction.Scopes = scopes;
                requestSignInViaWebTransaction.ClientId = mClientId;
                requestSignInViaWebTransaction.ExtraParameters = extraParameters;

                return requestSignInViaWebTransaction.GenerateRequest(baseUri, redirectUri);
            }
            catch (Exception e)
            {
                CustomTraceSource.Instance.Error(e);
                if (e is AuthorizationException)
                {
                    throw;
                }

                throw new AuthorizationException(e.Message, e);
            }
        }
        #endregion CreateWebSignInRequest

        #region DeleteAllData

        /// <summary>
        /// Deletes all data related to the current user.  This includes the username and any tokens.
        /// </summary>
        public void DeleteAllData()
        {
            try
            {
                CustomTraceSource.Instance.Method(MethodBase.GetCurrentMethod());
                lock (sSyncLock)
                {
                    mSecureData.DeleteAll();
                }
            }
            catch (Exception e)
            {
                CustomTraceSource.Instance.Error(e);
                if (e is AuthorizationException)
                {
                    throw;
                }

                throw new AuthorizationException(e.Message, e);
            }
        }
        #endregion DeleteAllData
        
        #region RefreshAccessToken

        /// <summary>
        /// Updates the access_token and resulting state.  Will first check and verify a valid refresh_token is available.
        /// </summary>
        public bool RefreshAccessToken()
        {
            try
            {
                CustomTraceSource.Instance.Method(MethodBase.GetCurrentMethod());
                
                HttpStatusCode statusCode = HttpStatusCode.OK;

                return this.RefreshAccessTokenInternal(null, ref statusCode);
            }
            catch (Exception e)
            {
                CustomTraceSource.Instance.Error(e);
                if (e is AuthorizationException)
                {
                    throw;
                }

                throw new AuthorizationException(e.Message, e);
            }
        }

        /// <summary>
        /// WebClient does not expose the status of its last response, so the private field
        /// m_WebResponse (_webResponse under Mono) is read by reflection. When the field or the
        /// response is missing, the result is OK, which callers treat as success.
        /// </summary>
        private static HttpStatusCode GetStatusCode(WebClient client) 
        {
            try
            {
                System.Reflection.FieldInfo responseField = client.GetType().GetField("m_WebResponse", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    ?? client.GetType().GetField("_webResponse", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

                if (responseField != null)
                {
                    HttpWebResponse response = responseField.GetValue(client) as HttpWebResponse;

                    if (response != null)
                    {
                        return response.StatusCode;
                    }
                }
            }
            catch (Exception e)
            {
                CustomTraceSource.Instance.Error(e);
            }

            return HttpStatusCode.OK;
        }

        /// <summary>
        /// Returns true on success and also when the call is skipped during the failure pause. On a
        /// skip, statusCode is the status that caused the pause.
        /// </summary>
        private bool RefreshAccessTokenInternal(Collection<string> scopes, ref HttpStatusCode statusCode)
        {
            bool retVal = false;
            ValidateScopes(scopes);

            // The busy check and set happen before the lock, so a second caller is rejected
            // instead of queued. A caller on another thread can get past the check at the same
            // moment.
            if (mIsBusy)
            {
                throw new InvalidOperationException("Operation cannot be completed because another operation is already in progress");
            }

            mIsBusy = true;

            lock (sSyncLock)
            {
                try
                {
                    // While paused, the stored tokens are left as they are and no network call is
                    // made.
                    if (CanMakeOAUTHCall() == false)
                    {
                        retVal = true;
                        statusCode = LastOAuthCallStatusCode;
                        return retVal;
                    }

                    Uri uri;
                    WebHeaderCollection headers;
                    string method;

                    var webClient = CreateWebClient();
                    var refreshAccessToken = new RefreshAccessTokenTransaction(mSecureData);
                    refreshAccessToken.Scopes = scopes;

                    byte[] requestData;

                    IniParser iniParser = new IniParser(IniEnum.Secure);
                    // When Override=1 in the Authentication section, the request goes to a public
                    // status-code test service. This lets the failure handling below be exercised
                    // with any chosen HTTP status.
                    if (iniParser.ReadInt("Override", "Authentication", 0) == 1)
                    {
                        string strStatus = iniParser.Read("StatusCode", "Authentication", "");
                        uri = new Uri("http://httpstat.us/" + strStatus);
                        method = "POST";
                        string data = "";
                        requestData = System.Text.Encoding.UTF8.GetBytes(data);
                    }
                    else
                    {
                        // The token endpoint is IUSRedirectURL, not AuthorizationServerBaseUrl.
                        requestData = refreshAccessToken.GenerateRequest(this.IUSRedirectURL, this.RedirectUrl, out uri, out headers, out method);
                        if (headers != null)
                        {
                            webClient.Headers.Add(headers);
                        }
                    }
                    
                    byte[] responseData;

                    try
                    {
                        responseData = webClient.UploadData(uri, method, requestData); // This should have tokens
                    }

                    catch (System.Net.WebException webException)
                    {
                        CustomTraceSource.Instance.Error(webException);
                        var err = (HttpWebResponse)webException.Response;

                        if (err != null)
                        {
                            // 401 Unauthorized 
                            // 403 Forbidden
                            if ((int)err.StatusCode >= 401)
                            {
                                retVal = false;
                                statusCode = err.StatusCode;
                                responseData = null;

                                // The pause also starts for 5xx responses, not just for 401 and
                                // 403.
                                LastOAuthCallFailureTime = DateTime.UtcNow;
                                LastOAuthCallStatusCode = err.StatusCode;
                            }
                        }
                        else
                        {
                            // Non-service failure like no network, proxy, etc.  Don't go any further.
                            statusCode = HttpStatusCode.InternalServerError;
                            responseData = null;
                        }

                        // The return in the catch exits before the finally, so the code after this
                        // try never runs after a failure.
                        return retVal;
                    }
                    catch (Exception e)
                    {
                        //We don't need to return status code, security degradation attempts throw security exceptions which we already handle gracefully
                        CustomTraceSource.Instance.Error(e);

                        return retVal;
                    }
                    finally
                    {
                        try
                        {
                            // On any failure the finally replaces statusCode with the reflected
                            // status, unless reflection finds nothing and reports OK.
                            if (!retVal)
                            {
                                // for non-200 http status, pass back to caller so appropriate action can be taken
                                HttpStatusCode reflectedStatus = GetStatusCode(webClient);
                                if (reflectedStatus != HttpStatusCode.OK)
                                {
                                    statusCode = reflectedStatus;
                                }
                                if( statusCode >= HttpStatusCode.InternalServerError )
                                {
                                    responseData = null;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Reached only after a successful upload. HandleResponse is expected to store
                    // the new tokens, and an exception from it is logged and turns the result into
                    // false.
                    refreshAccessToken.HandleResponse(webClient.ResponseHeaders, responseData);
                    LastOAuthCallStatusCode = HttpStatusCode.OK;

                    retVal = true;
                }
                catch (Exception e)
                {
                    CustomTraceSource.Instance.Error(e);

                    return retVal;
                }
                finally
                {
                    mIsBusy = false;
                }
            }

            return retVal;
        }
        #endregion RefreshAccessToken
        #region VerifyServerURLGetAppTokenWebSignIn

        /// <summary>
        /// Exchanges the authorization code returned to <code>RedirectUrl</code> for tokens.
        /// </summary>
        /// <param name="responseUri">The URI the sign in website redirected to, holding the OAuth code in its query</param>
        /// <param name="IUSServerBaseURL">The URL of the identity service</param>
        public void SignInWithWebAuthorizationResponse(Uri responseUri, Uri IUSServerBaseURL)
        {
            // A null argument returns silently, with no exception and no change to the stored
            // data.
            if (responseUri == null)
                return;

            if (IUSServerBaseURL == null)
                return;

            if (mIsBusy)
            {
                throw new InvalidOperationException("Operation cannot be completed because another operation is already in progress.");
            }
            mIsBusy = true;
            try
            {
                // We need to remove the leading '?' sign before we split the querystring
                string authorizationCode = "";
                WebHeaderCollection headers;
                Uri uri;
                string method;
                // Uri.Query keeps the leading '?'. It is stripped here so the first key can be
                // matched as exactly "code".
                String responseQuery = responseUri.Query;
                if (responseQuery.Contains("?"))
                {
                    responseQuery = responseQuery.Remove(0, 1);
                }
                char[] delimsArray = { '=', '&' };

                // Keys and values are split into one alternating array. Example:
                // "code=abc&state=x" becomes ["code","abc","state","x"], so the value sits at the
                // index right after "code".
                String[] querystring = responseQuery.Split(delimsArray);
                int indexOf = Array.IndexOf(querystring, "code");
                if (indexOf != -1)
                {
                    // If "code" is the last element, this index is past the end. The
                    // IndexOutOfRangeException is logged and rethrown.
                    authorizationCode = querystring[++indexOf];
                }

                // The client id and secret are restored before the exchange because DeleteAll may
                // have cleared them from the store.
                mSecureData.ClientId = mClientId;

                mSecureData.ClientSecret = mClientSecret;

                var webClient = CreateWebClient();

                var requestAccessToken = new RequestAccessTokenFromAuthCodeTransaction(mSecureData);
                requestAccessToken.AuthorizationCode = authorizationCode;

                var requestData = requestAccessToken.GenerateRequest(IUSServerBaseURL, this.RedirectUrl, out uri, out headers, out method);
                if (headers != null)
                {
                    webClient.Headers.Add(headers);
                }

                byte[] responseData = null;

                try
                {
                    responseData = webClient.UploadData(uri, method, requestData); // This should have tokens
                }
                catch (Exception ex)
                {
                    CustomTraceSource.Instance.Error(ex);
                    // The transaction handles the exception first. If that does not throw, the
                    // header-and-body overload still runs, with null data.
                    requestAccessToken.HandleResponse(ex);
                }

                // At this point we should have refresh token and access token.
                // Now it is time to initialize for future login with refresh token
                requestAccessToken.HandleResponse(webClient.ResponseHeaders, responseData);
                return;
            }
            catch (Exception ex)
            {
                CustomTraceSource.Instance.Error(ex);
                throw;
            }
            finally
            {
                mIsBusy = false;
            }
        }
        #endregion VerifyServerURLGetAppTokenWebSignIn
        /// <summary>
        /// Revokes the tokens against the authentication service and deletes them locally.
        /// </summary>

        #region SignOut

        public void SignOut()
        {
            CustomTraceSource.Instance.Method(MethodBase.GetCurrentMethod());

            // With no tokens stored there is nothing to revoke, so the call does nothing and the
            // username stays.
            if (mSecureData.HasRefreshToken || mSecureData.HasAccessToken)
            {
                if (mIsBusy)
                {
                    throw new InvalidOperationException("Operation cannot be completed because another operation is already in progress.");
                }
                mIsBusy = true;
                lock (sSyncLock)
                {
                    try
                    {
                        var webClient = CreateWebClient();

                        var revokeTransaction = new RevokeTransaction(mSecureData);

                        Uri uri;
                        WebHeaderCollection headers;
                        string method;

                        // The revoke request is built before the tokens are cleared, so it can
                        // still read them from mSecureData.
                        var requestData = revokeTransaction.GenerateRequest(this.AuthorizationServerBaseUrl, this.RedirectUrl, out uri, out headers, out method);
                        if (headers != null)
                        {
                            webClient.Headers.Add(headers);
                        }

                        // Local tokens are cleared before the network call, so the user is signed
                        // out locally even if the revoke fails or throws.
                        this.mSecureData.AccessToken = null;
                        this.mSecureData.AccessTokenValidStartDateTime = null;
                        this.mSecureData.AccessTokenValidEndDateTime = null;

                        this.mSecureData.RefreshToken = null;
                        this.mSecureData.RefreshTokenValidStartDateTime = null;
                        this.mSecureData.RefreshTokenValidEndDateTime = null;

                        byte[] responseData = null;

                        try
                        {
                            responseData = webClient.UploadData(uri, method, requestData); // This should have tokens
                        }
                        catch (Exception ex)
                        {
                            CustomTraceSource.Instance.Error(ex);
                            revokeTransaction.HandleResponse(ex);
                        }

                        revokeTransaction.HandleResponse(webClient.ResponseHeaders, responseData);
                    }
                    catch (Exception e)
                    {
                        CustomTraceSource.Instance.Error(e);
                        throw;
                    }
                    finally
                    {
                        mIsBusy = false;
                    }
                }
            }
        }

        /// <summary>
        /// Only the access token is removed. A valid refresh token then leaves the state at
        /// RefreshAccessTokenRequired.
        /// </summary>
        public void DeleteAccessToken()
        {
            this.mSecureData.AccessToken = null;
            this.mSecureData.AccessTokenValidStartDateTime = null;
            this.mSecureData.AccessTokenValidEndDateTime = null;
        }

        /// <summary>
        /// The refresh runs with GetTokenForDifferentPlatform set. If RefreshAccessToken throws,
        /// the flag is not reset to false.
        /// </summary>
        public void setRefreshToken(string refreshToken)
        {
            mSecureData.RefreshToken = refreshToken;
            mSecureData.GetTokenForDifferentPlatform = true;
            this.RefreshAccessToken();
            mSecureData.GetTokenForDifferentPlatform = false;
        }

        /// <summary>
        /// Returns an empty string, not null, when the token is missing or expired. The check runs
        /// without sSyncLock.
        /// </summary>
        public string GetAccessToken()
        {
            if (HasValidAccessToken)
            {
                return this.mSecureData.AccessToken;
            }

            return string.Empty;
        }

        public string GetRefreshToken()
        {
            if (HasValidRefreshToken)
            {
                return this.mSecureData.RefreshToken;
            }

            return string.Empty;
        }

        #endregion SignOut
        private static void ValidateScopes(Collection<string> scopes)
        {
            if (scopes != null)
            {
                try
                {
                    for (int indexOfScope = 0; indexOfScope < scopes.Count; indexOfScope++)
                    {
                        ParamValidator.CheckIsNotNullOrContainWhitespace(scopes[indexOfScope], "scope item at index " + indexOfScope);
                    }
                }
                catch (Exception e)
                {
                    // Any failed scope check is reported as one ArgumentOutOfRangeException on
                    // "scopes", with the failing check as the inner exception.
                    throw new ArgumentOutOfRangeException("scopes", e);
                }
            }
        }
        /// <summary>
        /// Returns false only while the last token call failed and fewer than OAuthCallWaitTime
        /// seconds have passed since then.
        /// </summary>
        private bool CanMakeOAUTHCall()
        {
            // Disable Make oauth Call for nseconds if last call returned Http status 401,
            // so that we avoid making call for every netw call. (Quicken specific seconds of prod testing suggested seconds were too often)
            if (LastOAuthCallStatusCode != HttpStatusCode.OK)
            {
                // Disable Make oauth Call only for nmins after last failed call.
                TimeSpan difference = (DateTime.UtcNow - LastOAuthCallFailureTime);
                // A clock set back before LastOAuthCallFailureTime gives a negative difference,
                // which keeps the pause on until the clock passes that time.
                if (difference.TotalSeconds < OAuthCallWaitTime)
                {
                    return false;
                }
            }
            return true;
        }
        private static double GetOAuthCallWaitTime()
        {
            double result = 120;    // default, mins * 60

            try
            {
                IniParser iniParser = new IniParser(IniEnum.Secure);
                // The ini value is in minutes and the result is in seconds. Example: the default
                // of 2 gives 2 * 60 = 120 seconds.
                result = iniParser.ReadInt("OAUTHCallsWaitTime", "Authentication", 2) * 60;
                // Zero or negative minutes fall back to 120 seconds instead of turning the pause
                // off.
                if (result <= 0)
                    result = 120;   // ini > 0 expected, but ignore, revert to default
            }
            catch (Exception)
            {
                // use default if any problem
            }

            return result;
        }
    }
}
