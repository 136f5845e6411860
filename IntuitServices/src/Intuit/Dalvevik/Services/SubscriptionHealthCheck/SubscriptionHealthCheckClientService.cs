/*
 * Fetches the user's subscription and payment-method health from the subscription service and
 * keeps the matching subscription's fields as properties on the object. Constructing the object
 * asks the authentication service for OAuth 2 headers, with UI allowed, before any request is
 * made. GetHealthCheck sends a GET through MakeHttpsRequest to the URL held by the endpoint
 * singleton. MakeHttpsRequest checks connectivity, permission to call the service and session
 * validity, attaches freshly requested auth headers, and dispatches through IWebResponse.
 * GetHealthCheck then deserialises the JSON array and copies the first entry whose product line
 * name contains the user's country label. Errors are logged rather than thrown, and GetHealthCheck
 * reports them as false.
 */
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Services.Authentication;
using Intuit.Dalvevik.Services.SubscriptionHealthCheck.Helper;
using Intuit.Dalvevik.Services.SubscriptionHealthCheck.ResponseObjects;
using CyroLix.SubscriptionInfo;
using CyroLix.Authentication;
using Newtonsoft.Json;
using System;
using System.Net;


namespace Intuit.Dalvevik.Services.SubscriptionHealthCheck
{
    /// <summary>
    /// Makes contacts with the Product Information Service for all subscription health check related operations  
    /// </summary>
    public class SubscriptionHealthCheckClientService
    {
        /// <summary>
        /// The headers returned here are not kept, because MakeHttpsRequest fetches its own for
        /// each call. A failure is only logged, so the object is still created.
        /// </summary>
        public SubscriptionHealthCheckClientService()
        {
            try
            {
                     //get the auth headers linked to the user account
                    IAuthenticationServices authenticationService = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                    // The version is set before RequestAuthHeaders so that it is in place when the
                    // headers are requested.
                    authenticationService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthVersion2;
                    RequestAuthHeadersEventArgs requestAuthHeadersEventArgs = new RequestAuthHeadersEventArgs();
                    requestAuthHeadersEventArgs.ShowUIAlways = true;
                    authenticationService.RequestAuthHeaders(requestAuthHeadersEventArgs);  
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SubscriptionHealthCheckClientService::SubscriptionHealthCheckClientService - Exception message" + ex.Message, logType.Normal);
            }
        }

        /// <summary>
        /// Turns the auth header collection into "name:value1,value2" entries
        /// </summary>
        private string[] ConvertAuthHeadersToStringArray(WebHeaderCollection authHeaderCollection)
        {
            // The array length equals the header count, so each slot lines up with GetKey(index).
            // For example, a header with the values "a" and "b" becomes "name:a,b".
            int headerCount = authHeaderCollection.Count;
            string[] headers = new string[headerCount];
            for (int index = 0; index < headerCount; index++)
            {
                string headerName = authHeaderCollection.GetKey(index);
                string[] headerValues = authHeaderCollection.GetValues(headerName);
                if (headerValues != null && headerValues.Length != 0)
                {
                    headers[index] = headerName + ":" + string.Join(",", headerValues);
                }
            }
            return headers;
        }

