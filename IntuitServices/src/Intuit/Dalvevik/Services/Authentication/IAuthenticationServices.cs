/*
 * Declares the authentication contract the app calls for server URL lookups, sign-in, sign-up and
 * sign-out, building web sign-in, sign-up and re-auth requests, reading and writing user info and
 * attributes, and getting auth headers for web requests. Most results come back as a
 * SignUpResponse or SignUpReturnCode, with any extra data passed out through out parameters.
 * Callers can subscribe to GetAuthStateDone through an AuthStateHandler. Sign-in and
 * GetUserInfoExtended take the password as a SecureString, while UpdateUserInfoExtended takes a
 * plain string.
 */
namespace Intuit.Dalvevik.Services.Authentication
{
	using Intuit.Dalvevik.Quicken.Interface.App;
	using Garmevo.Interface.App;
	using System;
	using System.Net;
	using System.Security;
	using static Intuit.Dalvevik.Services.Authentication.AuthenticationServices;

	public interface IAuthenticationServices
	{
		OAuthAPIVersion OAuthVersion { get; set; }

		SecureString CurrentPassword { get; set; }

		string GetIUSServerBaseURL();

		string GetDataPlatformBaseUrl();

		string GetIUS_HostedUI_ServerBaseURL();

		string GetIUSUsernameRecoveryURL(string eMail = null);

		string GetIUSPasswordRecoveryURL(string userId = null);

		bool SetQdfAuthData(string strQdfAuthDataJson = "");

		void ResetQdfAuthData();

		void EndUpdateSession();

		SignUpResponse SignInUser(string username, SecureString password);

		SignUpResponse SignInWithWebAuthorizationResponse(Uri responseUri);

		/// <summary>
		/// There are two overloads: this one takes no username, and the next one takes one.
		/// </summary>
		string CreateWebSignInRequest();

		string CreateWebSignInRequest(string username);

		QcsUserId CreateWebMigrationRequest(string username, string accesstoken, string datasetid);

		string CreateWebSignUpRequest();

		string CreateWebReAuthRequest(string username);

		SignUpReturnCode SignOutUser();

		SignUpReturnCode DeactivateQuicken();

		bool IsUserSignedIn();

        /// <summary>
        /// Returns void, so any result has to travel back through the event-args object.
        /// </summary>
        void RequestAuthHeaders(RequestAuthHeadersEventArgs e);

        SignUpReturnCode CheckUsernameAvailability(string username);

		SignUpResponse SignUpUser(SignUpRequest signUpRequestObj);

		/// <summary>
		/// The status comes back as the return value and the username through the out parameter.
		/// </summary>
		SignUpResponse GetUsernameFromUserID(string userId, out string username);

		SecureString ConvertStringToSecureString(string text);

		void AfterSignIn(EventArgs e);

		SignUpResponse UpdateUserInfoExtended(string username, string password, SignUpRequest userDetails);

		SignUpResponse UpdateUserInfoExternal(SignUpRequest userDetails);

		/// <summary>
		/// The user details come back through the out parameter, and the restart flag is off unless
		/// the caller passes true.
		/// </summary>
		SignUpResponse GetUserInfoExternal(out SignUpRequest userDetails, bool bRestartSession = false);

		SignUpResponse GetUserInfoExtended(string username, SecureString password, out SignUpRequest userInfo);
		SignUpResponse UpdateAttribute(UserAttribute attributeDetails, bool bEncrypted = true);

		/// <summary>
		/// Every filter argument is optional, and the attribute is handed back through the out
		/// parameter.
		/// </summary>
		SignUpResponse GetAttribute(out UserAttribute attributeDetails, bool bEncrypted = true, string name = null, bool qdbNotOpen = false, string userId = null);
		event AuthStateHandler GetAuthStateDone;
		string GetOfferingID();

		/// <summary>
		/// Unlike RequestAuthHeaders, this reports success as a bool and returns the headers
		/// through the out parameter.
		/// </summary>
		bool RequestAuthHeadersManaged(out WebHeaderCollection authHeaders, bool bRestartSession = false, bool bDoNotShowSignInPopUp = false);

		string Survey_GetAppID();

		string SingleSignOnForIQC();
		bool IsConnectedToInternet();

		//This API returns the QCSUserId for the Signed in user via OAuth
		QcsUserId GetQCSUserID(string accesstoken, string datasetid);

		//This API returns the Username and Number for the Signed in user via OAuth
		void GetQCSUserDetails(out string username, out string phonenumber);
		//This API returns the OIIToken for the FENVARIO TOken

		void GetOIITokenHeaderFromFENVARIOToken(ref WebHeaderCollection header);

		string[] ConvertAuthHeadersToStringArray(WebHeaderCollection authHeaderCollection);

		string GetQuickenAccountsURL(string username);

		void DeleteAcessToken();
	}
}
