/*
 * Defines the sign-in failure exception, a subtype of AuthorizationException. Its internal factory
 * wraps a general authorization failure under a fixed user-facing message and carries over the
 * server's HTTP status and error details.
 */
using System;
using System.Runtime.Serialization;

namespace FENVARIO.Authorization
{
    /// <summary>
    /// The exception that is thrown when sign-in fails due to an invalid user ID or password.
    /// </summary>
    [Serializable]
    public class InvalidSignInException : AuthorizationException
    {
        public InvalidSignInException()
        {
        }

        public InvalidSignInException(string message)
                : base(message)
        {
        }

        public InvalidSignInException(string message, Exception innerException)
                : base(message, innerException)
        {
        }

        /// <summary>
        /// Copies HttpStatusCode and the three ServerError properties from innerException, which is
        /// also kept as InnerException. A null argument throws NullReferenceException when the
        /// initializer reads those properties.
        /// </summary>
        internal static InvalidSignInException CreateInvalidSignInException(AuthorizationException innerException)
        {
            const string DefaultMessage = "Your User ID or password was entered incorrectly. Please try again.";

            return new InvalidSignInException(DefaultMessage, innerException)
            {
                HttpStatusCode = innerException.HttpStatusCode,
                ServerError = innerException.ServerError,
                ServerErrorDescription = innerException.ServerErrorDescription,
                ServerErrorUri = innerException.ServerErrorUri
            };
        }

        /// <summary>
        /// Delegates entirely to the base, so no additional state is written during serialization.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
