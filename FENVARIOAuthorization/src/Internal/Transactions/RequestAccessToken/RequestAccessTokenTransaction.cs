/*
 * Requests an OAuth2 bearer token from the token endpoint and stores the result in the shared
 * SecureData. GenerateRequest builds a form-encoded POST. It uses the password grant when Username
 * is set and client credentials otherwise, and adds scope, realm and namespace fields when they
 * have values. Responses come in through two HandleResponse overloads. One takes the failure
 * exception and turns an invalid-grant error into a sign-in exception. The other parses and
 * validates the JSON body, then fills the access and refresh tokens with their validity windows
 * and replaces Scopes with the scopes the server granted.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Security;
using System.Text;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.IniReader;

namespace FENVARIO.Authorization.Internal.Transactions.RequestAccessToken
{
    internal class RequestAccessTokenTransaction : HttpTransaction
    {
        /// <summary>
        /// An optional test setting is read through the resolved IAuth. A whole number of minutes
        /// becomes AccessTokenExpirationOverride in seconds, so "5" gives 300. A missing or
        /// non-numeric value leaves it null, and the server's expires_in stands.
        /// </summary>
        public RequestAccessTokenTransaction(SecureData secureData) : base(secureData)
        {
            IAuth Authorization = IoC.Resolve<IAuth>("Quicken.Interface.Auth.IAuth");
            string accessTokenOverrideString = null;

            // If no IAuth is obtained, the setting is not read and no override applies.
            if (Authorization != null)
            {
                accessTokenOverrideString = Authorization.GetValueInQuickenINI("TESTING", "ATEOverride");
            }

            if (!string.IsNullOrEmpty(accessTokenOverrideString))
            {
                int accessTokenOverrideValue;
                if (int.TryParse(accessTokenOverrideString, out accessTokenOverrideValue))
                {
                    AccessTokenExpirationOverride = accessTokenOverrideValue * 60; //secret setting is in minutes, but new variable is being introduced in seconds
                }
            }
        }

        /// <summary>
        /// When set, this replaces the server's expires_in as the access token lifetime in seconds.
        /// It is applied only after the response has been validated.
        /// </summary>
        public int? AccessTokenExpirationOverride { get; set; }

        public string NamespaceId { get; set; }

        public SecureString Password { get; set; }

        public string RealmId { get; set; }

        /// <summary>
        /// When non-empty, this replaces the refresh token expiry text from the response before it
        /// is parsed with Convert.ToDateTime.
        /// </summary>
        public string RefreshTokenExpirationOverride { get; set; }

        /// <summary>
        /// Before the request, these are the scopes to ask for. After a successful response, they
        /// hold the scopes the server returned.
        /// </summary>
        public Collection<string> Scopes { get; set; }

        public string Username { get; set; }

        public override byte[] GenerateRequest(Uri baseUrl, Uri redirectUrl, out Uri completeUrl, out WebHeaderCollection headers, out string verb)
        {
                completeUrl = new Uri(baseUrl, "oauth2/v1/tokens/bearer");

                headers = new WebHeaderCollection();
                // The client credentials header comes from the base transaction and is sent with
                // both grant types.
                headers["Authorization"] = ClientBasicAuthorizationHeader;
                headers["Content-Type"] = "application/x-www-form-urlencoded;charset=UTF-8";

                verb = "POST";

                string content;
                if (Username != null)
                {
                    // Both values are escaped with Uri.EscapeDataString, so an & or = in a
                    // username or password can't split the form fields. The password is turned
                    // into a plain string only to build the body.
                    content = $"grant_type=password&username={Uri.EscapeDataString(Username)}&password={Uri.EscapeDataString(SecureStringUtility.ConvertToUnsecureString(Password))}";

                }
                else
                {
                    content = "grant_type=client_credentials";
                }


                if (Scopes != null)
                {
                    //iterate the collection of scopes to create a space delimited string of scopes
                    var sb = new StringBuilder();
            
                    foreach (var scope in Scopes)
                    {
                        // Each scope is followed by a space, and the trailing space is trimmed
                        // before escaping. ["a","b"] becomes "&scope=a%20b", while an empty
                        // collection still sends "&scope=".
                        sb.AppendFormat("{0} ", scope);
                    }

                    //add the scopes to the content string
                    var scopeString = "&scope=" + Uri.EscapeDataString(sb.ToString().TrimEnd());
                    content += scopeString;
                }

                // Realm and namespace are added only when non-empty, so null and "" both leave the
                // field out.
                if (!string.IsNullOrEmpty(RealmId))
                {
                    content = content + "&x_realm_id=" + Uri.EscapeDataString(RealmId);
                }

                if (!string.IsNullOrEmpty(NamespaceId))
                {
                    content = content + "&x_namespace_id=" + Uri.EscapeDataString(NamespaceId);
                }

                // The body is encoded as UTF-8 to match the charset declared in Content-Type.
                return Encoding.UTF8.GetBytes(content);
           
        }

        /// <summary>
        /// Only an AuthorizationException with InvalidGrant is translated, and every other
        /// exception propagates unchanged. A lockout reason becomes AccountLockoutException. Every
        /// other reason, including an unknown or null one, becomes InvalidSignInException.
        /// </summary>
        public override void HandleResponse(Exception exception)
        {
            try
            {
                HandleResponseError(exception);
            }
            catch (AuthorizationException ex)
            {
                // For non-OAuth flows, service returns 400 Bad Request (InvalidGrant) on invalid username/password
                if (ex.ServerError != AuthorizationServerError.InvalidGrant)
                {
                    throw;
                }

                // Construct an InvalidSignInException using the ErrorDescription (message) and reasonCode provided in the HTTP response.
                switch(ex.ServerErrorReason)
                {
                    case "account_lockout":
                        throw AccountLockoutException.CreateAccountLockoutException(ex);
                    case "account_suspended":
                    case "invalid_credential":
                    case "invalid_email_format":
                    case "invalid_password":
                    case "password_expired":
                    default:
                        throw InvalidSignInException.CreateInvalidSignInException(ex);
                }
                
                
            }
        }

        public override void HandleResponse(WebHeaderCollection headers, byte[] content)
        {
            // The content type and content are checked before parsing. A body that fails to
            // deserialize is rethrown with its raw UTF-8 text attached.
            ValidateResponseContentTypeIsJsonUtf8(headers);
            ValidateResponseContent(headers, content);

            RequestAccessTokenResponse requestAccessTokenResponse;

            var serializer = new DataContractJsonSerializer(typeof(RequestAccessTokenResponse));
            try
            {
                using (MemoryStream stream = new MemoryStream(content))
                {
                    requestAccessTokenResponse = (RequestAccessTokenResponse)serializer.ReadObject(stream);
                }
            }
            catch (Exception ex)
            {
                throw NetworkCommunicationException.CreateUnexpectedContentException(Encoding.UTF8.GetString(content), ex);
            }

            // Validation runs before any write to SecureData, so a rejected response leaves the
            // stored tokens as they were.
            ValidateRequestAccessTokenResponse(requestAccessTokenResponse);

            SecureData.AccessToken = requestAccessTokenResponse.AccessToken;

            // Because the override is applied after validation, the server's own expires_in must
            // still be positive even when it is going to be replaced.
            if (AccessTokenExpirationOverride.HasValue)
            {
                requestAccessTokenResponse.ExpiresIn = AccessTokenExpirationOverride.Value;
            }

            // The local time is converted to UTC once and used as the start of both the access and
            // the refresh windows. With ExpiresIn set to 3600, the access token ends one hour
            // after that start.
            var accessTokenValidStartDateTimeUtc = TimeZoneInfo.ConvertTimeToUtc(DateTime.Now);

            SecureData.AccessTokenValidStartDateTime = accessTokenValidStartDateTimeUtc;
            SecureData.AccessTokenValidEndDateTime = accessTokenValidStartDateTimeUtc.AddSeconds(requestAccessTokenResponse.ExpiresIn);

            if (!string.IsNullOrEmpty(requestAccessTokenResponse.RefreshToken))
            {
                // A refresh token already kept in the user-specific INI storage under
                // Authentication is used in preference to the one in this response.
                IniParser iparcer = new IniParser(IniEnum.UserSpecificDataStorage);

                string IniToken = iparcer.Read("RefreshToken", "Authentication", "");

                if (string.IsNullOrWhiteSpace(IniToken))
                {
                    SecureData.RefreshToken = requestAccessTokenResponse.RefreshToken;
                }
                else
                {
                    SecureData.RefreshToken = IniToken;
                }

                if (!string.IsNullOrEmpty(RefreshTokenExpirationOverride))
                {
                    requestAccessTokenResponse.RefreshTokenExpiresIn = RefreshTokenExpirationOverride;
                }

                SecureData.RefreshTokenValidStartDateTime = accessTokenValidStartDateTimeUtc;
                SecureData.RefreshTokenValidEndDateTime = accessTokenValidStartDateTimeUtc.AddSeconds(requestAccessTokenResponse.ExpiresIn);
                SecureData.RefreshTokenValidEndDateTime = Convert.ToDateTime(requestAccessTokenResponse.RefreshTokenExpiresIn);
            }

            // null leaves Scopes null, "" gives an empty collection, and "a b" gives ["a", "b"].
            // Splitting on single spaces means two spaces in a row produce an empty entry.
            if (requestAccessTokenResponse.Scope == null)
            {
                this.Scopes = null;
            }
            else if (requestAccessTokenResponse.Scope.Length == 0)
            {
                this.Scopes = new Collection<string>();
            }
            else if (requestAccessTokenResponse.Scope.Length > 0)
            {
                var scopeArray = requestAccessTokenResponse.Scope.Split(' ');
                this.Scopes = new Collection<string>(scopeArray);
            }

        }

        /// <summary>
        /// token_type is compared case-insensitively, so "Bearer" passes. A zero or negative
        /// expires_in counts as missing. A refresh token may be absent, but if present it must be
        /// non-empty and must come with an expiry value.
        /// </summary>
        private static void ValidateRequestAccessTokenResponse(RequestAccessTokenResponse requestAccessTokenResponse)
        {
            if (requestAccessTokenResponse.TokenType.ToUpperInvariant() != "bearer".ToUpperInvariant())
            {
                throw AuthorizationException.CreateInvalidResponseValueException("token_type", requestAccessTokenResponse.TokenType);
            }

            if (string.IsNullOrEmpty(requestAccessTokenResponse.AccessToken))
            {
                throw AuthorizationException.CreateMissingResponseValueException("access_token");
            }

            if (requestAccessTokenResponse.ExpiresIn <= 0)
            {
                throw AuthorizationException.CreateMissingResponseValueException("expires_in");
            }

            if (requestAccessTokenResponse.RefreshToken != null)
            {
                if (requestAccessTokenResponse.RefreshToken.Length == 0)
                {
                    throw AuthorizationException.CreateInvalidResponseValueException("refresh_token", requestAccessTokenResponse.RefreshToken);
                }
                if (requestAccessTokenResponse.RefreshTokenExpiresIn.Length == 0)
                {
                    throw AuthorizationException.CreateMissingResponseValueException("refreshTokenExpired");
                }
            }
        }
    }
}
