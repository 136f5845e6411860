/*
 * Fetches the signed-in user's subscriptions from a web service and copies the first one whose
 * product line name contains the user's country into public properties. The constructor fills the
 * properties with empty defaults and asks the authentication service for OAuth 2 headers.
 * GetCurrentSubscriptions sends a GET through MakeHttpsRequest to the URL held by the
 * SubscriptionInfoEndPoints singleton. MakeHttpsRequest checks connectivity and the session,
 * attaches the auth headers as strings built by ConvertAuthHeadersToStringArray, and hands the
 * request to the resolved IWebResponse. Callers should read the properties only after
 * GetCurrentSubscriptions returns true; every failure is logged through IErrorReport and reported
 * as false.
 */
using System;
using Intuit.Dalvevik.Quicken.Interface;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Services.Authentication;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Newtonsoft.Json;
using Intuit.Dalvevik.Services.CurrentSubscriptions.ResponseObjects;
using Intuit.Dalvevik.Services.CurrentSubscriptions.Helper;
using Intuit.Dalvevik.Services.Mixpanel;
using CyroLix.Authentication;
using System.Net;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;

namespace Intuit.Dalvevik.Services.CurrentSubscription
{
    /// <summary>
    /// The properties are never cleared between calls to GetCurrentSubscriptions, so a later call
    /// that finds no matching subscription leaves the values from an earlier match in place.
    /// </summary>
    public class SubscriptionInfoClientService
    {

        /// <summary>
        /// The properties start empty so callers see empty strings when no subscription matches.
        /// Requesting auth headers may show UI, because ShowUIAlways is true.
        /// </summary>
        public SubscriptionInfoClientService()
        {

            //initialize
            SubscriptionId = "";
            ProductLineName = "";
            ProductLineUriName = "";
            TierName = "";
            TierUriName = "";
            Active = false;
            AutoRenew = false;
            UserId = "";
            EffectiveAt = "";
            ExpireAt = "";
            ExpireOn = "";
            CreatedAt = "";

            // Exceptions from resolving the service or requesting headers are logged and
            // swallowed, so construction completes even when authentication fails.
            try
            {
                var authServices = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                // The version is set on the resolved service before the header request, so that
                // request uses OAuth version 2.
                authServices.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthVersion2;

                // make sure we have auth headers. User should be alredy logged in if it's a valid session.
                var requestAuthHeadersEventArgs = new RequestAuthHeadersEventArgs { ShowUIAlways = true };
                authServices.RequestAuthHeaders(requestAuthHeadersEventArgs);
            }
            catch (Exception e)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                errorReport.LogData("SubscriptionInfoClientService::SubscriptionInfoClientService - Exception message" + e.Message);
            }
        }


        /// <summary>
        /// Converts the auth headers into "name:value" strings, joining multiple values of a header with commas
        /// </summary>
        /// <param name="authHeaderCollection"></param>
        private string[] ConvertAuthHeadersToStringArray(WebHeaderCollection authHeaderCollection)
        {
            // A header with no values leaves its array slot null. For example, header A with
            // values x and y gives "A:x,y".
            var authHeaderCount = authHeaderCollection.Count;
            // Slot i holds the header at index i of the collection, so the array length always
            // equals the header count.
            var authHeaders = new string[authHeaderCount];

            for (var i = 0; i < authHeaderCount; i++)
            {
                var key = authHeaderCollection.GetKey(i);
                // GetValues returns each value of a header separately, which the inner loop
                // rejoins with commas and no spaces.
                var values = authHeaderCollection.GetValues(key);
                var headerValue = "";
                if ((values != null) && (values.Length > 0))
                {
                    for (var j = 0; j < values.Length; j++)
                    {
                        headerValue += values[j];
                        if (j != values.Length - 1)
                        {
                            headerValue += ",";
                        }
                    }
                    var retValue = key + ":" + headerValue;
                    authHeaders[i] = retValue;
                }
            }
            return authHeaders;
        }

