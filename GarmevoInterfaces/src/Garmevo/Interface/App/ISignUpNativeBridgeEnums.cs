/*
 * Defines result codes for the sign-up flow and identifiers for the fields a validation error can
 * refer to. Both enums give several names to a single value, so a switch may list only one name
 * per value or it will not compile, and Enum.ToString on an aliased value may print any of its
 * names.
 */
namespace Garmevo.Interface.App
{
    public enum SignUpReturnCode
    {
        //Sign up SDK Return Codes
        SIGNUP_SUCCESSFUL = 0,													//    0
        REQUEST_UNSUCCESSFUL,													//    1
        USER_NOT_FOUND,															//    2
        DUPLICATE_USER,															//    3
        UNAUTHORIZED,															//    4
        MISSING_OR_INVALID_ARGUMENT,											//    5
        INVALID_EMAIL,															//    6
        INVALID_PHONE_TYPE,														//    7
        INVALID_PASSWORD,														//    8
        PASSWORD_IN_USERNAME,													//    9
        INVALID_PHONE_NUMBER,													//    10
        INVALID_ADDRESS_ID,														//    11
        INVALID_SECURITY_LEVEL,													//    12
        INVALID_SECURITY_QUESTION_OR_ANSWER,									//    13
        INVALID_DISPLAY_NAME,													//    14
        INVALID_CREDENTIALS,													//    15
        INVALID_ARGUMENT,														//    16
        INVALID_FULLNAME,														//    17
        INVALID_ADDRESS,														//    18
        INVALID_IDENTITY_ID,													//    19
        CONFLICT_ON_ENTITY,														//    20
        INVALID_IAM_TICKET,														//    21
        ACCESS_DENIED,															//    22
        UNHANDLED_ERROR,														//    23
        INVALID_REQUEST,														//    24
        /// <summary>
        /// UNUSED occupies 25, so removing it would shift TIMEOUT and every later SDK code down by
        /// one.
        /// </summary>
        UNUSED,																	//    25
        TIMEOUT,																//    26
        NOT_CONNECTED_TO_INTERNET,												//    27
        PROXY_ISSUE,															//    28
        INVALID_RESPONSE,														//    29
        SERVER_ERROR,															//    30

        //Sign up NativeBridge Return Codes
        SUCCESSFUL = 200,
        PASSWORD_UNAVAILABLE,

        // Codes callers name that have no SDK counterpart above.
        SUCCESS_USER_DUPLICATE,
        RECONFLICT_SUCCESS,
        USER_CANCEL,
        CLIENT_ERROR,
        HTTP_ERROR,
        HTTP_ERROR_TRANSPORT_NOTAVAILABLE,
        HTTP_ERROR_TRANSPORT_UNKNOWN,
        KeepAliveSessionMismatch,
        PasswordNotInitialized,
        QFC_ERROR,
        QUSERIDEMPTY,
        OAUTH2_REQUEST_DATA_NOT_LOADED,
        OAUTH2_USER_ACCOUNT_LOCKED,
        L10N_USERNAME_REJECTED,
        L10N_USERNAME_ERROR,

        // Other spellings callers use for the codes above.
        SUCCESS = SIGNUP_SUCCESSFUL,
        Success = SIGNUP_SUCCESSFUL,
        NoError = SIGNUP_SUCCESSFUL,
        eLogin_Success = SIGNUP_SUCCESSFUL,
        SERVICE_SUCCESS = SIGNUP_SUCCESSFUL,
        USER_ALREADY_EXISTS = DUPLICATE_USER,
        USER_UNAUTHORIZED = UNAUTHORIZED,
        HTTP_ERROR_INVALID_EMAIL = INVALID_EMAIL,
        HTTP_ERROR_PASSWORD = INVALID_PASSWORD,
        /// <summary>
        /// Both names equal INVALID_CREDENTIALS (15), so callers cannot tell these two results
        /// apart.
        /// </summary>
        SIGN_IN_FAILED = INVALID_CREDENTIALS,
        USERNAME_PASSWORD_NOTALLOWED = INVALID_CREDENTIALS,
        GenericError = UNHANDLED_ERROR,
        UnknownError = UNHANDLED_ERROR,
        TimeoutError = TIMEOUT,
        OAUTH2_TIMEOUT_ERROR = TIMEOUT,
        NO_INTERNET = NOT_CONNECTED_TO_INTERNET,
        NoInternetConnection = NOT_CONNECTED_TO_INTERNET,
        OAUTH2_NETWORK_ERROR = NOT_CONNECTED_TO_INTERNET,
        L10N_NO_INTERNET_CONNWindow_DataUpload = NOT_CONNECTED_TO_INTERNET,
        PROXY_ERROR = PROXY_ISSUE,
        InvalidResponse = INVALID_RESPONSE,
        OAUTH2_INVALID_RESPONSE = INVALID_RESPONSE,
    }

    /// <summary>
    /// The fields are numbered 0 to 10 in declared order, starting with EMAIL_ID.
    /// </summary>
    public enum eValidateField
    {
        EMAIL_ID = 0,	 	
        PASSWORD,
        FNAME,
        LNAME,
        ADDRESS,
        CITY,
        STATE,
        ZIP,	 	
        SECURITY_QUESTION_ANSWER,	 	
        PHONE_NUMBER,
        USERNAME,

        // The names callers use for the same fields.
        eEmail = EMAIL_ID,
        ePassword = PASSWORD,
        eFName = FNAME,
        eLName = LNAME,
        eAddress = ADDRESS,
        eCity = CITY,
        eState = STATE,
        eZip = ZIP,
        eSecurityAnswer = SECURITY_QUESTION_ANSWER,
        ePhone = PHONE_NUMBER,
        eUserName = USERNAME
    }
}
