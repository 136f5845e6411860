/*
 * Builds the HTTP request that exchanges the stored refresh token for new tokens. GenerateRequest
 * returns the body as UTF-8 bytes and hands back the target URL, headers and verb through out
 * parameters. SecureData supplies the client id, secret and refresh token, and its
 * GetTokenForDifferentPlatform flag picks between a form-encoded body and a JSON body.
 */
using System;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Garmevo.Interface.GarmevoConfig;
using FENVARIO.Authorization.Internal.Transactions.RequestAccessToken;
namespace FENVARIO.Authorization.Internal.Transactions.RefreshAccessToken
{
    internal class RefreshAccessTokenTransaction : RequestAccessTokenTransaction
    {
        public RefreshAccessTokenTransaction(SecureData secureData) : base(secureData)
        { }

        public bool AlwaysSendClientContext { get; set; }

        /// <summary>
        /// Sends a form-encoded refresh_token grant, or a JSON body with camel-case names when a
        /// token for a different platform is requested.
        /// </summary>
        public override byte[] GenerateRequest(Uri baseUrl, Uri redirectUrl, out Uri completeUrl, out WebHeaderCollection headers, out string verb)
        {
            const string endpoint = "oauth/token";
            // Plain string concatenation: a base whose absolute URI ends in "/api/" gives
            // ".../api/oauth/token"; without the trailing slash the segments run together as
            // ".../apioauth/token".
            string url = baseUrl.AbsoluteUri + endpoint;
            // Since url is already absolute, combining it with baseUrl just yields url.
            completeUrl = new Uri(baseUrl, url);

            headers = new WebHeaderCollection();
            headers["Content-Type"] = "application/x-www-form-urlencoded;charset=UTF-8";
            headers["app-client-id"] = ConfigInfo.Instance.GetClientID(); 
            verb = "POST";

            if (!SecureData.GetTokenForDifferentPlatform)
            {
                // WebUtility.UrlEncode escapes reserved characters and turns spaces into '+'.
                var content = "client_id=" + WebUtility.UrlEncode(SecureData.ClientId) + "&client_secret=" + WebUtility.UrlEncode(SecureData.ClientSecret) + "&grant_type=refresh_token&refresh_token=" + WebUtility.UrlEncode(SecureData.RefreshToken) + "&redirect_uri=" + WebUtility.UrlEncode(redirectUrl.AbsoluteUri);
                return Encoding.UTF8.GetBytes(content);
            }
            else
            {
                // Overrides the form content type set above, since this branch sends JSON.
                headers["Content-Type"] = "application/json";

                JObject requestJson = new JObject()
                {
                    { "grantType", "refreshToken" },
                    { "responseType", "token" },
                    { "redirectUri", redirectUrl.AbsoluteUri },
                    { "clientId", SecureData.ClientId },
                    { "clientSecret", SecureData.ClientSecret },
                    { "refreshToken", SecureData.RefreshToken }
                };

                // JObject.ToString() writes indented JSON by default, which is still valid request
                // content.
                return Encoding.UTF8.GetBytes(requestJson.ToString());
            }
        }
    }
}
