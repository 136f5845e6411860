/*
 * Sends the product information payload as JSON in an authenticated HTTPS POST. Construction
 * switches the authentication service to OAuth version 2 and requests auth headers, which may show
 * UI. Each request first checks internet access and a valid OAuth session, then fetches the
 * managed auth headers, flattens them to "name:value" strings and passes them with the endpoint
 * description to the resolved web response service. The caller gets true only for a 200 result;
 * the offline, missing-session, other-status and exception cases are logged and return false.
 */
using System;
using System.Net;
using System.Text;
using FisServiceIF.constants;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Authentication;
using Endpoint = Garmevo.Interface.Net.Endpoint;
using BasicHttpBindingTypeHeaders = Garmevo.Interface.Net.BasicHttpBindingTypeHeaders;
using BasicHttpBindingType = Garmevo.Interface.Net.BasicHttpBindingType;
using IWebResponse = Garmevo.Interface.Net.IWebResponse;
using IAuth = Intuit.Dalvevik.Quicken.Interface.App.IAuth;
using Newtonsoft.Json;
using UseCases.FISService.RequestObjects;
using WebResult = Garmevo.Interface.Net.WebResult;
using UseCases.FISService.Helper;

namespace UseCases.FISService
{
    public class FISClientService
    {
        public FISClientService()
        {
            try
            {
                // ShowUIAlways = true lets the header request show UI. Any failure in these steps
                // is only logged, so construction still completes.
                IAuthenticationServices authenticationServices = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString());
                authenticationServices.OAuthVersion = AuthenticationServices.OAuthAPIVersion.Version2;
                RequestAuthHeadersEventArgs eventArgs = new RequestAuthHeadersEventArgs() { ShowUIAlways = true };
                authenticationServices.RequestAuthHeaders(eventArgs);
            }

            catch (Exception ex)
            {

                IErrorReport erepService = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                erepService.LogData("FISClientService::FISClientService - Exception message" + ex.Message, logType.Error);

            }
        }

        /// <summary>
        /// Convert NameValueCollection of auth headers to a string[] for passing to webmethod
        /// </summary>
        /// <param name="authHeaderCollection"></param>
        /// <returns></returns>
        private string[] ConvertAuthHeadersToStringArray(WebHeaderCollection authHeaderCollection)
        {
            int count = authHeaderCollection.Count;
            string[] authHeaderArr = new string[count];

            for (int i = 0; i < count; i++)
            {
                string keyName = authHeaderCollection.GetKey(i);
                string[] keyValues = authHeaderCollection.GetValues(keyName);
                string keyValueString = "";

                // Multiple values are joined with commas, so a header X-A with values 1 and 2
                // becomes "X-A:1,2". A header with no values leaves a null entry, so the array
                // length still equals the header count.
                if (keyValues != null && keyValues.Length > 0)
                {
                    for (int j = 0; j < keyValues.Length; j++)
                    {
                        keyValueString += keyValues[j];
                        if (j != keyValues.Length - 1)
                        {
                            keyValueString += ",";
                        }
                    }

                    String authHeader = keyName + ":" + keyValueString;
                    authHeaderArr[i] = authHeader;
                }
            }
            return authHeaderArr;
        }

