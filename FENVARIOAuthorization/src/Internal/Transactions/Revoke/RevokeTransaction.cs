/*
 * Revokes the stored token at the authorization server with a form-encoded POST, authenticated by
 * the client's Basic header. The refresh token is sent when one is stored, else the access token.
 * A successful reply needs no handling, and failures go through HandleResponseError.
 */
using System;
using System.Net;
using System.Text;

namespace FENVARIO.Authorization.Internal.Transactions.Revoke
{
    internal class RevokeTransaction : HttpTransaction
    {
        public RevokeTransaction(SecureData secureData) : base(secureData)
        { }

        public override byte[] GenerateRequest(Uri baseUrl, Uri redirectUrl, out Uri completeUrl, out WebHeaderCollection headers, out string verb)
        {
            // Resolved relative to baseUrl, so a base path "/auth/" yields
            // "/auth/oauth2/v1/tokens/revoke", while "/auth" without the slash yields
            // "/oauth2/v1/tokens/revoke".
            completeUrl = new Uri(baseUrl, "oauth2/v1/tokens/revoke");

            headers = new WebHeaderCollection();
            headers["Authorization"] = ClientBasicAuthorizationHeader;
            headers["Content-Type"] = "application/x-www-form-urlencoded;charset=UTF-8";
            verb = "POST";

            string requestParams = "token=";
            if (SecureData.HasRefreshToken) requestParams += Uri.EscapeDataString(SecureData.RefreshToken);
            else requestParams += Uri.EscapeDataString(SecureData.AccessToken);
            return Encoding.UTF8.GetBytes(requestParams);
        }

        public override void HandleResponse(Exception exception)
        {
            HandleResponseError(exception);
        }

        public override void HandleResponse(WebHeaderCollection headers, byte[] content)
        {
        }
    }
}
