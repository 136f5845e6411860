/*
 * Base class for token-endpoint requests that share one SecureData holding client credentials and
 * tokens. Subclasses override GenerateRequest to build the URL, headers, verb and body, and
 * HandleResponse for success or failure; the base versions throw NotSupportedException.
 * HandleResponseError sorts a failure into a network problem or an authorization server error,
 * clears stored data to match the server's error, and always throws. The static helpers check a
 * response's length and content type.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using System.Text;
namespace FENVARIO.Authorization.Internal.Transactions
{
    internal abstract class HttpTransaction
    {
        public abstract void HandleResponse(Exception exception);
        public HttpTransaction(SecureData secureData)
        {
            SecureData = secureData;
        }

        /// <summary>
        /// Encodes "ClientId:ClientSecret" as UTF-8, then Base64; for example, id "id" and secret
        /// "pw" give "Basic aWQ6cHc=". A null id or secret is concatenated as an empty string.
        /// </summary>
        protected string ClientBasicAuthorizationHeader
        {
            get
            {
                return "Basic " + Convert.ToBase64String(
                    Encoding.UTF8.GetBytes(SecureData.ClientId + ":" + SecureData.ClientSecret)
                );
            }
        }

        public virtual byte[] GenerateRequest(Uri baseUrl, Uri redirectUrl, out Uri completeUrl, out WebHeaderCollection headers, out string verb)
        {
            throw new NotSupportedException();
        }

        public virtual void HandleResponse(WebHeaderCollection headers, byte[] content)
        {
            throw new NotSupportedException();
        }

        protected void HandleResponseError(Exception exception)
        {
            // Anything that is not a WebException becomes an AuthorizationException carrying its
            // message.
            var we = exception as WebException;
            if (we == null)
                throw new AuthorizationException(exception.Message, exception);

            var httpWebResponse = (HttpWebResponse)we.Response;
            // Without a protocol error there is no HTTP error body to parse, so the failure is
            // treated as a connectivity problem, prefixed with an offline notice when no network
            // interface is available.
            if (we.Status != WebExceptionStatus.ProtocolError)
            {
                string networkCommunicationMessage;
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    networkCommunicationMessage = "The Internet connection appears to be offline. " + we.Message;
                }
                else
                {
                    networkCommunicationMessage = exception.Message;
                }
                throw new NetworkCommunicationException(networkCommunicationMessage, exception);
            }

            // An HTTP error whose body is not UTF-8 JSON cannot be parsed as an authorization
            // server error, so it is also reported as a network problem.
            if (!IsContentTypeJsonUtf8(httpWebResponse.ContentType))
            {
                throw new NetworkCommunicationException(exception.Message, exception);
            }

            try
            {
                ServerErrorResponse response = (ServerErrorResponse)(new DataContractJsonSerializer(typeof(ServerErrorResponse)).ReadObject(httpWebResponse.GetResponseStream()));
                var error = AuthorizationServerErrorParser.Parse(response.Error);
                switch (error)
                {
                    case AuthorizationServerError.InvalidClient:
                    case AuthorizationServerError.UnauthorizedClient:
                        {
                            // A rejected client invalidates all stored data, including the client
                            // id and secret.
                            SecureData.DeleteAll();
                            break;
                        }
                    case AuthorizationServerError.InvalidGrant:
                        {
                            // A rejected grant invalidates both tokens and their validity times
                            // but keeps the client credentials and username.
                            SecureData.AccessToken = null;
                            SecureData.AccessTokenValidStartDateTime = null;
                            SecureData.AccessTokenValidEndDateTime = null;
                            SecureData.RefreshToken = null;
                            SecureData.RefreshTokenValidStartDateTime = null;
                            SecureData.RefreshTokenValidEndDateTime = null;
                            break;
                        }
                }

                // Every outcome of the switch, including errors it does not list, ends here, so a
                // protocol error with a JSON body always produces a server error exception.
                throw AuthorizationException.CreateServerErrorException(httpWebResponse.StatusCode,
                    response.Error, error, response.ErrorDescription, response.ErrorReason, response.ErrorReasonDetail,
                    we);
            }
            catch (AuthorizationException)
            {
                // Keeps the exception built above from being wrapped by the catch-all.
                throw;
            }
            catch (Exception ex)
            {
                Tracing.CustomTraceSource.Instance.Error(ex);
                // Unreadable JSON or any other failure is traced and wrapped around the original
                // exception.
                throw new AuthorizationException(exception.Message, exception);
            }
        }

        protected static bool IsContentTypeJsonUtf8(string contentType)
        {
            if (String.IsNullOrWhiteSpace(contentType))
                return false;

            // For example, "application/json" and "application/json; charset=utf-8" pass, while
            // "application/json; charset=iso-8859-1" and "text/plain" fail; a value with no
            // charset is accepted.
            string upperContentType = contentType.ToUpperInvariant();
            if (!upperContentType.StartsWith("APPLICATION/JSON", StringComparison.OrdinalIgnoreCase))
                return false;

            if (upperContentType.Contains("CHARSET") && !upperContentType.Contains("UTF-8"))
                return false;

            return true;
        }

        protected static void ValidateResponseContent(NameValueCollection headers, byte[] content)
        {
            // The header is optional; when it is absent only the body itself is checked.
            string contentLengthText = headers["Content-Length"];

            long? contentLength = null;
            try
            {
                if (!String.IsNullOrEmpty(contentLengthText))
                    contentLength = Int64.Parse(contentLengthText, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                // A non-numeric value such as "abc" is reported as a network problem.
                throw new NetworkCommunicationException("Unable to parse 'Content-Length' response header.", e);
            }

            if (content == null)
                throw NetworkCommunicationException.CreateUnexpectedContentException(null);

            // An empty body fails even with a Content-Length of 0, since this check runs before
            // the length comparison.
            if (content.Length == 0)
                throw NetworkCommunicationException.CreateUnexpectedContentException(null);

            // For example, a header of 120 with a 100-byte body throws a mismatch exception that
            // reports both numbers.
            if (contentLength != null && contentLength != content.Length)
                throw NetworkCommunicationException.CreateContentLengthMismatchException(contentLength.Value, content.Length);
        }

        protected static void ValidateResponseContentTypeIsJsonUtf8(WebHeaderCollection headers)
        {
            // Used only as the expected value in the error message; the actual test is the looser
            // IsContentTypeJsonUtf8.
            const string expectedContentType = "application/json;charset=UTF-8";
            string actualContentType = headers["Content-Type"];
            // A missing header and a wrong one produce different exceptions.
            if (actualContentType == null)
                throw NetworkCommunicationException.CreateMissingContentTypeException();

            if (!IsContentTypeJsonUtf8(actualContentType))
                throw NetworkCommunicationException.CreateUnexpectedContentTypeException(expectedContentType, actualContentType);
        }

        protected SecureData SecureData { get; private set; }
    }
}