        /// <summary>
        /// Export product info (from ProductInformation.cs) to the FIS Client webmethod
        /// </summary>
        /// <returns></returns>
        public bool ExportProductInformationFISRequest(string billpayUsername)
        {
            // When this check is true, nothing is sent and false is returned without logging.
            if (IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").IsQBPDiscontinued())
                return false;

            bool webMethodCallSucceeded = true;
            try
            {
                ProductInformation productInformation = ProductInformation.Instance;
                // The payload is a shared singleton, so each call overwrites the user name left by
                // the previous one.
                productInformation.setBillPayUserName(billpayUsername);

                // Only the public instance property is serialized, giving
                // {"billpayUsername":"<name>"}; the static Instance is not included.
                String jsonString = JsonConvert.SerializeObject(productInformation);
                WebResult response = MakeHttpsRequest(FISEndPoints.Instance.ProductInformationEndPoint, FISClientConstants.HttpsMethod.Post, jsonString);                

                // Checked first because MakeHttpsRequest returns a result with only this flag set
                // when no OAuth session is valid.
                if (response.AuthHeaderMissing)
                {
                    String responseMessage = response.Response + " - AuthHeader is missing";
                    IErrorReport erepService = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                    erepService.LogData("FISClientService::ExportProductInformationRequest - Webmethod call didn't succeed and the failure response is:" + responseMessage, logType.Warning);
                    webMethodCallSucceeded = false;
                }               

                else if (response.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                     //successful post
                    return true;
                }
                else
                {
                    // Reached for every non-200 status, including the ConnectFailure status
                    // MakeHttpsRequest sets when there is no internet connection.
                    IErrorReport erepService = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                    erepService.LogData("FISClientService::ExportProductInformationRequest - Webmethod call did not succeed", logType.Error);
                    webMethodCallSucceeded = false;
                }
            }
            catch (Exception ex)
            {
                IErrorReport erepService = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                erepService.LogData("FISClientService::ExportProductInformationRequest - Exception message" + ex.Message, logType.Error);
                webMethodCallSucceeded = false;
            }
            return webMethodCallSucceeded;
        }

        /// <summary>
        /// The returned WebResult covers four cases: no internet (StatusCode ConnectFailure), no
        /// valid OAuth session (AuthHeaderMissing), the web service's own result, or, after a
        /// logged exception, whatever result was held at that point.
        /// </summary>
        private WebResult MakeHttpsRequest(String strEndPoint, FISClientConstants.HttpsMethod httpMethod = FISClientConstants.HttpsMethod.Post, String requestContent = "", String acceptHeader = "*/*")
        {
            WebResult webResult = new WebResult();

            try            
            {
                if (!IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString()).IsConnectedToInternet())
                {
                    webResult.StatusCode = WebExceptionStatus.ConnectFailure;
                    return webResult;
                }


                var oauth = IoC.Resolve<IOAuthServices>(typeof(IOAuthServices).ToString());

                 if (oauth == null || !oauth.IsSessionValid(false))
                 {
                     webResult.AuthHeaderMissing = true;
                     return webResult;
                 }


                // Method is the enum name upper-cased, so Post becomes "POST"; the timeout is
                // fixed at 30000.
                Endpoint eps = new Endpoint()
                {
                    Address = strEndPoint,
                    BasicHttpBinding = new BasicHttpBindingType
                    {
                        Method = httpMethod.ToString().ToUpper(),
                        Timeout = 30000,
                        Headers = new BasicHttpBindingTypeHeaders()
                        {
                            ContentType = "application/json",
                            Accept = acceptHeader,
                        }
                    }
                };

                WebHeaderCollection webHeader = null;                
                IAuthenticationServices authenticationServices = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString());
                authenticationServices.RequestAuthHeadersManaged(out webHeader, false, false, false);
                // A null header collection makes the conversion throw on Count, which the catch
                // below logs.
                eps.BasicHttpBinding.CustomHeaders = ConvertAuthHeadersToStringArray(webHeader);

                IWebResponse webResponse = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());

                // GET and DELETE go out without a body, and POST sends requestContent encoded as
                // UTF-8. Any other method leaves webResult as the empty one created at the start.
                switch (httpMethod)
                {
                    case FISClientConstants.HttpsMethod.Get:
                    case FISClientConstants.HttpsMethod.Delete:
                        webResult = webResponse.GetResponse(eps, false);
                        break;
                    case FISClientConstants.HttpsMethod.Post:
                        webResult = webResponse.GetPostResponse(eps, requestContent, Encoding.UTF8, false);
                        break;
                }
            }

            catch (Exception ex)
            {
                IErrorReport erepService = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                erepService.LogData("FISClientService::MakeHttpsRequest - Exception message" + ex.Message, logType.Error);
            }
            return webResult;
        }
    }
}
