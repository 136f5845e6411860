/*
 * Builds the token request that trades an authorization code, set in AuthorizationCode before
 * GenerateRequest is called, for tokens. The form body carries the code, client id, redirect URL
 * and client secret, and the headers add session-state values taken from GuidSessionState. Error
 * responses are handed to HandleResponseError from the base transaction.
 */
using System;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using Garmevo.Interface.GarmevoConfig;
using FENVARIO.Authorization.Internal.Transactions.RequestAccessToken;
namespace FENVARIO.Authorization.Internal.Transactions.RequestAccessTokenFromAuthCode
{
    internal class RequestAccessTokenFromAuthCodeTransaction : RequestAccessTokenTransaction
    {
        public RequestAccessTokenFromAuthCodeTransaction(SecureData secureData) : base(secureData)
        { }

        /// <summary>
        /// Exchanges the code from the web sign-in for tokens; the endpoint is appended to the base
        /// URL, so the base should end with a slash.
        /// </summary>
        public override byte[] GenerateRequest(Uri baseUrl, Uri redirectUrl, out Uri completeUrl, out WebHeaderCollection headers, out string verb)
        {
            const string endpoint = "oauth/token";
            string url = baseUrl.AbsoluteUri + endpoint;
            completeUrl = new Uri(baseUrl, url);

            headers = new WebHeaderCollection();
            headers["Content-Type"] = "application/x-www-form-urlencoded;charset=UTF-8";
            headers["app-client-id"] = ConfigInfo.Instance.GetClientID(); 
            // The session-state value comes from a shared singleton, so each request made through
            // it carries the same value.
            headers["qcs-session-state"] = GuidSessionState.Instance.GetGuid();
            headers["qcs-session-state-provided"] = "true";


            verb = "POST";

            // The code, client values and redirect URL are URL encoded as form values.
            StringBuilder content = new StringBuilder();
            // Uri.EscapeDataString encodes spaces as "%20". Each null value is replaced with an
            // empty string, so an unset AuthorizationCode still sends "code=" rather than
            // throwing.
            content.Append("code=").Append(Uri.EscapeDataString(AuthorizationCode ?? string.Empty))
            .Append("&client_id=").Append(Uri.EscapeDataString(SecureData.ClientId ?? string.Empty)).Append("&redirect_uri=").Append(Uri.EscapeDataString(redirectUrl?.ToString() ?? string.Empty)).Append("&client_secret=").Append(Uri.EscapeDataString(SecureData.ClientSecret ?? string.Empty)).Append("&grant_type=authorization_code");
            return Encoding.UTF8.GetBytes(content.ToString());
        }

        public override void HandleResponse(Exception exception)
        {
            // Replaces the inherited handler and passes every exception to HandleResponseError.
            HandleResponseError(exception);
        }

        public string AuthorizationCode { get; set; }
    }
}
