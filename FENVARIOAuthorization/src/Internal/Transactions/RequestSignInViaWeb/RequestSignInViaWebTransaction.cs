/*
 * Builds the browser sign-in address and reads the authorization code back from the redirect
 * address. GenerateRequest appends client_id and redirect_uri to any query the base address
 * already has. HandleResponse parses the redirect's query and throws on an error parameter, first
 * deleting all stored data when the client is rejected. Otherwise it requires a non-blank code.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace FENVARIO.Authorization.Internal.Transactions.RequestSignInViaWeb
{
    internal class RequestSignInViaWebTransaction
    {
        private static ConcurrentBag<string> sPreviouslyGeneratedStates = new ConcurrentBag<string>();
        private SecureData mSecureData;

        public RequestSignInViaWebTransaction(SecureData secureData)
        {
            mSecureData = secureData as SecureData;
        }

        public Uri GenerateRequest(Uri baseUri, Uri redirectUri)
        {
            // ClientId must be set before this call; a null ClientId makes Uri.EscapeDataString
            // throw.
            string queryParameters = "client_id=" + Uri.EscapeDataString(ClientId) + "&redirect_uri=" + redirectUri.ToString();

            var uriBuilder = new UriBuilder(baseUri);
            if (String.IsNullOrEmpty(uriBuilder.Query))
            {
                uriBuilder.Query = queryParameters;
            }
            else
            {
                // UriBuilder.Query returns the query with its leading "?", which is dropped before
                // joining; an existing "?x=1" becomes "x=1&client_id=...".
                uriBuilder.Query = uriBuilder.Query.Substring(1) + "&" + queryParameters;
            }
            return uriBuilder.Uri;
        }

        public NameValueCollection ExtraParameters { get; set; }

        public void HandleResponse(Uri responseUri, out string authorizationCode)
        {
            NameValueCollection values = HttpUtilities.ParseQueryString(responseUri.Query);
            string error = values["error"];
            if (!String.IsNullOrEmpty(error))
            {
                var errorType = AuthorizationServerErrorParser.Parse(error);
                // Only client rejections delete stored data; any other error is thrown without
                // touching it.
                if (errorType == AuthorizationServerError.InvalidClient || errorType == AuthorizationServerError.UnauthorizedClient)
                    mSecureData.DeleteAll();

                throw AuthorizationException.CreateServerErrorException(error, values["error_description"], values["error_uri"], values["state"]);
            }

            authorizationCode = values["code"];
            // A present but blank code is treated the same as a missing one.
            if (String.IsNullOrWhiteSpace(authorizationCode))
                throw AuthorizationException.CreateMissingResponseValueException("code");
        }

        public string NamespaceId { get; set; }

        public string ClientId { get; set; }

        public string RealmId { get; set; }
        public Collection<string> Scopes { get; set; }

    }
}