        /// <summary>
        /// Sends an authenticated request to the given end point
        /// </summary>
        private WebResult MakeHttpsRequest(string strEndPoint, HttpsMethod httpMethod = HttpsMethod.Post, string requestContent = "", string acceptHeader = "*/*")
        {
            // The preconditions are checked in order, and each one returns early with a marker
            // instead of calling the service. No internet gives ConnectFailure, a refused
            // service-call check gives UnknownError, and a missing or invalid OAuth session sets
            // AuthHeaderMissing.
            WebResult webResult = new WebResult();
            try
            {
                if (!IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices").IsConnectedToInternet())
                {
                    webResult.StatusCode = WebExceptionStatus.ConnectFailure;
                    return webResult;
                }
                if (!IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").CheckForCanMakeQCSCalls(true))
                {
                    webResult.StatusCode = WebExceptionStatus.UnknownError;
                    return webResult;
                }
                IOAuthServices oAuthServices = IoC.Resolve<IOAuthServices>("Intuit.Dalvevik.Services.Authentication.IOAuthServices");
                if (oAuthServices == null || !oAuthServices.IsSessionValid(false))
                {
                    webResult.AuthHeaderMissing = true;
                    return webResult;
                }

                Endpoint endpoint = new Endpoint
                {
                    Address = strEndPoint,
                    BasicHttpBinding = new BasicHttpBindingType
                    {
                        Method = httpMethod.ToString().ToUpper(),
                        Timeout = 30000,
                        Headers = new BasicHttpBindingTypeHeaders
                        {
                            ContentType = "application/json",
                            Accept = acceptHeader
                        }
                    }
                };

                WebHeaderCollection authHeaders;
                // Auth headers are requested fresh for every call and sent as the custom header
                // strings built by ConvertAuthHeadersToStringArray.
                IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices").RequestAuthHeadersManaged(out authHeaders, false, false);
                endpoint.BasicHttpBinding.CustomHeaders = ConvertAuthHeadersToStringArray(authHeaders);

                IWebResponse webResponse = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
                // Get and Delete share the body-less GetResponse path, and only Post sends
                // requestContent.
                switch (httpMethod)
                {
                    case HttpsMethod.Get:
                    case HttpsMethod.Delete:
                        webResult = webResponse.GetResponse(endpoint, false);
                        break;
                    case HttpsMethod.Post:
                        webResult = webResponse.GetPostResponse(endpoint, requestContent);
                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and the result built so far is returned, so callers see
                // a failed result instead of an exception.
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SubscriptionHealthCheckClientService::MakeHttpsRequest - Exception message" + ex.Message, logType.Normal);
            }
            return webResult;
        }

        /// <summary>
        /// Invokes product information service to collect product, tier and subscription information for IBAA >= 2019 Windows users and also the digital payment healthcheck
        /// </summary>
        public bool GetHealthCheck()
        {
            // The value starts true and is cleared only on the failure branches, so a successful
            // call that matches no subscription still returns true.
            bool returnValue = true; 
            try
            {
                WebResult webResultObj = MakeHttpsRequest(SubscriptionHealthCheckEndPoints.Instance.ProductInformationEndPoint, HttpsMethod.Get);

                // This case is checked first and logged as a warning, while the other failures are
                // logged at normal level.
                if (webResultObj.AuthHeaderMissing)//auth headers are missing
                {
                    string response = webResultObj.Response + " - AuthHeader is missing";
                    IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SubscriptionHealthCheckClientService::GetHealthCheck - Webmethod call didn't succeed and the failure response is:" + response, logType.Warning);
                    returnValue = false;
                }
                else if (webResultObj.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)//service call has returned success
                {
                    // The status is compared as HttpStatusCode.OK cast to WebExceptionStatus,
                    // because the result carries the HTTP code in that field. The body is a JSON
                    // array with one entry per subscription.
                    SubscriptionHealthCheckInfo [] jobject = JsonConvert.DeserializeObject<SubscriptionHealthCheckInfo []>(webResultObj.Response);
                    for(int i=0; i < jobject.Length; i++)//there may exist multiple subscriptions for a user such as quicken product or lifelock product
                    {
                        string logicalName = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth").GetCountryName();
                        // "ca" maps to "Canada", and any other code is upper-cased, so "us"
                        // becomes "US". The match is a case-sensitive substring test on
                        // ProductLineName. A null country name, subscription or product line name
                        // throws here, and the catch turns that into false.
                        logicalName = (logicalName == "ca") ? "Canada" : logicalName.ToUpper();                            
                        if (jobject[i].subscription.ProductLineName.Contains(logicalName))
                        {
                            // Fields come from the first matching entry, and the loop then stops.
                            // The properties are not reset beforehand, so when no entry matches
                            // they keep their earlier values.
                            this.Id = jobject[i].subscription.Id;
                            this.ProductLineName = jobject[i].subscription.ProductLineName;
                            this.ProductLineUriName = jobject[i].subscription.ProductLineUriName;
                            this.TierName = jobject[i].subscription.TierName;
                            this.TierUriName = jobject[i].subscription.TierUriName;
                            this.Active = jobject[i].subscription.Active; ;
                            this.AutoRenew = jobject[i].subscription.AutoRenew;
                            this.UserId = jobject[i].subscription.UserId;
                            this.EffectiveAt = jobject[i].subscription.EffectiveAt;
                            this.ExpireAt = jobject[i].subscription.ExpireAt;
                            this.ExpireOn = jobject[i].subscription.ExpireOn;
                            this.CreatedAt = jobject[i].subscription.CreatedAt;
                            this.PartNumber = jobject[i].subscription.PartNumber;
                            // This flag comes from the outer record, not from the subscription.
                            this.PaymentMethodHealthy = jobject[i].PaymentMethodHealthy;
                            break;
                        }
                    }
                }
                else
                {
                    // Any non-OK status ends here, including the ConnectFailure and UnknownError
                    // markers from MakeHttpsRequest.
                    IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SubscriptionHealthCheckClientService::GetHealthCheck - - Webmethod call did not succeed", logType.Normal);
                    returnValue = false;
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SubscriptionHealthCheckClientService::GetHealthCheck - Exception message" + ex.Message, logType.Normal);
                // Deserialisation errors and missing fields also end in false.
                returnValue = false;
            }
            return returnValue;
        }

        /// <summary>
        /// These are the results of GetHealthCheck, and they stay null or false until a call finds
        /// a matching subscription.
        /// </summary>
        public string Id { get; set; }
        public string ProductLineName { get; set; }
        public string ProductLineUriName { get; set; }
        public string TierName { get; set; }
        public string TierUriName { get; set; }
        public bool Active { get; set; }
        public bool AutoRenew { get; set; }
        public string UserId { get; set; }
        public string EffectiveAt { get; set; }
        public string ExpireAt { get; set; }
        public string ExpireOn { get; set; }
        public string CreatedAt { get; set; }
        public string PartNumber { get; set; }
        public bool PaymentMethodHealthy { get; set; }
    }
}
