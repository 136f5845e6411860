/*
 * Sends feedback to a server as a JSON POST and reports whether it succeeded. The constructor
 * reads the dataset id and user id once from the resolved auth service. FeedbackServiceRequest
 * then calls the private HttpsRequest, which targets the authentication service's base URL plus
 * "/feedback", adds a user-id header and any OAuth header tokens, and sends through the resolved
 * IWebResponse. Exceptions raised while sending are logged and swallowed, so callers see only the
 * status flag and the response text.
 */
using System;
using Garmevo.Interface;
using Garmevo.Interface.Net;
using System.Net;
using System.Collections.Generic;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Authentication;
using EvmeFen.Common.RestClient;
using EvmeFen.Common.Utility;
using System.Text;
using System.Threading;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Newtonsoft.Json;
using EvmeFen.ClientConfig;
using EvmeFen.Logger;

namespace EvmeFen.Feedback
{
    public class FeedbackClientService
    {
        public FeedbackClientService()
        {
            // UserId is captured here once and sent as a header on every later request, so a
            // change of user after construction is not picked up unless the property is set again.
            var authRespository = IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.App.IAuth>("Garmevo.Interface.Auth.IAuth");

            DatasetId = authRespository.GetQCSDatasetID();
            UserId = authRespository.GetUserID();
        }

        #region HttpsRequest

        /// <summary>
        /// Builds and sends one request to the feedback endpoint. Any exception is logged at INFO
        /// level and a freshly constructed WebResult is returned in its place, so the caller must
        /// judge success from the status code rather than catch errors.
        /// </summary>
        private WebResult HttpsRequest(HttpsMethod httpMethod = HttpsMethod.Post, string requestContent = "")
        {
            var webRes = new WebResult();
            var authRepository = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
            string strReqMethod = authRepository.GetIUSServerBaseURL() + "/feedback";
           
            try
            {
                Endpoint endpoint = new Endpoint
                {
                    Address = strReqMethod,
                    BasicHttpBinding = new BasicHttpBindingType
                    {
                        Method = httpMethod.ToString().ToUpper(),
                        Timeout = 30000,
                        Headers = new BasicHttpBindingTypeHeaders
                        {
                            ContentType = "application/json"
                        }
                    },
                };
                // Every request carries the user id as a custom header, and OAuth tokens are
                // appended after it.
                List<string> headers = new List<string>() { "qcs-user-id: " + UserId };

                IOAuthServices oAuthServies = IoC.Resolve<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
                // If no OAuth service resolves, the auth repository is switched to OAuth 1 and
                // resolution is tried again. Tokens are added only when a service exists and
                // reports a valid session; otherwise the request goes out with the user-id header
                // alone.
                if (null == oAuthServies && authRepository != null)
                {
                    authRepository.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAUTH1;
                    oAuthServies = IoC.Resolve<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
                }
                
                if (oAuthServies != null && oAuthServies.IsSessionValid(true))
                {
                    string[] tokentoAdd = oAuthServies.GetAllHeaderTokens();
                    headers.AddRange(tokentoAdd);
                }
                endpoint.BasicHttpBinding.CustomHeaders = headers.ToArray();
                IWebResponse webResponse = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
                // Get and Delete send no body, and Post sends requestContent encoded as UTF-8. Any
                // other method leaves the default result.
                switch (httpMethod)
                {
                    case HttpsMethod.Get:
                    case HttpsMethod.Delete:
                        webRes = webResponse.GetResponse(endpoint, false);
    
                        break;
                    case HttpsMethod.Post:
                        webRes = webResponse.GetPostResponse(endpoint, requestContent, Encoding.UTF8, false);
                        break;
                }
            }
            catch (Exception ex)
            {
                var objErrorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                objErrorReport.LogData("FeedbackClientService::MakeHttpsRequest - Exception message" + ex.Message, logType.INFO);
            }
            return webRes;
        }

        #endregion

        #region Services

        /// <summary>
        ///  This service triggers the feedback.
        ///	 In this service, the webMethod takes in requestContent and provides the feedbackResponse.
        /// </summary>
        /// <param name="requestContent">json request object for feedbackRequest webMethod</param>
        /// <param name="feedbackResponse">output for feedbackResponse webMethod</param>
        /// <returns> true/false based on the http return code</returns>
        public bool FeedbackServiceRequest(string requestContent, out string feedbackResponse)
        {
            bool status = false;
            var resultDownloaded = HttpsRequest(HttpsMethod.Post, requestContent);

            feedbackResponse = string.Empty;
            // Success means the result's status equals 200. HttpStatusCode.OK is cast to
            // WebExceptionStatus so the two enums can be compared. On any other status the
            // response text stays empty and the method returns false.
            if (resultDownloaded.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
            {
                feedbackResponse = resultDownloaded.Response;
                status = true;
            }
            else
            {
                var objErrorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");                
                objErrorReport.LogData("FeedbackClientService::FeedbackServiceRequest - - Webmethod call did not succeed", logType.INFO);
            }
            return status;
        }      
        #endregion

        #region Properties
        public ulong DatasetId { get; set; }
        public string UserId { get; set; }
        #endregion
    }

}
