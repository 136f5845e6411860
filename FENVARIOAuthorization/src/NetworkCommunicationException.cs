/*
 * Defines the sealed exception for transport-level problems in web service calls, such as
 * unexpected HTTP responses or content. Internal factory methods build the message for each case.
 * They format values with the invariant culture, so the text does not depend on the current
 * thread's culture.
 */
using System;
using System.Globalization;

namespace FENVARIO.Authorization
{
    /// <summary>
    /// This exception will be thrown when issues occur during web service requests/responses 
    /// that are indicative of network communication issues (i.e. unexpected HTTP responses, network connectivity, etc...)
    /// </summary>
    [Serializable]
    public sealed class NetworkCommunicationException : Exception
    {
        public NetworkCommunicationException(string message)
                : base(message)
        {
        }

        public NetworkCommunicationException(string message, Exception innerException)
                : base(message, innerException)
        {
        }

        /// <summary>
        /// Reports a response whose body length differs from its header. For example, an advertised
        /// length of 1024 and an actual length of 1000 yield "'Content-Length' response header:
        /// '1024' does not match length of received content: '1000'."
        /// </summary>
        internal static NetworkCommunicationException CreateContentLengthMismatchException(
            long advertisedContentLength, long actualContentLength)
        {
            return new NetworkCommunicationException(string.Format(
                CultureInfo.InvariantCulture, "'Content-Length' response header: '{0}' does not match length of received content: '{1}'.", 
                advertisedContentLength, actualContentLength));
        }

        /// <summary>
        /// Used when a response carries no Content-Type. The message is fixed, and no inner
        /// exception is attached.
        /// </summary>
        internal static NetworkCommunicationException CreateMissingContentTypeException()
        {
            return new NetworkCommunicationException("Missing 'Content-Type'.");
        }

        internal static NetworkCommunicationException CreateUnexpectedContentException(string actualContent)
        {
            return new NetworkCommunicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected response content received: '{0}'.",
                actualContent));
        }

        /// <summary>
        /// Builds the same message as the single-argument overload, but keeps the underlying
        /// failure as InnerException.
        /// </summary>
        internal static NetworkCommunicationException CreateUnexpectedContentException(string actualContent, Exception exception)
        {
            return new NetworkCommunicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected response content received: '{0}'.",
                actualContent), exception);
        }

        /// <summary>
        /// Both values are inserted verbatim, so a null actual value appears as empty quotes in the
        /// message.
        /// </summary>
        internal static NetworkCommunicationException CreateUnexpectedContentTypeException(string expected, string actual)
        {
            return new NetworkCommunicationException(string.Format(CultureInfo.InvariantCulture, 
                "Expected 'Content-Type' of '{0}', but received '{1}'.", expected, actual));
        }
    }
}
