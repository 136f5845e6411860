using System;
using System.Globalization;
using System.Net;
using System.Runtime.Serialization;

namespace FENVARIO.Authorization
{
    /// <summary>
    /// The exception that is thrown when an authorization request fails. When the authorization
    /// server answered with an OAuth error, the HTTP status and the error fields it sent are kept.
    /// </summary>
    [Serializable]
    public class AuthorizationException : Exception
    {
        public AuthorizationException()
        {
        }

        public AuthorizationException(string message)
                : base(message)
        {
        }

        public AuthorizationException(string message, Exception innerException)
                : base(message, innerException)
        {
        }

        protected AuthorizationException(SerializationInfo info, StreamingContext context)
                : base(info, context)
        {
            HttpStatusCode = (HttpStatusCode?)info.GetValue("HttpStatusCode", typeof(HttpStatusCode?));
            ServerError = (AuthorizationServerError)info.GetValue("ServerError", typeof(AuthorizationServerError));
            ServerErrorDescription = info.GetString("ServerErrorDescription");
            ServerErrorUri = info.GetString("ServerErrorUri");
            ServerErrorReason = info.GetString("ServerErrorReason");
            ServerErrorReasonDetail = info.GetString("ServerErrorReasonDetail");
        }

        /// <summary>
        /// The HTTP status of the failed response; null when no HTTP response was involved.
        /// </summary>
        public HttpStatusCode? HttpStatusCode { get; internal set; }

        /// <summary>
        /// The OAuth error sent by the server; Unknown when it sent none or one not listed.
        /// </summary>
        public AuthorizationServerError ServerError { get; internal set; } = AuthorizationServerError.Unknown;

        public string ServerErrorDescription { get; internal set; }

        public string ServerErrorUri { get; internal set; }

        /// <summary>
        /// The x_error_reason sent with the error, e.g. "account_lockout".
        /// </summary>
        public string ServerErrorReason { get; internal set; }

        public string ServerErrorReasonDetail { get; internal set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("HttpStatusCode", HttpStatusCode, typeof(HttpStatusCode?));
            info.AddValue("ServerError", ServerError);
            info.AddValue("ServerErrorDescription", ServerErrorDescription);
            info.AddValue("ServerErrorUri", ServerErrorUri);
            info.AddValue("ServerErrorReason", ServerErrorReason);
            info.AddValue("ServerErrorReasonDetail", ServerErrorReasonDetail);
        }

        /// <summary>
        /// An error returned in an HTTP response body or WWW-Authenticate header.
        /// </summary>
        internal static AuthorizationException CreateServerErrorException(HttpStatusCode httpStatusCode, string errorText,
            AuthorizationServerError error, string errorDescription, string errorReason, string errorReasonDetail, WebException webException)
        {
            return new AuthorizationException(CreateServerErrorMessage(errorText, errorDescription), webException)
            {
                HttpStatusCode = httpStatusCode,
                ServerError = error,
                ServerErrorDescription = errorDescription,
                ServerErrorReason = errorReason,
                ServerErrorReasonDetail = errorReasonDetail
            };
        }

        /// <summary>
        /// An error returned in the query of the redirect from the sign-in website.
        /// </summary>
        internal static AuthorizationException CreateServerErrorException(string errorText, string errorDescription, string errorUri, string state)
        {
            string message = CreateServerErrorMessage(errorText, errorDescription);
            if (!String.IsNullOrEmpty(state))
            {
                message += String.Format(CultureInfo.InvariantCulture, " (state: '{0}')", state);
            }

            return new AuthorizationException(message)
            {
                ServerError = Internal.Transactions.AuthorizationServerErrorParser.Parse(errorText),
                ServerErrorDescription = errorDescription,
                ServerErrorUri = errorUri
            };
        }

        internal static AuthorizationException CreateInvalidResponseValueException(string name, string value)
        {
            return new AuthorizationException(String.Format(CultureInfo.InvariantCulture,
                "Invalid value received for '{0}': '{1}'.", name, value));
        }

        internal static AuthorizationException CreateMissingResponseValueException(string name)
        {
            return new AuthorizationException(String.Format(CultureInfo.InvariantCulture,
                "Missing value for '{0}' in the response.", name));
        }

        private static string CreateServerErrorMessage(string errorText, string errorDescription)
        {
            if (String.IsNullOrEmpty(errorDescription))
            {
                return String.Format(CultureInfo.InvariantCulture, "Authorization server error: '{0}'.", errorText);
            }

            return String.Format(CultureInfo.InvariantCulture, "Authorization server error: '{0}': {1}", errorText, errorDescription);
        }
    }
}
