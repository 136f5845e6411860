/*
 * Fetches the user's subscriptions and payment health from the health-check endpoint. It copies
 * the first subscription whose product line matches the account's country into this instance's
 * properties. Construction first requests auth headers; GetHealthCheck then calls
 * MakeHttpsRequest, which checks connectivity, permission and session before attaching headers and
 * sending. SubscriptionAlertClientService creates an instance after each alert Get and reads
 * AutoRenew and PaymentMethodHealthy once GetHealthCheck returns true.
 */
using System;
using System.Linq;
using System.Net;
using CyroLix.Authentication;
using Garmevo.Interface.App;
using CyroLix.SubscriptionInfo;
using CyroLix.SubscriptionHealthCheck.Helper;
using Newtonsoft.Json;
using CyroLix.SubscriptionHealthCheck.ResponseObjects;
using Garmevo.Interface;
using Garmevo.Interface.ErrorReport;
using Garmevo.Interface.Net;
using Garmevo.Capabilities.App;



namespace CyroLix.SubscriptionHealthCheck
{
    public class SubscriptionHealthCheckClientService
    {
        #region public properties
        /// <summary>
        /// GetHealthCheck copies these from the matched subscription. With no match they keep their
        /// defaults: null strings and false booleans.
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
        /// <summary>
        /// Taken from the matched element's own paymentMethodHealthy field, not from its
        /// subscription.
        /// </summary>
        public bool PaymentMethodHealthy { get; set; }
        #endregion

        #region constructor
        public SubscriptionHealthCheckClientService()
        {
            // Requests auth headers under OAuth 2 with UI allowed before any call. Failures are
            // logged and the instance is still created.
            try
            {
                // Authentication service object
                IAuthenticationServices authServices = IoC.Resolve<IAuthenticationServices>(
                                                   "CyroLix.Authentication.IAuthenticationServices");

                // OAuth version
                authServices.OAuthVersion =
                   AuthenticationServices.OAuthAPIVersion.OAuthVersion2;

                var eventArgs = new RequestAuthHeadersEventArgs();
                eventArgs.ShowUIAlways = true;
                authServices.RequestAuthHeaders(eventArgs);
            }
            catch (Exception ex)
            {
                IErrorReport logger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                logger.LogData("SubscriptionHealthCheckClientService::SubscriptionHealthCheckClientService - "
                + "Exception message" + ex.Message, logType.MAJOR_ERROR);
            }
        }
        #endregion
        /// <summary>
        /// Combines the multimap dictionary to an array of strings
        /// </summary>
        /// <param name="authHeaderCollection"></param>
        private string[] ConvertAuthHeadersToStringArray(WebHeaderCollection authHeaderCollection)
        {
            // Same conversion as in the alert service: one "name:v1,v2" entry per header, and a
            // null entry for a header with no values.
            int count = authHeaderCollection.Count;
            string[] authHeaderArray = new string[count];

            for (int i = 0; i < count; ++i)
            {
                string headerName = authHeaderCollection.GetKey(i);
                string[] values = authHeaderCollection.GetValues(headerName);
                string headerValues = "";
                if (values != null && values.Length > 0)
                {
                    for (int j = 0; j < values.Length; j++)
                    {
                        headerValues += values[j];
                        if (j != values.Length - 1)
                        {
                            headerValues += ",";
                        }
                    }

                    string headerPair = headerName + ":" + headerValues;
                    authHeaderArray[i] = headerPair;
                }
            }

            return authHeaderArray;
        }

