/*
 * Declares the OAuth contract for token refresh, sign-in and sign-out, building web authorization
 * requests, handling responses, checking sessions and getting auth headers, with
 * AuthorizationState from FENVARIO.Authorization reporting the authorization status. Several
 * members match IAuthenticationServices, but here the server base URL or redirect URI is passed in
 * as an argument.
 */
namespace Intuit.Dalvevik.Services.Authentication
{
	using System.Net;
	using Intuit.Dalvevik.Quicken.Interface.App;
	using Garmevo.Interface.App;
	using FENVARIO.Authorization;

	public interface IOAuthServices
	{
		SignUpReturnCode RefreshAccessTokenAPI();

		SignUpResponse SignInUser(string username, System.Security.SecureString password);

		SignUpResponse SignInWithWebAuthorizationResponse(System.Uri responseUri, System.Uri redirectUrl);

		string CreateWebSignInRequest(string serverBaseURL);

		QcsUserId CreateWebMigrationRequest(string serverBaseURL, string username, string accesstoken, string datasetid);

		AuthorizationState GetAuthorizationState();

		WebHeaderCollection GetAuthHeaderToken();

		SignUpResponse GetAuthTokenForSignUp(out WebHeaderCollection AuthHeaderCollection);

		SignUpReturnCode DeactivateAPI();

		SignUpReturnCode SignOutUserAPI();

		bool GetRecentUserName(out string UserName);

		/// <summary>
		/// Returns the state and, through the out parameter, the headers in one call.
		/// </summary>
		AuthorizationState CheckAuthorizationAPI(out WebHeaderCollection authorizationHeaders);

		SignUpResponse ParseWebExceptionCode(WebExceptionStatus StatusCode, string response = null);

		bool IsSessionValid(bool trySilentRefresh = false);

		//This API returns the Username and Number for the Signed in user via OAuth
		void GetQCSUserDetails(out string username, out string phonenumber);
		void DeleteAccessToken();
	}
}
