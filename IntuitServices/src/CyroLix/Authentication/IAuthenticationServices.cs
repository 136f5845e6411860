/*
 * Declares the contract for the app's authentication layer. It covers reporting server and
 * recovery URLs, signing users in, up and out, building web sign-in, sign-up, re-auth and
 * migration requests, reading and updating user info and attributes, and supplying auth headers.
 * Most operations report through SignUpResponse or SignUpReturnCode and hand back extra data
 * through out parameters. Passwords arrive as SecureString for sign-in and extended lookup, but
 * UpdateUserInfoExtended takes a plain string. A settable OAuthVersion and the GetAuthStateDone
 * event are also part of the contract.
 */
using FENVARIO.Authorization;
using Intuit.Dalvevik.Services.Authentication;
using Garmevo.Interface.App;
using System;
using System.Net;
using System.Security;

namespace CyroLix.Authentication
{
    public interface IAuthenticationServices
    {
        AuthenticationServices.OAuthAPIVersion OAuthVersion { get; set; }
        SecureString CurrentPassword { get; set; }
        String GetIUSServerBaseURL();
        String GetDataPlatformBaseUrl();
        String GetIUS_HostedUI_ServerBaseURL();
        /// <summary>
        /// Both recovery getters default their argument to null, so an implementation must build a
        /// URL when no e-mail or user id is given.
        /// </summary>
        String GetIUSUsernameRecoveryURL(string eMail = null);
        String GetIUSPasswordRecoveryURL(string userId = null);
        /// <summary>
        /// Called with no argument, the JSON passed is an empty string rather than null.
        /// </summary>
        bool SetQdfAuthData(string strQdfAuthDataJson = "");
        void ResetQdfAuthData();
        void EndUpdateSession();
        SignUpResponse SignInUser(String username, SecureString password);
        SignUpResponse SignInWithWebAuthorizationResponse(Uri responseUri);
        String CreateWebSignInRequest();
        /// <summary>
        /// Overload of the parameterless sign-in request that also carries a username.
        /// </summary>
        String CreateWebSignInRequest(string username);
        QcsUserId CreateWebMigrationRequest(String username, string accesstoken, String datasetid);
        String CreateWebSignUpRequest();
        String CreateWebReAuthRequest(String username);
        SignUpReturnCode SignOutUser();
        SignUpReturnCode DeactivateGarmevo();
        bool IsUserSignedIn();
        void RequestAuthHeaders(RequestAuthHeadersEventArgs e);
        SignUpReturnCode CheckUsernameAvailability(String username);
        SignUpResponse SignUpUser(SignUpRequest signUpRequestObj);
        /// <summary>
        /// The username comes back through the out parameter, while the returned SignUpResponse
        /// carries the outcome.
        /// </summary>
        SignUpResponse GetUsernameFromUserID(String userId, out String username);
        SecureString ConvertStringToSecureString(string text);
        void AfterSignIn(EventArgs e);
        SignUpResponse UpdateUserInfoExtended(String username, String password, SignUpRequest userDetails);
        SignUpResponse UpdateUserInfoExternal(SignUpRequest userDetails);
        SignUpResponse GetUserInfoExternal(out SignUpRequest userDetails, bool bRestartSession = false);
        SignUpResponse GetUserInfoExtended(String username, SecureString password, out SignUpRequest userInfo);
        SignUpResponse UpdateAttribute(UserAttribute attributeDetails, bool bEncrypted = true);
        SignUpResponse GetAttribute(out UserAttribute attributeDetails, bool bEncrypted = true, string name = null, bool qdbNotOpen = false, string userId = null);
        event AuthenticationServices.AuthStateHandler GetAuthStateDone;
        String GetOfferingID();
        /// <summary>
        /// The headers come back through the out parameter and the bool reports the result; all
        /// three flags default to false.
        /// </summary>
        bool RequestAuthHeadersManaged(out WebHeaderCollection authHeaders, bool bRestartSession = false, bool bDoNotShowSignInPopUp = false, bool isDatasetIdNotRequire = false);
        String Survey_GetAppID();
        String SingleSignOnForIQC();
        String SingleSignOnForTaxOptimizer();
        bool IsConnectedToInternet();
        QcsUserId GetQCSUserID(string accesstoken, string datasetid);
        void GetQCSUserDetails(out String username, out String phonenumber);
        /// <summary>
        /// The collection is passed by ref, so an implementation may replace it entirely instead of
        /// only adding entries.
        /// </summary>
        void GetOIITokenHeaderFromFENVARIOToken(ref WebHeaderCollection header);
        string[] ConvertAuthHeadersToStringArray(WebHeaderCollection authHeaderCollection);
        String GetGarmevoAccountsURL(string username);
        String GetQBMChangePlanURL();
        void DeleteAcessToken();
        void setRefreshToken(string refreshToken);
        string GetCommunitySsoUrl(out HttpStatusCode statusCode);
        string GetCompanionAppToken(MobilePlatform mobilePlatform);
        string GetProductAppToken(ProductPlatform productPlatform);
        string GetCountrySpecificTempToken(bool isCountryUS);
    }

    /// <summary>
    /// Values are explicit, so reordering members keeps their numbers; Android, at 0, is also the
    /// enum's default value.
    /// </summary>
    public enum MobilePlatform
    {
        Android = 0,
        IOS = 1
    }
}
