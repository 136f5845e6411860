/*
 * Sends HTTPS requests through services resolved from IoC. Each request first checks the internet
 * connection. If the OAuth session is not valid, it tries to get auth headers and stops with
 * AuthHeaderMissing when none come back. It then builds an Endpoint, can attach auth headers as
 * "key:value" strings, and sends the request according to the HTTP method. The constructor can
 * push serialized QDF data to the authentication service and sets OAv2 as its OAuth version. The
 * overload taking customerHeader caches auth headers in customWebHeaders and reuses them.
 * Exceptions are logged rather than thrown, so callers get back a WebResult either way.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;

using Newtonsoft.Json;

using Garmevo.Interface;
using Garmevo.Interface.Net;
using CyroLix.Authentication;
using static Intuit.Dalvevik.Services.Authentication.AuthenticationServices;
using EvmeFen.PasswordResetHandler.Helper;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace EvmeFen.Common.RestClient
{
    /// <summary>
    /// Initiate a Https request
    /// </summary>
    public class RestClientServiceHandler
    {
        /// <summary>
        /// The bSetQdfAuthData argument is overridden by the transaction password-reset flag. Both
        /// steps share one try block, so an exception from SetQdfAuthData also skips setting the
        /// OAuth version; the exception is only logged.
        /// </summary>
        public RestClientServiceHandler(bool bSetQdfAuthData = false)
        {


            //Do not send Qdf Data in Qdf less Tran managed flow.
            if (PasswordResetHelper.Instance.TxnPwdReset)
            {
                // Forcing false here means QDF data is never pushed while TxnPwdReset is set,
                // whatever the caller asked for.
                bSetQdfAuthData = false;
            }
            try
            {
                if ( bSetQdfAuthData )
                { 
                    // The return value is ignored, so a false result (no QDF data, or the service
                    // refusing it) leaves the handler built as normal.
                    SetQdfAuthData();
                }
                IAuthenticationServices authenticationService = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString());
                authenticationService.OAuthVersion = OAuthAPIVersion.OAv2;
            }
            catch (Exception ex)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                errorReport.LogData("RestService_Client::RestService_Client - Exception message" + ex.Message);
            }
        }

        /// <summary>
        /// The request for callers off the UI thread (the multi-aggregator progress dialog's worker):
        /// auth headers are taken without a sign-in pop-up.
        /// </summary>
        public WebResult MakeHttpsRequestThreadSafe(string strEndPoint, HttpsMethod httpMethod, string requestContent, string acceptHeader, string contentType, string filePath)
        {
            // Passes authHeaderRequired and bDoNotShowSignInPopUp as true, so the session check
            // cannot raise a sign-in pop-up.
            return MakeHttpsRequest(strEndPoint, httpMethod, requestContent, acceptHeader, contentType, true, filePath, true);
        }

        /// <summary>
        /// Returns a WebResult in every path. With no internet connection, StatusCode is
        /// ConnectFailure and nothing is sent. With an invalid session and no headers,
        /// AuthHeaderMissing is true. Otherwise the result comes from the web response service, or
        /// is left as the default when the method has no case.
        /// </summary>
        public WebResult MakeHttpsRequest(string strEndPoint, HttpsMethod httpMethod = HttpsMethod.Post, string requestContent = "", string acceptHeader = "*/*", string contentType = "", bool authHeaderRequired = true, string filePath = "",bool bDoNotShowSignInPopUp = false)
        {
            WebResult webResult = new WebResult();
            try
            {
                IAuthenticationServices authenticationService = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString());
                if (!authenticationService.IsConnectedToInternet())
                {
                    webResult.StatusCode = WebExceptionStatus.ConnectFailure;
                    return webResult;
                }
                IOAuthServices oAuthServices = IoC.Resolve<IOAuthServices>(typeof(IOAuthServices).ToString());
                // A missing OAuth service counts the same as an invalid session. A valid session
                // skips this early header check, and the later header request for the endpoint
                // still runs.
                if (oAuthServices == null || !oAuthServices.IsSessionValid(false))
                {
                    WebHeaderCollection authHeaderCollection = null;
                    authenticationService.RequestAuthHeadersManaged(out authHeaderCollection, false,bDoNotShowSignInPopUp);
                    // A null collection here means no usable sign-in, so the method returns before
                    // building or sending anything.
                    if (authHeaderCollection == null)
                    {
                        IErrorReport errorReportService = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                        errorReportService.LogData("RestClientServiceHandler::MakeHttpsRequest - authHeaderCollection is null");
                        webResult.AuthHeaderMissing = true;
                        return webResult;
                    }
                }
                // Method is the upper-cased enum name: HttpsMethod.Put becomes "PUT". A null or
                // empty contentType falls back to "application/json".
                Endpoint wsEndpoint = new Endpoint
                {
                    Address = strEndPoint,
                    BasicHttpBinding = new BasicHttpBindingType()
                    {
                        Method = httpMethod.ToString().ToUpper(),
                        Timeout = 30000,
                        Headers = new BasicHttpBindingTypeHeaders()
                        {
                            ContentType = string.IsNullOrEmpty(contentType) ? "application/json" : contentType,
                            Accept = acceptHeader
                        },
                    }
                };
                if (authHeaderRequired)
                {
                    WebHeaderCollection authHeaderCollection;
                    authenticationService.RequestAuthHeadersManaged(out authHeaderCollection, false);
                    // A null header collection makes the conversion throw on Count. The catch
                    // below logs this, and the default WebResult is returned.
                    wsEndpoint.BasicHttpBinding.CustomHeaders = ConvertAuthHeadersToStringArray(authHeaderCollection);
                }

                IWebResponse webResponse = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
                // Get and Delete go through GetResponse, and no body is sent. Post and Put send
                // requestContent as UTF-8, or upload the file when filePath is given. Any other
                // method leaves webResult as the new, empty instance.
                switch (httpMethod)
                {
                    case HttpsMethod.Get:
                    case HttpsMethod.Delete:
                        webResult = webResponse.GetResponse(wsEndpoint, false);
                        break;
                    case HttpsMethod.Post:
                    case HttpsMethod.Put:
                        if( string.IsNullOrEmpty(filePath) )
                        { 
                            webResult = webResponse.GetPostResponse(wsEndpoint, requestContent, Encoding.UTF8, false);
                        }
                        else
                        {
                            // On upload, requestContent is not sent; only the file at filePath is
                            // used.
                            webResult = webResponse.UploadFile(wsEndpoint,  filePath);
                        }
                        break;
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
                // The returned webResult is whatever was assigned before the exception. Usually
                // that is the initial empty instance.
                IErrorReport errorReport = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                errorReport.LogData("RestService_Client::MakeHttpsRequest failed for '" + strEndPoint + "' with exception message" + ex.Message);
            }
            return webResult;
        }


        public void     ResetQdfAuthData()
        {
            IAuthenticationServices authenticationService = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString());
            // Delegates entirely to the authentication service; this handler keeps no QDF state of
            // its own.
            authenticationService.ResetQdfAuthData();
        }

        /// <summary>
        /// Returns false without calling the service when the helper holds no QDF data. Otherwise
        /// the data is serialized to JSON with Json.NET, and the service's result is returned.
        /// </summary>
        public bool     SetQdfAuthData()
        {
            bool bRetVal = false;
            if( PasswordResetHelper.Instance.QDFData != null)
            {
                IAuthenticationServices authenticationService = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString());
                string jsonQdfData = JsonConvert.SerializeObject(PasswordResetHelper.Instance.QDFData);
                bRetVal = authenticationService.SetQdfAuthData(jsonQdfData);
            }

            return bRetVal;
        }


        /// <summary>
        /// Header cache for the overload taking customerHeader. A caller may preset it; when null
        /// or empty, that overload fills it from the authentication service and reuses it on later
        /// calls.
        /// </summary>
        public WebHeaderCollection customWebHeaders { get; set; }
        

        /// <summary>
        /// Same flow as the other overload, with two differences. It has no pop-up flag, so the
        /// session check uses the default sign-in behaviour. It also takes auth headers from
        /// customWebHeaders instead of requesting them on each call.
        /// </summary>
        public WebResult MakeHttpsRequest(string strEndPoint, bool customerHeader, HttpsMethod httpMethod = HttpsMethod.Post, string requestContent = "", string acceptHeader = "*/*", string contentType = "", bool authHeaderRequired = true, string filePath = "")
        {
            WebResult webResult = new WebResult();
            try
            {
                IAuthenticationServices authenticationService = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString());
                if (!authenticationService.IsConnectedToInternet())
                {
                    webResult.StatusCode = WebExceptionStatus.ConnectFailure;
                    return webResult;
                }
                IOAuthServices oAuthServices = IoC.Resolve<IOAuthServices>(typeof(IOAuthServices).ToString());
                if (oAuthServices == null || !oAuthServices.IsSessionValid(false))
                {
                    WebHeaderCollection authHeaderCollection = null;
                    authenticationService.RequestAuthHeadersManaged(out authHeaderCollection, false);
                    if (authHeaderCollection == null)
                    {
                        IErrorReport errorReportService = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                        errorReportService.LogData("RestClientServiceHandler::MakeHttpsRequest - authHeaderCollection is null");
                        webResult.AuthHeaderMissing = true;
                        return webResult;
                    }
                }
                Endpoint wsEndpoint = new Endpoint
                {
                    Address = strEndPoint,
                    BasicHttpBinding = new BasicHttpBindingType()
                    {
                        Method = httpMethod.ToString().ToUpper(),
                        Timeout = 30000,
                        Headers = new BasicHttpBindingTypeHeaders()
                        {
                            ContentType = string.IsNullOrEmpty(contentType) ? "application/json" : contentType,
                            Accept = acceptHeader
                        },
                    }
                };
                if (authHeaderRequired)
                {
                    // The first call with an empty cache fetches headers and stores them. A second
                    // call on the same handler sends those same stored headers without asking the
                    // service again.
                    if (customWebHeaders == null || customWebHeaders.Count == 0)
                    {
                        WebHeaderCollection authHeaderCollection;
                        authenticationService.RequestAuthHeadersManaged(out authHeaderCollection, false);
                        customWebHeaders = authHeaderCollection;
                    }
                    wsEndpoint.BasicHttpBinding.CustomHeaders = ConvertAuthHeadersToStringArray(customWebHeaders);
                }

                IWebResponse webResponse = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
                switch (httpMethod)
                {
                    case HttpsMethod.Get:
                    case HttpsMethod.Delete:
                        webResult = webResponse.GetResponse(wsEndpoint, false);
                        break;
                    case HttpsMethod.Post:
                    case HttpsMethod.Put:
                        if (string.IsNullOrEmpty(filePath))
                        {
                            webResult = webResponse.GetPostResponse(wsEndpoint, requestContent, Encoding.UTF8, false);
                        }
                        else
                        {
                            webResult = webResponse.UploadFile(wsEndpoint, filePath);
                        }
                        break;
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                errorReport.LogData("RestService_Client::MakeHttpsRequest failed for '" + strEndPoint + "' with exception message" + ex.Message);
            }
            return webResult;
        }

        /// <summary>
        /// Builds one "key:value" string per header and joins repeated values with commas. For
        /// example, key "Accept" with values "a" and "b" becomes "Accept:a,b". The array length
        /// always equals Count, and a header with no values leaves its slot null.
        /// </summary>
        private string[] ConvertAuthHeadersToStringArray(WebHeaderCollection authHeaderCollection)
        {
            int count = authHeaderCollection.Count;
            string[] authHeaders = new string[count];
            for (int index = 0; index < count; index++)
            {
                string headerKey = authHeaderCollection.GetKey(index);
                string[] headervalues = authHeaderCollection.GetValues(headerKey);
                string authHeaderValue = "";
                if (headervalues != null && headervalues.Length > 0)
                {
                    for (int subIndex = 0; subIndex < headervalues.Length; subIndex++)
                    {
                        authHeaderValue += headervalues[subIndex];
                        // Adds a comma between values but not after the last one, so a single
                        // value gets no comma.
                        if (subIndex != (headervalues.Length - 1))
                        {
                            authHeaderValue += ",";
                        }
                    }
                    string authHeaderPair = headerKey + ":" + authHeaderValue;
                    authHeaders[index] = authHeaderPair;
                }
            }

            return authHeaders;
        }


    }
}
