/*
 * Fetches a public key from a key-management endpoint over HTTPS, for a client id and an optional
 * version. The constructor stores the dataset id taken from the auth service. HttpsRequest builds
 * the URL from the authentication base URL, adds that id, the build, version and client-id headers
 * and, when the session is valid, the auth-token headers, then sends the request synchronously.
 * HelperHttpsRequest turns an OK status into a deserialized KmsResponse, and GetKmsKey retries
 * that once after 100 ms if the first try fails.
 */
using Intuit.VALRENO.Features.Common.RestClient;
using Intuit.VALRENO.Features.Kms.Model;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using Garmevo.Interface.GarmevoConfig;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Mixpanel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace Intuit.VALRENO.Features.Kms
{
    public class KmsClientService
    {
        /// <summary>
        /// Sent as the qcs-dataset-id header on every request; set from auth at construction and
        /// writable before GetKmsKey is called.
        /// </summary>
        public ulong DatasetId { get; set; }

        public KmsClientService()
        {
            IAuth auth = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
            this.DatasetId = auth.GetQCSDatasetID();
        }

        /// <summary>
        /// Only Get and Delete actually send the request; for any other method, or when an
        /// exception is caught, the freshly created, unfilled WebResult is returned.
        /// </summary>
        private WebResult HttpsRequest(string clientID, string version = "", HttpsMethod httpMethod = HttpsMethod.Get)
        {
            WebResult result = new WebResult();
            string address = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices").GetIUSServerBaseURL() + "/key-management/get-kms-public-key/" + clientID;

            // Example: clientID "abc" with version "2" gives base +
            // "/key-management/get-kms-public-key/abc/2"; an empty version leaves off the last
            // segment.
            if (!string.IsNullOrEmpty(version))
            {
                address += "/" + version;
            }

            try
            {
                var endpoint = new Endpoint
                {
                    Address = address,
                    BasicHttpBinding = new BasicHttpBindingType
                    {
                        Method = httpMethod.ToString().ToUpper(),
                        Timeout = 30 * 1000,
                        Headers = new BasicHttpBindingTypeHeaders
                        {
                            ContentType = "application/json"
                        }
                    }
                };
                List<string> headerValues = new List<string> { "qcs-dataset-id: " + this.DatasetId, "app-build:" + MixpanelHelper.Instance.AppBuildNumber, "app-version:" + MixpanelHelper.Instance.AppVersion, "app-client-id:" + ConfigInfo.Instance.GetClientID() };
                var authApi = IoC.Resolve<IOAuthServices>("Intuit.Dalvevik.Services.Authentication.IOAuthServices");
                // The token headers are appended only when the session check passes; otherwise the
                // request goes out without them.
                if (authApi.IsSessionValid(true))
                {
                    WebHeaderCollection webHeaders = authApi.GetAuthHeaderToken();
                    // The whole header collection is added as a single string entry via ToString.
                    headerValues.Add(webHeaders.ToString());
                }

                endpoint.BasicHttpBinding.CustomHeaders = headerValues.ToArray();

                var webresponse = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());

                if (httpMethod == HttpsMethod.Get || httpMethod == HttpsMethod.Delete) //Sync Call
                {
                    result = webresponse.GetResponse(endpoint, false);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, so callers see the default result instead
                // of an exception.
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("KmsClientService::MakeHttpsRequest - Exception message" + e.Message);
            }
            return result;
        }

        /// <summary>
        /// Succeeds only when the status equals HttpStatusCode.OK cast to WebExceptionStatus;
        /// otherwise response stays null. A deserialization exception is not caught here and
        /// propagates to the caller.
        /// </summary>
        private bool HelperHttpsRequest(string clientId, string version, out KmsResponse response)
        {
            bool result = false;
            response = null;
            WebResult status = this.HttpsRequest(clientId, version, HttpsMethod.Get);
            if (status.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
            {
                response = JsonConvert.DeserializeObject<KmsResponse>(status.Response);
                result = true;
            }
            return result;
        }
        
        /// <summary>
        /// Makes at most two attempts, and response holds the result of the last one.
        /// </summary>
        public bool GetKmsKey(string clientId, string version, out KmsResponse response)
        {
            response = null;
            bool result = HelperHttpsRequest(clientId, version, out response);
            if (!result)
            {
                // Blocks the calling thread for 100 ms before the single retry.
                Thread.Sleep(100);
                result = HelperHttpsRequest(clientId, version, out response);
            }
            return result;
        }
    }
}
