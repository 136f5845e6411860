/*
 * Declares the lower-level OAuth contract. It covers token refresh, password and web-response
 * sign-in, building sign-in and migration requests against a caller-supplied server base URL,
 * reporting authorization state and header tokens, and sign-out and deactivation.
 */
using FENVARIO.Authorization;
using Intuit.Dalvevik.Services.Authentication;
using Garmevo.Interface.App;
using System;
using System.Net;
using System.Security;

namespace CyroLix.Authentication
{
    public interface IOAuthServices
    {
        SignUpReturnCode RefreshAccessTokenAPI();
        SignUpResponse SignInUser(String username, SecureString password);
        /// <summary>
        /// Unlike the IAuthenticationServices overload, the redirect URL is passed in explicitly.
        /// </summary>
        SignUpResponse SignInWithWebAuthorizationResponse(Uri responseUri, Uri redirectUrl);
        String CreateWebSignInRequest(String serverBaseURL);
        QcsUserId CreateWebMigrationRequest(String serverBaseURL, String username, string accesstoken, String datasetid); 
        AuthorizationState GetAuthorizationState();
        String[] GetAllHeaderTokens();
        WebHeaderCollection GetAuthHeaderToken();
        SignUpResponse GetAuthTokenForSignUp(out WebHeaderCollection AuthHeaderCollection);
        SignUpReturnCode DeactivateAPI();
        SignUpReturnCode SignOutUserAPI();
        bool GetRecentUserName(out string UserName);
        AuthorizationState CheckAuthorizationAPI(out WebHeaderCollection authorizationHeaders);
        SignUpResponse ParseWebExceptionCode(WebExceptionStatus StatusCode, String response = null);
        /// <summary>
        /// By default no silent refresh is attempted.
        /// </summary>
        bool IsSessionValid(bool trySilentRefresh = false);
        void GetQCSUserDetails(out String username, out String phonenumber);
        void DeleteAccessToken();
        void setRefreshToken(string refreshToken);
    }
}
