/*
 * Fetches the client configuration for one client type from the server's client-configurations
 * endpoint and parses the JSON body into a ClientConfigResponse. GetClientConfigInternal checks
 * internet access, and for user-specific requests a valid OAuth session, before it calls out.
 * GetClientConfigEndpoint builds the GET request and adds the auth header token when the request
 * is user-specific. When offline or without a session it returns an empty response. A non-OK
 * status, or a logged exception, gives null.
 */
using System;
using System.Net;
using EvmeFen.ClientConfig.Model;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;
using Newtonsoft.Json;

namespace EvmeFen.ClientConfig.RestClient
{
    public class ClientConfigRestClient
    {
        /// <summary>
        /// Gets the client configuration internal.
        /// </summary>
        /// <returns>The client configuration.</returns>
        /// <param name="clientType"></param>
        /// <param name="userSpecific"></param>
        public static ClientConfigResponse GetClientConfigInternal(string clientType, bool userSpecific) 
        {
            try
            {

                var authServices = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                // The OAuth version is set before the connectivity check and before
                // GetClientConfigEndpoint resolves the authentication service again for the base
                // URL.
                authServices.OAuthVersion = AuthenticationServices.OAuthAPIVersion.V1;

                if (!authServices.IsConnectedToInternet())
                {
                    // An empty response, not null, comes back here. ClientConfigHelper caches it
                    // and IsClientConfigDownloaded then reports true, so no new fetch happens for
                    // that type until a reset.
                    return new ClientConfigResponse();
                }

                if (userSpecific)
                {
                    var oAuthServices = IoC.Resolve<IOAuthServices>("Intuit.Dalvevik.Services.Authentication.IOAuthServices");

                    // Connectivity is checked a second time together with the session.
                    if (oAuthServices == null || !oAuthServices.IsSessionValid() || !authServices.IsConnectedToInternet())
                    {
                        return new ClientConfigResponse();
                    }
                }

                // Get the appropriate implementation of IWebResponse via IoC.
                var webResponse = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());

                WebResult webResult = webResponse.GetResponse(GetClientConfigEndpoint(clientType, userSpecific), false);

                // Only 200 counts as success. Any other status falls through to null, and
                // ClientConfigHelper caches that null under the key, so the type is not fetched
                // again until a reset.
                if ((int)webResult.StatusCode == (int)HttpStatusCode.OK)
                {
                    // When the body has no "resources" property, ConfigCollection stays the empty
                    // list set by the constructor.
                    ClientConfigResponse clientConfigResponse = JsonConvert.DeserializeObject<ClientConfigResponse>(webResult.Response);
                    return clientConfigResponse;
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData($"Exception while getting client config: {ex}", logType.Error);
            }

            return null;
        }

        /// <summary>
        /// Gets the client configuration endpoint.
        /// </summary>
        /// <returns>The client configuration endpoint.</returns>
        /// <param name="clientType"></param>
        /// <param name="userSpecific"></param>
        static Endpoint GetClientConfigEndpoint(string clientType, bool userSpecific)
        {
            var authServices = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");

            var serverBaseURL = authServices.GetIUSServerBaseURL();
            // clientType is inserted into the query as it stands. For example, "WINDOWS" gives
            // base + "/client-configurations?query=(clientType==WINDOWS)".
            var endpoint = serverBaseURL + "/client-configurations?query=(clientType==" + clientType + ")";

            var ep = new Endpoint
            {
                Address = endpoint,
                BasicHttpBinding = new BasicHttpBindingType
                {
                    Method = "GET",
                    Timeout = 30000,
                    Headers = new BasicHttpBindingTypeHeaders
                    {
                        ContentType = "application/json",
                        Accept = "application/json"
                    }
                }
            };

            if (userSpecific)
            {
                var oAuthServices = IoC.Resolve<IOAuthServices>("Intuit.Dalvevik.Services.Authentication.IOAuthServices");
                // The token object's ToString text is sent as the only custom header, and only for
                // user-specific requests.
                ep.BasicHttpBinding.CustomHeaders = new string[] { oAuthServices.GetAuthHeaderToken().ToString() };
            }

            return ep;
        }
    }
}
