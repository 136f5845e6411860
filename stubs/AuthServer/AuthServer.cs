// Stands in for the authorization server and the identity service that FENVARIO.Authorization
// (FENVARIOAuthorization) and 023's AuthenticationServices sign in through: the sign-in web
// page, the token endpoint (authorization code and refresh token grants), token revocation, and,
// for a valid access token only, app tokens for another product or country, single sign-on
// assertions and the user profile service (the signed-in user's profile and products). It listens
// on 127.0.0.1 only, on a free port, until stopped. Codes and tokens are made per request and every
// request is checked against what it issued; nothing is a fixed answer.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Stubs.AuthServer
{
    public sealed class AuthServer : IDisposable
    {
        /// <summary>Path of the sign-in page, under BaseUrl.</summary>
        public const string SignInPath = "signin";

        /// <summary>Path where an access token is traded for another product's or country's refresh token.</summary>
        public const string AppTokenPath = "oauth2/v1/tokens/app";

        private readonly object mLock = new object();
        private readonly Dictionary<string, string> mClientSecrets = new Dictionary<string, string>();
        private readonly HashSet<string> mLockedUsers = new HashSet<string>();
        private readonly Dictionary<string, Grant> mCodes = new Dictionary<string, Grant>();
        private readonly Dictionary<string, Grant> mRefreshTokens = new Dictionary<string, Grant>();
        private readonly Dictionary<string, Grant> mAccessTokens = new Dictionary<string, Grant>();
        private readonly Dictionary<string, JObject> mProfiles = new Dictionary<string, JObject>();
        private readonly Dictionary<string, JArray> mProducts = new Dictionary<string, JArray>();
        private HttpListener mListener;
        private Thread mThread;
        private int mTokenRequestCount;

        public AuthServer()
        {
            AccessTokenLifetime = TimeSpan.FromHours(1);
            RefreshTokenLifetime = TimeSpan.FromDays(30);
        }

        /// <summary>http://127.0.0.1:port/ once started.</summary>
        public Uri BaseUrl { get; private set; }

        /// <summary>Lifetime of the access tokens issued from now on (at least one second is sent).</summary>
        public TimeSpan AccessTokenLifetime { get; set; }

        /// <summary>Lifetime of the refresh tokens issued from now on.</summary>
        public TimeSpan RefreshTokenLifetime { get; set; }

        /// <summary>While true, token requests are answered 503 temporarily_unavailable.</summary>
        public bool Unavailable { get; set; }

        /// <summary>Token endpoint requests received so far.</summary>
        public int TokenRequestCount
        {
            get { return mTokenRequestCount; }
        }

        public void RegisterClient(string clientId, string clientSecret)
        {
            lock (mLock)
            {
                mClientSecrets[clientId] = clientSecret;
            }
        }

        /// <summary>Token requests for this user's grants are refused with account_locked.</summary>
        public void LockAccount(string username)
        {
            lock (mLock)
            {
                mLockedUsers.Add(username);
            }
        }

        public void Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseUrl = new Uri("http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/");
            mListener = new HttpListener();
            mListener.Prefixes.Add(BaseUrl.AbsoluteUri);
            mListener.Start();
            mThread = new Thread(Serve) { IsBackground = true, Name = "AuthServer" };
            mThread.Start();
        }

        public void Stop()
        {
            if (mListener == null)
                return;
            mListener.Close();
            mThread.Join(5000);
            mListener = null;
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// What the browser does with the sign-in page: opens the sign-in URL as the given user and
        /// returns the URL the page redirects to (the redirect URL with the code, or with an error).
        /// </summary>
        public static Uri SignInOnPage(Uri signInRequest, string username)
        {
            var request = (HttpWebRequest)WebRequest.Create(signInRequest.AbsoluteUri + "&client-username=" + Uri.EscapeDataString(username));
            request.AllowAutoRedirect = false;
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                return new Uri(response.Headers["Location"]);
            }
        }

        /// <summary>
        /// What a caller of the identity service does with the auth headers: reads the signed-in
        /// user's profile. Gives the username, or the HTTP status the headers were refused with
        /// (e.g. "401").
        /// </summary>
        public static string ReadUserProfile(Uri identityService, WebHeaderCollection headers)
        {
            var request = (HttpWebRequest)WebRequest.Create(new Uri(identityService, "userprofiles/me"));
            request.Headers.Add(headers);
            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    return (string)JObject.Parse(reader.ReadToEnd())["username"];
                }
            }
            catch (WebException e) when (e.Response != null)
            {
                return ((int)((HttpWebResponse)e.Response).StatusCode).ToString(CultureInfo.InvariantCulture);
            }
        }

        private void Serve()
        {
            HttpListener listener = mListener;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }

                try
                {
                    Handle(context.Request, context.Response);
                }
                catch (Exception e)
                {
                    try
                    {
                        WriteError(context.Response, 500, "server_error", e.Message);
                    }
                    catch (Exception)
                    {
                    }
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath.Trim('/');
            if (request.HttpMethod == "GET" && path == SignInPath)
                SignInPage(request, response);
            else if (request.HttpMethod == "POST" && path == "oauth/token")
                Token(request, response);
            else if (request.HttpMethod == "POST" && path == "oauth2/v1/tokens/revoke")
                Revoke(request, response);
            else if (request.HttpMethod == "POST" && path == AppTokenPath)
                AppToken(request, response);
            else if (request.HttpMethod == "GET" && path == "saml/assertion")
                SsoAssertion(request, response);
            else if (path == "userprofiles/me" || path == "userprofiles/me/products")
                UserProfile(request, response, path);
            else
                WriteError(response, 404, "invalid_request", "Unknown endpoint: " + request.HttpMethod + " /" + path);
        }

        /// <summary>
        /// The user signs in as client-username; the page redirects to redirect_uri with a new
        /// one-time code, or with error=unauthorized_client for an unknown client.
        /// </summary>
        private void SignInPage(HttpListenerRequest request, HttpListenerResponse response)
        {
            NameValueCollection query = ParseForm(request.Url.Query);
            string clientId = query["client_id"];
            string redirectUri = query["redirect_uri"];
            string username = query["client-username"];
            if (String.IsNullOrEmpty(redirectUri) || String.IsNullOrEmpty(username))
            {
                WriteError(response, 400, "invalid_request", "redirect_uri and client-username are required.");
                return;
            }

            string location;
            lock (mLock)
            {
                if (clientId == null || !mClientSecrets.ContainsKey(clientId))
                {
                    location = redirectUri + "?error=unauthorized_client";
                }
                else
                {
                    string code = NewToken();
                    mCodes[code] = new Grant(clientId, username, DateTime.UtcNow.AddMinutes(5)) { RedirectUri = redirectUri };
                    location = redirectUri + "?code=" + Uri.EscapeDataString(code);
                }
            }
            response.StatusCode = 302;
            response.RedirectLocation = location;
        }

        private void Token(HttpListenerRequest request, HttpListenerResponse response)
        {
            Interlocked.Increment(ref mTokenRequestCount);
            if (Unavailable)
            {
                WriteError(response, 503, "temporarily_unavailable", "The service is temporarily unavailable.");
                return;
            }

            string body = ReadBody(request);
            string grantType, clientId, clientSecret, code = null, redirectUri = null, refreshToken = null;
            if ((request.ContentType ?? "").StartsWith("application/json", StringComparison.OrdinalIgnoreCase))
            {
                JObject json = JObject.Parse(body);
                grantType = (string)json["grantType"] == "refreshToken" ? "refresh_token" : (string)json["grantType"];
                clientId = (string)json["clientId"];
                clientSecret = (string)json["clientSecret"];
                refreshToken = (string)json["refreshToken"];
            }
            else
            {
                NameValueCollection form = ParseForm(body);
                grantType = form["grant_type"];
                clientId = form["client_id"];
                clientSecret = form["client_secret"];
                code = form["code"];
                redirectUri = form["redirect_uri"];
                refreshToken = form["refresh_token"];
            }

            lock (mLock)
            {
                if (!IsRegisteredClient(clientId, clientSecret, response))
                    return;

                Grant grant;
                if (grantType == "authorization_code")
                {
                    // A code is good once, for the client and redirect URL it was issued to.
                    if (code == null || !mCodes.TryGetValue(code, out grant) || grant.ExpiresUtc < DateTime.UtcNow
                        || grant.ClientId != clientId || grant.RedirectUri != redirectUri)
                    {
                        WriteError(response, 400, "invalid_grant", "The authorization code is invalid or expired.");
                        return;
                    }
                    mCodes.Remove(code);
                    if (mLockedUsers.Contains(grant.Username))
                    {
                        WriteError(response, 400, "account_locked", "The account is locked.");
                        return;
                    }
                    refreshToken = NewToken();
                    grant = new Grant(clientId, grant.Username, DateTime.UtcNow + RefreshTokenLifetime);
                    mRefreshTokens[refreshToken] = grant;
                }
                else if (grantType == "refresh_token")
                {
                    if (refreshToken == null || !mRefreshTokens.TryGetValue(refreshToken, out grant) || grant.Revoked
                        || grant.ExpiresUtc < DateTime.UtcNow || grant.ClientId != clientId)
                    {
                        WriteError(response, 400, "invalid_grant", "The refresh token is invalid, expired or revoked.");
                        return;
                    }
                    if (mLockedUsers.Contains(grant.Username))
                    {
                        WriteError(response, 400, "account_locked", "The account is locked.");
                        return;
                    }
                }
                else
                {
                    WriteError(response, 400, "unsupported_grant_type", "Unsupported grant_type: " + grantType);
                    return;
                }

                long expiresIn = Math.Max(1, (long)AccessTokenLifetime.TotalSeconds);
                string accessToken = NewToken();
                mAccessTokens[accessToken] = new Grant(clientId, grant.Username, DateTime.UtcNow.AddSeconds(expiresIn)) { RefreshToken = refreshToken };

                var tokenResponse = new JObject
                {
                    { "access_token", accessToken },
                    { "token_type", "bearer" },
                    { "expires_in", expiresIn },
                    { "refresh_token", refreshToken },
                    // The moment the refresh token ends, in UTC.
                    { "refreshTokenExpired", grant.ExpiresUtc.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture) }
                };
                WriteJson(response, 200, tokenResponse);
            }
        }

        /// <summary>
        /// Revokes a refresh token with the access tokens issued from it, or one access token.
        /// Unknown tokens are accepted, as revocation asks.
        /// </summary>
        private void Revoke(HttpListenerRequest request, HttpListenerResponse response)
        {
            string clientId = null, clientSecret = null;
            string authorization = request.Headers["Authorization"];
            if (authorization != null && authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                string credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
                int colon = credentials.IndexOf(':');
                if (colon > 0)
                {
                    clientId = credentials.Substring(0, colon);
                    clientSecret = credentials.Substring(colon + 1);
                }
            }

            string token = ParseForm(ReadBody(request))["token"];
            lock (mLock)
            {
                if (!IsRegisteredClient(clientId, clientSecret, response))
                    return;

                Grant grant;
                if (token != null && mRefreshTokens.TryGetValue(token, out grant) && grant.ClientId == clientId)
                {
                    grant.Revoked = true;
                    foreach (Grant accessGrant in mAccessTokens.Values)
                    {
                        if (accessGrant.RefreshToken == token)
                            accessGrant.Revoked = true;
                    }
                }
                else if (token != null && mAccessTokens.TryGetValue(token, out grant) && grant.ClientId == clientId)
                {
                    grant.Revoked = true;
                }
            }
            response.StatusCode = 200;
        }

        /// <summary>
        /// The grant of the bearer access token the request carries; null, with 401 invalid_token
        /// answered, when it has none that is valid. Called under mLock.
        /// </summary>
        private Grant Bearer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string authorization = request.Headers["Authorization"] ?? "";
            string token = authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? authorization.Substring(7).Trim() : null;
            return ValidAccessToken(token, response);
        }

        private Grant ValidAccessToken(string token, HttpListenerResponse response)
        {
            Grant grant;
            if (token == null || !mAccessTokens.TryGetValue(token, out grant) || grant.Revoked || grant.ExpiresUtc < DateTime.UtcNow)
            {
                response.AddHeader("WWW-Authenticate", "Bearer error=\"invalid_token\", error_description=\"The access token is invalid, expired or revoked.\"");
                WriteError(response, 401, "invalid_token", "The access token is invalid, expired or revoked.");
                return null;
            }
            return grant;
        }

        /// <summary>
        /// Trades a valid access token ("token") for a new refresh token of the same user and client,
        /// for the platform or country its one attribute names ("refreshToken": {"attribute": [...]});
        /// the refresh token grant then accepts it.
        /// </summary>
        private void AppToken(HttpListenerRequest request, HttpListenerResponse response)
        {
            JObject body = JObject.Parse(ReadBody(request));
            JToken attribute = body.SelectToken("refreshToken.attribute[0]");
            lock (mLock)
            {
                Grant grant = ValidAccessToken((string)body["token"], response);
                if (grant == null)
                    return;
                if (attribute == null || String.IsNullOrEmpty((string)attribute["name"]) || String.IsNullOrEmpty((string)attribute["value"]))
                {
                    WriteError(response, 400, "invalid_request", "One attribute naming the platform or country is required.");
                    return;
                }
                string refreshToken = NewToken();
                mRefreshTokens[refreshToken] = new Grant(grant.ClientId, grant.Username, DateTime.UtcNow + RefreshTokenLifetime);
                WriteJson(response, 200, new JObject { { "refresh_token", refreshToken } });
            }
        }

        /// <summary>
        /// A single sign-on assertion for the service provider sp-id, for the bearer's user: the
        /// assertion (access_token), the provider's sign-on address carrying it (token_type) and
        /// the linked user id (expires_in), under the names the client reads.
        /// </summary>
        private void SsoAssertion(HttpListenerRequest request, HttpListenerResponse response)
        {
            string providerId = ParseForm(request.Url.Query)["sp-id"];
            lock (mLock)
            {
                Grant grant = Bearer(request, response);
                if (grant == null)
                    return;
                if (String.IsNullOrEmpty(providerId))
                {
                    WriteError(response, 400, "invalid_request", "sp-id is required.");
                    return;
                }
                string assertion = NewToken();
                WriteJson(response, 200, new JObject
                {
                    { "access_token", assertion },
                    { "token_type", new Uri(BaseUrl, "sso/" + Uri.EscapeDataString(providerId) + "?assertion=" + assertion).AbsoluteUri },
                    { "expires_in", UserId(grant.Username) }
                });
            }
        }

        /// <summary>
        /// The bearer's profile (GET: what was PUT, with the user's id and name; PUT: replaces it)
        /// and products (GET: the list; POST: registers this install's product, active).
        /// </summary>
        private void UserProfile(HttpListenerRequest request, HttpListenerResponse response, string path)
        {
            string body = ReadBody(request);
            lock (mLock)
            {
                Grant grant = Bearer(request, response);
                if (grant == null)
                    return;
                JObject profile;
                JArray products;
                if (!mProfiles.TryGetValue(grant.Username, out profile))
                    mProfiles[grant.Username] = profile = new JObject();
                if (!mProducts.TryGetValue(grant.Username, out products))
                    mProducts[grant.Username] = products = new JArray();

                if (path == "userprofiles/me" && request.HttpMethod == "GET")
                {
                    var answer = (JObject)profile.DeepClone();
                    answer["userId"] = UserId(grant.Username);
                    answer["username"] = grant.Username;
                    WriteJson(response, 200, answer);
                }
                else if (path == "userprofiles/me" && request.HttpMethod == "PUT")
                {
                    mProfiles[grant.Username] = JObject.Parse(body);
                    response.StatusCode = 204;
                }
                else if (request.HttpMethod == "GET")
                    WriteJson(response, 200, new JObject { { "ProductList", products.DeepClone() } });
                else if (request.HttpMethod == "POST")
                {
                    products.Add(new JObject { { "ID", NewToken() }, { "Active", true } });
                    response.StatusCode = 201;
                }
                else
                    WriteError(response, 405, "invalid_request", "Unsupported method: " + request.HttpMethod);
            }
        }

        /// <summary>Answers 401 invalid_client unless the id and secret are a registered client's. Called under mLock.</summary>
        private bool IsRegisteredClient(string clientId, string clientSecret, HttpListenerResponse response)
        {
            string secret;
            if (clientId != null && mClientSecrets.TryGetValue(clientId, out secret) && secret == clientSecret)
                return true;
            WriteError(response, 401, "invalid_client", "Client authentication failed.");
            return false;
        }

        private static string UserId(string username)
        {
            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(username));
                return BitConverter.ToString(hash, 0, 8).Replace("-", "").ToLowerInvariant();
            }
        }

        private static string NewToken()
        {
            var bytes = new byte[24];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            return Convert.ToBase64String(bytes).Replace('+', '-').Replace('/', '_').TrimEnd('=');
        }

        private static string ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// name=value pairs split on '&amp;' and the first '='. The client sends some values
        /// unescaped (URLs), so only '%' escapes are undone.
        /// </summary>
        private static NameValueCollection ParseForm(string text)
        {
            var values = new NameValueCollection();
            foreach (string pair in (text ?? "").TrimStart('?').Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int equals = pair.IndexOf('=');
                string name = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? "" : pair.Substring(equals + 1);
                values[Uri.UnescapeDataString(name)] = Uri.UnescapeDataString(value);
            }
            return values;
        }

        private static void WriteError(HttpListenerResponse response, int status, string error, string description)
        {
            WriteJson(response, status, new JObject { { "error", error }, { "error_description", description } });
        }

        private static void WriteJson(HttpListenerResponse response, int status, JObject json)
        {
            byte[] body = Encoding.UTF8.GetBytes(json.ToString(Newtonsoft.Json.Formatting.None));
            response.StatusCode = status;
            response.ContentType = "application/json;charset=UTF-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>
        /// What a code or token was issued for: a code keeps its redirect URL, an access token
        /// the refresh token it came from.
        /// </summary>
        private sealed class Grant
        {
            public Grant(string clientId, string username, DateTime expiresUtc)
            {
                ClientId = clientId;
                Username = username;
                ExpiresUtc = expiresUtc;
            }

            public string ClientId { get; private set; }
            public string Username { get; private set; }
            public string RedirectUri { get; set; }
            public string RefreshToken { get; set; }
            public DateTime ExpiresUtc { get; private set; }
            public bool Revoked { get; set; }
        }
    }
}
