using System;

namespace FENVARIO.Authorization
{
    /// <summary>
    /// What an AuthorizationClient is made with: where its tokens are kept (scope, app token and
    /// identity slot), the server URLs and the client credentials.
    /// </summary>
    public class QuickenAuthorizationData
    {
        public DataStorageScope dataStorageScope;

        /// <summary>
        /// The authorization server; its host also names the token store.
        /// </summary>
        public Uri authorizationServerBaseUrl;

        /// <summary>
        /// The URL the sign-in website redirects to with the authorization code.
        /// </summary>
        public Uri redirectURL;

        /// <summary>
        /// The identity service that issues and refreshes the tokens.
        /// </summary>
        public Uri IUSRedirectURL;

        public string appToken;

        public string offeringId;

        /// <summary>
        /// Which of the stored identities this client works with, from zero.
        /// </summary>
        public int authorizedIdentitySlot;

        public string ClientId;

        public string ClientSecret;
    }
}
