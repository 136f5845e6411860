/*
 * Sends HTTP requests through the IWebResponse service resolved from IoC and returns the response
 * body as a string. Each request method first checks connectivity through IAuthenticationServices
 * and returns an empty string when that service is missing or offline. It then builds an Endpoint
 * and sends it under one static lock, so requests run one at a time across all methods.
 * GetTotalReturns posts a URL-encoded payload to a fixed address. The NBP methods send GET, POST
 * or DELETE to a caller-given URL, pass the caller's string as an Authorization header, and prefix
 * non-OK bodies with %err%.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Web;
using Intuit.Dalvevik.Quicken.Interface;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;

namespace EvmeFen.Common.Helper
{
    public class WebRequestHelper
    {
        /// <summary>
        /// Static and shared by all four request methods, so a slow request holds up the others
        /// until it finishes or times out.
        /// </summary>
        private static readonly object syncObject = new object();

        private static readonly Dictionary<string, string> collection = new Dictionary<string, string>();

        private static readonly WebRequestHelper instance = new WebRequestHelper();

        private WebRequestHelper()
        {

        }
        /// <summary>
        /// Returns the only instance, created by the static initializer; the private constructor
        /// blocks any other.
        /// </summary>
        public static WebRequestHelper Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// An empty result can mean offline, no authentication service, or a non-OK status, and the
        /// caller cannot tell these apart.
        /// </summary>
        public string GetTotalReturns(string totalReturnsPayload)
        {
            var serv = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");

            if (serv == null || !serv.IsConnectedToInternet())
            {
                return string.Empty;
            }
            lock (syncObject)
            {
                // Uses a timeout of 30000, three times the 10000 the NBP methods use, and adds no
                // custom headers.
                var endPoint = new Endpoint()
                {
                    Address = "https://returns-service.example/desktop/qw2017/totalreturns/index.asp",
                    BasicHttpBinding = new BasicHttpBindingType()
                    {
                        Method = "POST",
                        Timeout = 30000,
                        Headers = new BasicHttpBindingTypeHeaders()
                        {
                        }
                    }
                };
                
                // The payload is URL-encoded, then sent as UTF-8.
                var webResult = 
                    IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString())
                    .GetPostResponse(endPoint, HttpUtility.UrlEncode(totalReturnsPayload), Encoding.UTF8, false);
                if(webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    return webResult.Response;
                }
                return "";
            }


        }

        /// <summary>
        /// Turns each header into one "name:value" string and joins multiple values with commas.
        /// Example: a header Accept with values a and b becomes "Accept:a,b". A header whose values
        /// are null or empty leaves a null slot, so the array length always equals the header
        /// count.
        /// </summary>
        public string[] ConvertAuthHeadersToStringArray(WebHeaderCollection authHeaderCollection)
        {
            int authHeaderCount = authHeaderCollection.Count;
            var strHeaders = new string[authHeaderCount];
            for (int i = 0; i < authHeaderCount; ++i)
            {
                string key = authHeaderCollection.GetKey(i);
                string[] authHeaderValues = authHeaderCollection.GetValues(key);
                var headerString = "";
                if (authHeaderValues != null && authHeaderValues.Length > 0)
                {
                    for (int j = 0; j < authHeaderValues.Length; ++j)
                    {
                        headerString += authHeaderValues[j];
                        if (j != (authHeaderValues.Length - 1))
                        {
                            headerString += ",";
                        }

                    }
                    var headerkeyValue = key + ":" + headerString;
                    strHeaders[i] = headerkeyValue;

                }
            }
            return strHeaders;
        }

        /// <summary>
        /// Returns the body on OK. On any other status it returns the body prefixed with %err%, or
        /// an empty string when there is no body, so an empty result can also mean offline.
        /// </summary>
        public string NBP_MakeGetCall(string URL, string AuthString)
        {
            var serv = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
            if (serv == null || !serv.IsConnectedToInternet())
            {
                return string.Empty;
            }
            lock (syncObject)
            {
                var postHeaders = new BasicHttpBindingTypeHeaders();
                var endPoint = new Endpoint()
                {
                    Address = URL,
                    BasicHttpBinding = new BasicHttpBindingType()
                    {
                        Method = "GET",
                        Timeout = 10000,
                        Headers = (postHeaders)
                    }
                };
                // The auth string goes through a WebHeaderCollection, so it is sent as one
                // "Authorization:value" custom header string.
                var nvc = new WebHeaderCollection();
                nvc.Add("Authorization", AuthString);
                endPoint.BasicHttpBinding.CustomHeaders = ConvertAuthHeadersToStringArray(nvc);

                var webResult = 
                    IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString())
                    .GetResponse(endPoint, false);
                if(webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    return webResult.Response;
                }
                return ((webResult.Response == null)? "" : "%err%" + webResult.Response);
            }

        }

        /// <summary>
        /// Sends postData unchanged as UTF-8 with a JSON content type, unlike GetTotalReturns,
        /// which URL-encodes its payload. Results follow the same OK, %err% and empty rules as the
        /// GET call.
        /// </summary>
        public string NBP_MakePostCall(string URL, string postData, String AuthString)
        {
            var serv = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
            if (serv == null || !serv.IsConnectedToInternet())
            {
                return string.Empty;
            }
            lock (syncObject)
            {
                var postHeaders = new BasicHttpBindingTypeHeaders()
                {
                    ContentType = "application/json"
                };
                var endPoint = new Endpoint()
                {
                    Address = URL,
                    BasicHttpBinding = new BasicHttpBindingType()
                    {
                        Method = "POST",
                        Timeout = 10000,
                        Headers = (postHeaders)
                    }
                };
                var nvc = new WebHeaderCollection();
                nvc.Add("authorization" , AuthString);
                endPoint.BasicHttpBinding.CustomHeaders = ConvertAuthHeadersToStringArray(nvc);

                var webResult = 
                    IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString())
                    .GetPostResponse(endPoint, postData, Encoding.UTF8, false);
                if(webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    return webResult.Response;
                }
                return ((webResult.Response == null)? "" : "%err%" + webResult.Response);
            }

        }

        /// <summary>
        /// Uses the same connectivity check, lock, auth header and result rules as the GET call,
        /// with the DELETE method.
        /// </summary>
        public string NBP_MakeDeleteCall(string URL, string AuthString)
        {
            var serv = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");

            if (serv == null || !serv.IsConnectedToInternet())
            {
                return string.Empty;
            }
            lock (syncObject)
            {
                var postHeaders = new BasicHttpBindingTypeHeaders();
                var endPoint = new Endpoint()
                {
                    Address = URL,
                    BasicHttpBinding = new BasicHttpBindingType()
                    {
                        Method = "DELETE",
                        Timeout = 10000,
                        Headers = (postHeaders)
                    }
                };
                var nvc = new WebHeaderCollection();
                nvc.Add("Authorization", AuthString);
                endPoint.BasicHttpBinding.CustomHeaders = ConvertAuthHeadersToStringArray(nvc);
                var webResult = 
                    IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString())
                    .GetResponse(endPoint, false);
                if(webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    return webResult.Response;
                }
                return ((webResult.Response == null)? "" : "%err%" + webResult.Response);
            }

        }

    }
}
