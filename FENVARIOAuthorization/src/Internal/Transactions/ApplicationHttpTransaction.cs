/*
 * Turns failed application web service calls into AuthorizationException by reading the Bearer
 * challenge in the WWW-Authenticate response header. The overloads funnel an exception, or a
 * status code with headers, into one handler. That handler maps the challenge's error text and
 * discards the stored access token and its validity times on 401 invalid_token or 403
 * insufficient_scope. It then always throws. The static HasAuthorizationFailureResponse methods
 * test whether a response has the shape that handler expects: status 400, 401 or 403 plus a
 * Bearer-style header.
 */
using FENVARIO.Authorization.Internal.Tracing;
using System;
using System.Net;

namespace FENVARIO.Authorization.Internal.Transactions
{
    internal class ApplicationHttpTransaction : HttpTransaction
    {
        public ApplicationHttpTransaction(SecureData secureData) : base(secureData)
        { }

        public override void HandleResponse(Exception exception)
        {
            // Expects a WebException whose Response is an HttpWebResponse, as the casts here and
            // in the next overload assume.
            HandleResponse((WebException)exception);
        }

        public void HandleResponse(WebException webException)
        {
            var httpResponse = (HttpWebResponse)webException.Response;
            HandleResponse(httpResponse.StatusCode, httpResponse.Headers, webException);
        }

        public void HandleResponse(HttpStatusCode httpStatusCode, WebHeaderCollection responseHeaders)
        {
            // Without a WebException, messages fall back to text built from the status code or
            // from the caught exception.
            HandleResponse(httpStatusCode, responseHeaders, null);
        }

        public void HandleResponse(HttpStatusCode httpStatusCode, WebHeaderCollection responseHeaders, WebException webException)
        {
            try
            {
                WwwAuthenticateHeaderData wwwAuthenticateHeaderData = WwwAuthenticateHeaderParser.Parse(responseHeaders["WWW-Authenticate"]);
                // Only the first challenge is examined; a non-Bearer scheme there is reported with
                // the WebException's message if there is one, else with text such as "Unsupported
                // authentication challenge (HTTP Forbidden)."
                if (!(wwwAuthenticateHeaderData.Challenges[0] is BearerChallenge))
                    throw new AuthorizationException(webException != null ? webException.Message : "Unsupported authentication challenge (HTTP " + httpStatusCode + ").", webException);

                var bearerChallenge = (BearerChallenge)wwwAuthenticateHeaderData.Challenges[0];
                // Maps error text such as "invalid_token" to InvalidToken, or to Unknown when it
                // is missing or unmatched.
                var error = AuthorizationServerErrorParser.Parse(bearerChallenge.Error);

                // In the case of expired/unauthorized access we should clear the access token.
                if (!(httpStatusCode == HttpStatusCode.BadRequest && error == AuthorizationServerError.InvalidRequest))
                {
                    // The token and both validity times are removed together, so no validity times
                    // remain without a token.
                    if (httpStatusCode == HttpStatusCode.Unauthorized && error == AuthorizationServerError.InvalidToken)
                    {
                        SecureData.AccessToken = null;
                        SecureData.AccessTokenValidStartDateTime = null;
                        SecureData.AccessTokenValidEndDateTime = null;
                    }

                    if (httpStatusCode == HttpStatusCode.Forbidden && error == AuthorizationServerError.InsufficientScope)
                    {
                        SecureData.AccessToken = null;
                        SecureData.AccessTokenValidStartDateTime = null;
                        SecureData.AccessTokenValidEndDateTime = null;
                    }
                }

                // Every path that did not throw earlier ends here, so this method never returns
                // normally; status, raw error text, mapped error and description are all carried
                // in the exception.
                throw AuthorizationException.CreateServerErrorException(
                    httpStatusCode,
                    bearerChallenge.Error,
                    error,
                    bearerChallenge.ErrorDescription,
                    null,
                    null,
                    webException);
            }
            catch (AuthorizationException)
            {
                // Rethrows the exceptions built above unchanged so the catch-all below does not
                // wrap them a second time.
                throw;
            }
            catch (Exception ex)
            {
                CustomTraceSource.Instance.Error(ex);
                // Any other failure is traced and wrapped, with the WebException preferred as the
                // inner exception.
                throw new AuthorizationException(webException != null ? webException.Message : ex.Message, webException ?? ex);
            }
        }

        public static bool HasAuthorizationFailureResponse(WebException webException)
        {
            // Timeouts, name resolution and other non-protocol failures have no HTTP status to
            // inspect, so they never count as authorization failures.
            if (webException.Status != WebExceptionStatus.ProtocolError)
                return false;

            var httpWebResponse = (HttpWebResponse)webException.Response;
            if (!IsAuthorizationFailureHttpStatusCode(httpWebResponse.StatusCode))
                return false;

            return HasBearerTokenWwwAuthenticateHeader(httpWebResponse.Headers);
        }

        public static bool HasAuthorizationFailureResponse(HttpStatusCode httpStatusCode, WebHeaderCollection responseHeaders)
        {
            if (!IsAuthorizationFailureHttpStatusCode(httpStatusCode))
                return false;

            return HasBearerTokenWwwAuthenticateHeader(responseHeaders);
        }

        /// <summary>
        /// A missing or empty header returns false before the parser is consulted.
        /// </summary>
        private static bool HasBearerTokenWwwAuthenticateHeader(WebHeaderCollection responseHeaders)
        {
            var wwwAuthenticateHeader = responseHeaders["WWW-Authenticate"];
            if (String.IsNullOrEmpty(wwwAuthenticateHeader))
                return false;

            return WwwAuthenticateHeaderParser.IsHeaderLikelyToBeBearerTokenWwwAuthenticateFormatted(wwwAuthenticateHeader);
        }

        /// <summary>
        /// Only 400, 401 and 403 are examined for a Bearer challenge; any other status, such as
        /// 500, gives false.
        /// </summary>
        private static bool IsAuthorizationFailureHttpStatusCode(HttpStatusCode httpStatusCode)
        {
            if (httpStatusCode == HttpStatusCode.BadRequest
                || httpStatusCode == HttpStatusCode.Unauthorized
                || httpStatusCode == HttpStatusCode.Forbidden)
                return true;
            return false;
        }
    }
}
