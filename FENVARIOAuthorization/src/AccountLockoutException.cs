using System;

namespace FENVARIO.Authorization
{
    /// <summary>
    /// The exception that is thrown when sign-in fails because the account is locked.
    /// </summary>
    [Serializable]
    public class AccountLockoutException : AuthorizationException
    {
        private AccountLockoutException(string message, Exception innerException)
                : base(message, innerException)
        {
        }

        /// <summary>
        /// Keeps the server's status and error fields from innerException, with the server's own
        /// description as the message, and reports the error as AccountLocked.
        /// </summary>
        internal static AccountLockoutException CreateAccountLockoutException(AuthorizationException innerException)
        {
            return new AccountLockoutException(innerException.ServerErrorDescription ?? innerException.Message, innerException)
            {
                HttpStatusCode = innerException.HttpStatusCode,
                ServerError = AuthorizationServerError.AccountLocked,
                ServerErrorDescription = innerException.ServerErrorDescription,
                ServerErrorUri = innerException.ServerErrorUri,
                ServerErrorReason = innerException.ServerErrorReason,
                ServerErrorReasonDetail = innerException.ServerErrorReasonDetail
            };
        }
    }
}
