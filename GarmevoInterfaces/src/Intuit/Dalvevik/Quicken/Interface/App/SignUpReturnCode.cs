namespace Intuit.Dalvevik.Quicken.Interface.App
{
	/// <summary>
	/// Return Code For Validation of passwordpassword
	/// Discontinued codes that are not used.
	/// </summary>
	public enum SignUpReturnCode
	{
		//This is an Internal Code . Don't remove it . Should not be exposed to users
		SIGNUP_SUCCESSFUL = 0,
		/// <summary>
		/// Codes 1 to 30 are explicit and contiguous. Keep each number when editing so existing
		/// values still match.
		/// </summary>
		REQUEST_UNSUCCESSFUL = 1,
		USER_NOT_FOUND = 2,
		DUPLICATE_USER = 3,
		UNAUTHORIZED = 4,
		//To handle errors for Phone Verification
		MISSING_OR_INVALID_ARGUMENT = 5,
		INVALID_EMAIL = 6,
		INVALID_PHONE_TYPE = 7,
		INVALID_PASSWORD = 8,
		PASSWORD_IN_USERNAME = 9,
		INVALID_PHONE_NUMBER = 10,
		INVALID_ADDRESS_ID = 11,
		INVALID_SECURITY_LEVEL = 12,
		INVALID_SECURITY_QUESTION_OR_ANSWER = 13,
		INVALID_DISPLAY_NAME = 14,
		INVALID_CREDENTIALS = 15,
		INVALID_ARGUMENT = 16,
		INVALID_FULLNAME = 17,
		INVALID_ADDRESS = 18,
		INVALID_IDENTITY_ID = 19,
		CONFLICT_ON_ENTITY = 20,
		INVALID_IAM_TICKET = 21,
		ACCESS_DENIED = 22,
		UNHANDLED_ERROR = 23,
		INVALID_REQUEST = 24,
		/// <summary>
		/// Keeping this placeholder holds 25 so TIMEOUT stays 26.
		/// </summary>
		UNUSED = 25,
		TIMEOUT = 26,
		NOT_CONNECTED_TO_INTERNET = 27,
		PROXY_ISSUE = 28,
		INVALID_RESPONSE = 29,
		SERVER_ERROR = 30,

		//The following code should not be exposed to external users in future.
		SUCCESSFUL = 200,
		/// <summary>
		/// Follows SUCCESSFUL at 200, separate from the 0 to 30 range.
		/// </summary>
		PASSWORD_UNAVAILABLE = 201
	}
}
