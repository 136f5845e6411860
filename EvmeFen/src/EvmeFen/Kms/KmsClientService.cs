/*
 * Fetches a KMS public key from the IUS server over HTTPS and turns the JSON reply into a
 * KmsResponse. GetKmsKey is the public entry point. It calls HelperHttpsRequest, which calls
 * HttpsRequest to build the URL, attach OAuth header tokens and send the request through an
 * IWebResponse resolved from the IoC container. Only a 200 reply is deserialized, and a failed
 * attempt is retried once after a short pause. Exceptions raised inside HttpsRequest's try block
 * are logged and the initial WebResult is returned instead.
 */
using System;
using System.Net.Security;
using System.Threading;
using Garmevo.Interface;
using Garmevo.Interface.Net;
using Garmevo.Interface.Data;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using CyroLix;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using CyroLix.Authentication;
using EvmeFen.Common.RestClient;
using EvmeFen.Kms.Model;
using Newtonsoft.Json;

namespace EvmeFen.Kms
{
    /// <summary>
    /// Class to provide methods for making Kms service calls
    /// </summary>
    public class KmsClientService
    {
        /// <summary>
        /// Filled once in the constructor from IAuth's QCS dataset ID; the public setter lets
        /// callers replace it afterwards.
        /// </summary>
        public ulong DatasetId { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public KmsClientService()
        {
            IAuth auth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
            DatasetId = auth.GetQCSDatasetID();
        }

        /// <summary>
        /// Method to make IUS Https request
        /// </summary>
        /// <param name="httpMethod">Http method</param>
        /// <returns>Service result</returns>
        private WebResult HttpsRequest(string clientID, string version = "", HttpsMethod httpMethod = HttpsMethod.Get)
        {
            WebResult result = new WebResult();
            string serverBaseAddress = (IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices")).GetIUSServerBaseURL();
            // Example: clientID "abc" and version "2" give base +
            // "/key-management/get-kms-public-key/abc/2"; with an empty version the URL ends at
            // "/abc".
            string addr = serverBaseAddress + "/key-management/get-kms-public-key/" + clientID;
            if(!string.IsNullOrEmpty(version))
            {
                addr += "/" + version;
            }         

            try
            {
                Endpoint endpoint = new Endpoint
                {
                    Address = addr,
                    BasicHttpBinding = new BasicHttpBindingType()
                    {
                        Method = httpMethod.ToString().ToUpper(),
                        Timeout = 30000,
                        Headers = new BasicHttpBindingTypeHeaders()
                        {
                            ContentType = "application/json"
                        }
                    }
                };

                IOAuthServices oauthService = IoC.Resolve<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
                bool validateTokenExpiry = true;
                // Header tokens are attached only when the session is valid with token expiry
                // checked; otherwise the request is built without them.
                if (oauthService.IsSessionValid(validateTokenExpiry))
                {
                    endpoint.BasicHttpBinding.CustomHeaders = oauthService.GetAllHeaderTokens();
                }

                IWebResponse response = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
                if (httpMethod == HttpsMethod.Get || httpMethod == HttpsMethod.Delete)
                {
                    result = response.GetResponse(endpoint, false);
                }
            }
            catch(Exception ex)
            {
                // The exception is swallowed after logging, so the caller gets the WebResult
                // created at the top of the method rather than an exception.
                IErrorReport errorLog = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorLog.LogData("KmsClientService::MakeHttpsRequest - Exception message" + ex.Message);
            }

            return result;
        }


        /// <summary>
        /// HTTPS Request helper
        /// </summary>
        private bool HelperHttpsRequest(string clientId, string version, out KmsResponse response)
        {
            // Invoke the service
            bool success = false;
            response = null;

            WebResult webResult = HttpsRequest(clientId, version);
            // Only status 200 counts as success. The body is deserialized outside any try, so an
            // exception from JsonConvert reaches the caller. On any other status, response stays
            // null.
            if ((int)webResult.StatusCode == 200)
            {
                response = JsonConvert.DeserializeObject<KmsResponse>(webResult.Response);
                success = true;
            }
            return success;
        }

        public bool GetKmsKey(string clientId, string version, out KmsResponse response)
        {
            response = null;

            // Invoke the service
            bool success = HelperHttpsRequest(clientId, version, out response);
            if (success == false)
            {
                // A single retry after sleeping 100 ms on the calling thread, so at most two
                // requests are made. Because HelperHttpsRequest nulls response first, response is
                // null whenever false is returned.
                Thread.Sleep(100);
                success = HelperHttpsRequest(clientId, version, out response);
            }
            return success;
        }
    }
}
