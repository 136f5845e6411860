/*
 * Sends feedback to a remote service over HTTPS through the web response component resolved from
 * IoC. The constructor caches the dataset and user ids from the auth service. HttpsRequest builds
 * an endpoint from the authentication server's base URL plus /feedback and adds those ids as
 * custom headers. When the session is valid it also adds an OAuth header, then dispatches by HTTP
 * method. FeedbackServiceRequest wraps a POST and turns the result into a success flag and a
 * response body.
 */
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using CyroLix.Authentication;
using CyroLix.Authentication;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Windows;

namespace EvmeFen.Feedback
{
    public class FeedbackClientService
    {
        public FeedbackClientService()
        {
            // The ids are captured once here and sent with every request this instance makes.
            var authentication = IoC.Resolve<IAuth>(
                       "Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
            DatasetId = authentication.GetQCSDatasetID();

            UserId = authentication.GetUserID();
        }

        /// <summary>
        /// Never throws: exceptions are logged and the default WebResult is returned, and its
        /// status then counts as a failure in the caller. Delete and Get go through GetResponse
        /// with no body; any other method returns the empty WebResult.
        /// </summary>
        private WebResult HttpsRequest(HttpsMethod httpMethod = HttpsMethod.Post, string requestContent = "")
        {
            var webResult = new WebResult();
            var url = IoC.Resolve<IAuthenticationServices>(
                "Intuit.Dalvevik.Services.Authentication.IAuthenticationServices").GetIUSServerBaseURL() + "/feedback";

            try
            {
                var endPoint = new Endpoint
                {
                    Address = url,
                    BasicHttpBinding = new BasicHttpBindingType
                    {
                        Method = httpMethod.ToString().ToUpper(),
                        Timeout = 30000,
                        Headers = new BasicHttpBindingTypeHeaders
                        {
                            ContentType = "application/json",
                        },
                    },
                };

                var customHeaders = new List<String>
                {
                    "qcs-user-id: " + UserId,
                    "qcs-dataset-id: " + DatasetId,
                };

                // The token header is added only when the session check passes; otherwise the
                // request carries just the two id headers.
                if (IoC.Resolve<IOAuthServices>(
               "Intuit.Dalvevik.Services.Authentication.IOAuthServices").IsSessionValid(true))
                {
                    var headerCollection = IoC.Resolve<IOAuthServices>(
                "Intuit.Dalvevik.Services.Authentication.IOAuthServices").GetAuthHeaderToken();
                    // The token object is added as one more header entry, using its ToString text.
                    customHeaders.Add(headerCollection.ToString());
                }
                endPoint.BasicHttpBinding.CustomHeaders = customHeaders.ToArray();

                var webResponse =
                    IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
                // Put the implementation for different types of HTTP requests
                switch (httpMethod)
                {
                    case HttpsMethod.Delete:
                    case HttpsMethod.Get:
                        webResult = webResponse.GetResponse(endPoint, false);
                        break;
                    case HttpsMethod.Post:
                        webResult = webResponse.GetPostResponse(endPoint, requestContent, Encoding.UTF8, false);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                IoC.Resolve<IErrorReport>(
                "Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport")
                .LogData("FeedbackClientService::MakeHttpsRequest - Exception message" + e.Message, logType.LOGTYPE_ERROR);
            }
            return webResult;
        }

        public bool FeedbackServiceRequest(string requestContent, out string feedbackResponse)
        {
            var response = false;
            var webResult = HttpsRequest(HttpsMethod.Post, requestContent);
            feedbackResponse = string.Empty;
            // Success requires StatusCode to equal HttpStatusCode.OK cast to WebExceptionStatus.
            // Only then is the body returned; otherwise feedbackResponse stays empty.
            if (webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
            {
                feedbackResponse = webResult.Response;
                response = true;
            }
            else
            {
                IoC.Resolve<IErrorReport>(
                        "Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport")
                        .LogData("FeedbackClientService::FeedbackServiceRequest - - Webmethod call did not succeed", logType.LOGTYPE_ERROR);
            }

            return response;
        }

        #region Public Properties

        public ulong DatasetId { get; set; }
        public string UserId { get; set; }

        #endregion
    }
}