        /// <summary>
        /// Returns early with ConnectFailure when offline, or with AuthHeaderMissing when there is
        /// no valid session. An exception returns the default WebResult. The timeout is 30000 ms.
        /// </summary>
        private WebResult MakeHttpsRequest(string strEndPoint, CyroLix.SubscriptionInfo.HttpsMethod httpMethod = CyroLix.SubscriptionInfo.HttpsMethod.Post, string requestContent = "", string acceptHeader = "*/*")
        {
            var webResult = new WebResult();
            try
            {
                var authServices = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");

                // Connectivity is checked before the session, so an offline machine reports
                // ConnectFailure even when the session is also invalid.
                if (!authServices.IsConnectedToInternet())
                {
                    webResult.StatusCode = WebExceptionStatus.ConnectFailure;
                    return webResult;
                }

                var _AuthServices = IoC.Resolve<IOAuthServices>("Intuit.Dalvevik.Services.Authentication.IOAuthServices");
                if (_AuthServices == null || !_AuthServices.IsSessionValid(false))
                {
                    webResult.AuthHeaderMissing = true;
                    return webResult;
                }

                var endpoint = new Endpoint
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

                WebHeaderCollection webAuthHeaders;

                // The headers are fetched only after both checks pass, and the converted strings
                // are attached as custom headers on the binding.
                authServices.RequestAuthHeadersManaged(out webAuthHeaders, false, false);
                endpoint.BasicHttpBinding.CustomHeaders = ConvertAuthHeadersToStringArray(webAuthHeaders);

                // The response service is resolved by the full name of the IWebResponse interface,
                // not by a literal key like the other lookups.
                var webResponse = IoC.Resolve<IWebResponse>(typeof (IWebResponse).ToString());

                // Methods other than Get, Delete and Post fall through and return the default
                // WebResult.
                switch (httpMethod)
                {
                    case CyroLix.SubscriptionInfo.HttpsMethod.Get:
                    case CyroLix.SubscriptionInfo.HttpsMethod.Delete:
                        //get and delete doesn't send content
                        webResult = webResponse.GetResponse(endpoint, false);
                        break;
                    case CyroLix.SubscriptionInfo.HttpsMethod.Post:
                        // Only Post sends a body; requestContent defaults to an empty string when
                        // the caller passes none.
                        webResult = webResponse.GetPostResponse(endpoint, requestContent);
                        break;
                }
            }
            catch (Exception e)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                errorReport.LogData("SubscriptionInfoClientService::MakeHttpsRequest - Exception message" + e.Message);
            }
            return webResult;
        }

        //gets Active subscription info
        public bool GetCurrentSubscriptions()
        {
            // Only the failure branches change this flag; the success branch returns true
            // directly.
            var bRetVal = true;
            try
            {
                // If SubscriptionInfoEndPoints failed to build its URLs, the address passed here
                // is null.
                var webResult = MakeHttpsRequest(SubscriptionInfoEndPoints.Instance.ProductInformationEndPoint, CyroLix.SubscriptionInfo.HttpsMethod.Get);
                if (webResult.AuthHeaderMissing)
                {
                    var strError = webResult.Response + " - AuthHeader is missing";
                    var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                    // This branch is logged at DEBUG level, unlike the other failures in this
                    // method.
                    errorReport.LogData("SubscriptionInfoClientService::GetCurrentSubscriptions - Webmethod call didn't succeed and the failure response is:" + strError, logType.DEBUG);
                    bRetVal = false;
                }
                else if (webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    // The body is expected to be a JSON array. If it cannot be deserialized, this
                    // call throws; if it yields null, the Length read below throws. In either case
                    // the catch returns false.
                    var SubscrInfoResponse = JsonConvert.DeserializeObject<CurrentSubscriptions.ResponseObjects.SubscriptionInfo[]>(webResult.Response);

                    for(var i = 0; i< SubscrInfoResponse.Length; i++)
                    {
                        var cCode = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth").GetCountryName();
                        // "ca" maps to "Canada", and any other code is upper-cased. The first
                        // subscription whose ProductLineName contains it wins. With no match the
                        // method still returns true and keeps the defaults.
                        cCode = cCode == "ca" ? "Canada" : cCode.ToUpper();

                        // Contains compares case-sensitively, so "US" matches a product line name
                        // containing "US" but not one containing "us". A null ProductLineName
                        // throws here, and the catch turns that into false.
                        if (SubscrInfoResponse[i].ProductLineName.Contains(cCode))
                        {
                            this.SubscriptionId = SubscrInfoResponse[i].SubscriptionId;
                            this.ProductLineName = SubscrInfoResponse[i].ProductLineName;
                            this.ProductLineUriName = SubscrInfoResponse[i].ProductLineUriName;
                            this.TierName = SubscrInfoResponse[i].TierName;
                            this.TierUriName = SubscrInfoResponse[i].TierUriName;
                            this.Active = SubscrInfoResponse[i].Active;
                            this.AutoRenew = SubscrInfoResponse[i].AutoRenew;
                            this.UserId = SubscrInfoResponse[i].UserId;
                            this.EffectiveAt = SubscrInfoResponse[i].EffectiveAt;
                            this.ExpireAt = SubscrInfoResponse[i].ExpireAt;
                            this.ExpireOn = SubscrInfoResponse[i].ExpireOn;
                            this.CreatedAt = SubscrInfoResponse[i].CreatedAt;
                            // Stopping at the first match keeps that subscription even if later
                            // entries would also match.
                            break;
                        }
                    }

                    return true;
                }
                else
                {
                    // Every non-success status lands here, including the offline ConnectFailure
                    // result and the default result returned after a request exception.
                    var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                    errorReport.LogData("SubscriptionInfoClientService::GetCurrentSubscriptions - Webmethod call did not succeed");
                    bRetVal = false;
                }
            }
            catch (Exception e)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                errorReport.LogData("SubscriptionInfoClientService::GetCurrentSubscriptions - Exception message" + e.Message);
                // Exceptions from parsing, the country lookup or the property copy all end here.
                // Properties already assigned before the exception keep their new values.
                bRetVal = false;
            }
            return bRetVal;
        }

        public string SubscriptionId { get; set; }

        public string ProductLineName { get; set; }

        public string ProductLineUriName { get; set; }

        public string TierName { get; set; }

        public string TierUriName { get; set; }

        public bool Active { get; set; }

        public bool AutoRenew { get; set; }

        public string UserId { get; set; }

        /// <summary>
        /// EffectiveAt, ExpireAt, ExpireOn and CreatedAt keep the strings exactly as the response
        /// gave them; nothing in this class parses them as dates.
        /// </summary>
        public string EffectiveAt { get; set; }

        public string ExpireAt { get; set; }

        public string ExpireOn { get; set; }

        public string CreatedAt { get; set; }

    }
}