        /// <summary>
        /// Helper method to initiate the https call to QCS service
        /// </summary>
        /// <param name="endPoint"></param>
        /// <param name="httpMethod"></param>
        /// <param name="requestContent"></param>
        /// <param name="acceptHeader"></param>
        /// <returns></returns>
        private WebResult MakeHttpsRequest(string strEndPoint, HttpsMethod httpMethod = HttpsMethod.Post,
                                                            string requestContent = "", string acceptHeader = "*/*")
        {
            // Returned unchanged from each early exit and after an exception, so callers see its
            // defaults unless a guard set a field.
            WebResult result = new WebResult();
            try
            {
                // Guards in order: no internet gives ConnectFailure, QCS calls not allowed gives
                // UnknownError, and a null service or invalid session sets AuthHeaderMissing.
                if (!IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").IsConnectedToInternet())
                {
                    result.StatusCode = WebExceptionStatus.ConnectFailure;
                    return result;
                }

                if (!IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").CheckForCanMakeQCSCalls(true))
                {
                    result.StatusCode = WebExceptionStatus.UnknownError;
                    return result;
                }
                IOAuthServices servicesInterface = IoC.Resolve<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
                if (servicesInterface == null || !servicesInterface.IsSessionValid(false))
                {
                    result.AuthHeaderMissing = true;
                    return result;
                }

                // Create the endpoint
                Endpoint endpoint = new Endpoint();

                endpoint.Address = strEndPoint;

                // Binding
                endpoint.BasicHttpBinding = new BasicHttpBindingType();
                // The enum name, upper-cased, is sent as the HTTP verb.
                endpoint.BasicHttpBinding.Method = httpMethod.ToString().ToUpper();
                endpoint.BasicHttpBinding.Timeout = 30000;
                endpoint.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders();
                endpoint.BasicHttpBinding.Headers.ContentType = "application/json";
                endpoint.BasicHttpBinding.Headers.Accept = acceptHeader;

                WebHeaderCollection authHeaderCollection;

                IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices")
                    .RequestAuthHeadersManaged(out authHeaderCollection, false, false, false);
                // This path reports a null header collection as missing auth, and it neither
                // checks nor stores the dataset ID.
                if (authHeaderCollection == null)
                {
                    result.AuthHeaderMissing = true;
                    return result;
                }

                // Set the class's flag to indicate this request has fetched authorization
                string[] strHeaders = ConvertAuthHeadersToStringArray(authHeaderCollection);
                endpoint.BasicHttpBinding.CustomHeaders = strHeaders;

                IWebResponse webRsp = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());

                // Only Get, Delete and Post are routed. Any other value leaves result as the fresh
                // WebResult, and Post calls GetPostResponse without a compression argument.
                switch (httpMethod)
                {
                    case HttpsMethod.Get:
                    case HttpsMethod.Delete:
                        result = webRsp.GetResponse(endpoint);
                        break;
                    case HttpsMethod.Post:
                        result = webRsp.GetPostResponse(endpoint, requestContent);
                        break;
                }
            }
            catch(Exception ex)
            {
                // The exception is logged and swallowed, and the result returned as it stood.
                IErrorReport logger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                logger.LogData("SubscriptionHealthCheckClientService::MakeHttpsRequest - "
                + "Exception message" + ex.Message, logType.MAJOR_ERROR);
            }
            return result;
        }

        /// <summary>
        /// Request for product information from the back-end
        /// </summary>
        /// <returns></returns>
        public bool GetHealthCheck()
        {
            bool requestSucceeded = true;
            try
            {
                WebResult webResult = MakeHttpsRequest(
                                      SubscriptionHealthCheckEndPoints.Instance.ProductInformationEndPoint,
                                      HttpsMethod.Get);

                //Check for the result, response, and connection exceptions
                if (webResult.AuthHeaderMissing)
                {
                    // Authentication failure
                    var response = webResult.Response + " - AuthHeader is missing";
                    // AuthHeaderMissing covers a null service, an invalid session or no header
                    // collection. The response text is logged with a note appended.
                    IErrorReport logger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                    logger.LogData("SubscriptionHealthCheckClientService::GetHealthCheck - " +
                        "Webmethod call didn't succeed and the failure response is:" + response, logType.ERROR);

                    requestSucceeded = false;
                }
                else if (webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    // The body must be a JSON array. A null or "null" body makes the Length access
                    // throw, which ends in the catch with a false result.
                    SubscriptionHealthCheckInfo[] subscrInfo = JsonConvert.DeserializeObject<SubscriptionHealthCheckInfo[]>(webResult.Response);
                    for (int idx = 0; idx < subscrInfo.Length; idx++)
                    {
                        // searching for the Data corresponding to "country" & "Product" but not matching the 
                        // parameter in lower case warranties its return false 
                        string country_Name = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth").GetCountryName();
                        // "ca" maps to "Canada", and any other code is upper-cased; for example,
                        // "us" becomes "US". The match is a case-sensitive substring test on
                        // ProductLineName. A null country name, subscription or product line
                        // throws into the catch.
                        country_Name = (country_Name == "ca") ? "Canada" : country_Name.ToUpper();
                        if (subscrInfo[idx].subscription.ProductLineName.Contains(country_Name))
                        {
                            // The first matching element is copied in full and the loop stops, so
                            // later matches are ignored.
                            Id = subscrInfo[idx].subscription.Id;
                            ProductLineName = subscrInfo[idx].subscription.ProductLineName;
                            ProductLineUriName = subscrInfo[idx].subscription.ProductLineUriName;
                            TierName = subscrInfo[idx].subscription.TierName;
                            TierUriName = subscrInfo[idx].subscription.TierUriName;
                            Active = subscrInfo[idx].subscription.Active;
                            AutoRenew = subscrInfo[idx].subscription.AutoRenew;
                            UserId = subscrInfo[idx].subscription.UserId;
                            EffectiveAt = subscrInfo[idx].subscription.EffectiveAt;
                            ExpireAt = subscrInfo[idx].subscription.ExpireAt;
                            ExpireOn = subscrInfo[idx].subscription.ExpireOn;
                            CreatedAt = subscrInfo[idx].subscription.CreatedAt;
                            PartNumber = subscrInfo[idx].subscription.PartNumber;
                            PaymentMethodHealthy = subscrInfo[idx].PaymentMethodHealthy;
                            break ;
                        }
                    }
                    // Returns true even when no element matched, leaving the properties unchanged.
                    return true;
                }
                else
                {
                    // Any other status, including ConnectFailure and UnknownError from the guards,
                    // is logged as a failure.
                    IErrorReport logger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                    logger.LogData("SubscriptionHealthCheckClientService::GetHealthCheck - - " +
                        "Webmethod call did not succeed", logType.MAJOR_ERROR);

                    requestSucceeded = false;
                }
            }
            catch (Exception e)
            {
                // Exceptions from the request, deserialization or matching are logged, and the
                // method returns false.
                IErrorReport logger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                logger.LogData("SubscriptionHealthCheckClientService::GetHealthCheck - "
                + "Exception message" + e.Message, logType.MAJOR_ERROR);
                requestSucceeded = false;
            }
            return requestSucceeded;
        }

    }
}
