/*
 * Exchanges a data file password with a remote key recovery service. Register sends the password
 * to get back a key recovery block, and Retrieve and PrimitiveRetrieve send a block or an
 * encrypted password to get the password back. All three build the endpoint from the
 * authentication service's base URL and a feature-configured path, and send a JSON body through
 * MakeHttpsRequest. MakeHttpsRequest issues an authenticated POST and swallows errors. Non-200
 * replies go to ShowError unless the caller asks for silence, every call ends by recording a
 * tracking event, and the two retrieve methods then unregister the OAuth service from IoC.
 */
using EvmeFen.Common.RestClient;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using System;
using Newtonsoft.Json;
using System.Windows;
using EvmeFen.Common.Resources;
using CyroLix.Authentication;
using System.Net;
using System.Text;

namespace EvmeFen.PasswordResetHandler.Helper.PasswordKey
{
    class PasswordKeyRestClient
    {
        /// <summary>
        /// HttpStatusCode has no named member for 429, so the number is kept here.
        /// </summary>
        private const int TooManyRequestsStatusCode = 429;

        /// <summary>
        /// Returns an empty string on any failure; a null web result skips the error dialog but is
        /// still tracked.
        /// </summary>
        public string Register(string dataFilePassword, string authToken, bool bSilent)
        {
            string keyRecoveryBlock = "";
            // The tracking string grows as the call proceeds, for example the shared prefix, then
            // ";Action:Register;", then "Status:Success;StatusCode:" and the status code's text.
            string strTrack = PasswordResetHelper.Instance.StrTracking + ";Action:Register;";
            // The base URL and the configured path are joined with no separator, so the configured
            // value must carry any slash it needs.
            string strEndPoint = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString()).GetIUSServerBaseURL() +
                                Properties.Features.Default["KeyRecoveryBuildEndPoint"];
            var kmsDFP = new KmsDataFilePassword
            {
                data = dataFilePassword
            };
            // The body is the serialized KmsDataFilePassword object, whose data member holds the
            // plain password.
            string content = JsonConvert.SerializeObject(kmsDFP);
            WebResult webResult = MakeHttpsRequest(authToken, content, strEndPoint);
            if (webResult != null)
            {
                // Both sides are cast to int, so the check is a plain numeric match against 200.
                if ((int)webResult.StatusCode == (int)System.Net.HttpStatusCode.OK)
                {
                    // Only 200 is accepted; a body lacking the key gives a null block.
                    KmsKeyRecoveryBlock response = JsonConvert.DeserializeObject<KmsKeyRecoveryBlock>(webResult.Response);
                    keyRecoveryBlock = response.KeyRecoveryBlock;
                    strTrack = strTrack + "Status:Success;" + "StatusCode:" + webResult.StatusCode.ToString();
                }
                else
                {
                    if (!bSilent)
                    {
                        // The dialog is shown before the event is tracked, and with bSilent set
                        // the failure is only tracked.
                        ShowError(webResult);
                    }
                    strTrack = strTrack + "Status:Failed;" + "StatusCode:" + webResult.StatusCode.ToString();
                }
            }
            // Tracking runs on every path. When webResult is null, no Status or StatusCode part is
            // appended.
            Utility.TrackEvent(strTrack);
            return keyRecoveryBlock;
        }

        /// <summary>
        /// Returns an empty string on failure. The OAuth registration is removed afterwards whether
        /// or not the call succeeded.
        /// </summary>
        public string Retrieve(string keyRecoveryBlock, string authToken, bool bSilent)
        {
            string dataFilePassword = "";
            string strTrack = PasswordResetHelper.Instance.StrTracking + ";Action:Retrieve;";
            // The same base URL lookup as Register, but with the KeyRecoveryRetrieveEndPoint path.
            string strEndPoint = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString()).GetIUSServerBaseURL() +
                                Properties.Features.Default["KeyRecoveryRetrieveEndPoint"];
            var kmsKeyRecoveryBlock = new KmsKeyRecoveryBlock
            {
                KeyRecoveryBlock = keyRecoveryBlock
            };
            // The request body wraps the block in a KmsKeyRecoveryBlock, the same type Register
            // deserializes its reply into.
            string content = JsonConvert.SerializeObject(kmsKeyRecoveryBlock);
            WebResult webResult = MakeHttpsRequest(authToken, content, strEndPoint);
            if (webResult != null)
            {
                if ((int)webResult.StatusCode == (int)System.Net.HttpStatusCode.OK)
                {
                    // A success reply is read as a KmsDataFilePassword, and its data member
                    // becomes the return value.
                    KmsDataFilePassword response = JsonConvert.DeserializeObject<KmsDataFilePassword>(webResult.Response);
                    dataFilePassword = response.data;
                    strTrack = strTrack + "Status:Success;" + "StatusCode:" + webResult.StatusCode.ToString();
                }
                else
                {
                    if (!bSilent)
                    {
                        ShowError(webResult);
                    }
                    strTrack = strTrack + "Status:Failed;" + "StatusCode:" + webResult.StatusCode.ToString();
                }
            }
            Utility.TrackEvent(strTrack);
            // The OAuth registration is removed after tracking on every path, including failures.
            // Register does not do this.
            IoC.UnRegister<IOAuthServices>(typeof(IOAuthServices).ToString());
            return dataFilePassword;
        }

        /// <summary>
        /// Same flow as Retrieve, but sends an encrypted password in the "data" field in place of a
        /// recovery block.
        /// </summary>
        public string PrimitiveRetrieve(string encrypteddataFilePassword, string authToken, bool bSilent)
        {
            string dataFilePassword = "";
            string strTrack = PasswordResetHelper.Instance.StrTracking + ";Action:PrimitiveRetrieve;";
            // The same base URL lookup with the KeyRecoveryPrimitiveRetrieveEndPoint path.
            string strEndPoint = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString()).GetIUSServerBaseURL() +
                                Properties.Features.Default["KeyRecoveryPrimitiveRetrieveEndPoint"];
            var KmsDFP = new KmsDataFilePassword
            {
                data = encrypteddataFilePassword
            };
            string content = JsonConvert.SerializeObject(KmsDFP);
            WebResult webResult = MakeHttpsRequest(authToken, content, strEndPoint);
            if (webResult != null)
            {
                if ((int)webResult.StatusCode == (int)System.Net.HttpStatusCode.OK)
                {
                    // The reply uses the same KmsDataFilePassword shape as the request, with data
                    // now holding the recovered password.
                    KmsDataFilePassword response = JsonConvert.DeserializeObject<KmsDataFilePassword>(webResult.Response);
                    dataFilePassword = response.data;
                    strTrack = strTrack + "Status:Success;" + "StatusCode:" + webResult.StatusCode.ToString();
                }
                else
                {
                    if (!bSilent)
                    {
                        ShowError(webResult);
                    }
                    strTrack = strTrack + "Status:Failed;" + "StatusCode:" + webResult.StatusCode.ToString();
                }
            }
            Utility.TrackEvent(strTrack);
            // As in Retrieve, the IOAuthServices registration is dropped whatever the outcome.
            IoC.UnRegister<IOAuthServices>(typeof(IOAuthServices).ToString());
            return dataFilePassword;
        }

        /// <summary>
        /// Always returns a WebResult, never null; on failure or a missing header it is a default,
        /// unpopulated instance.
        /// </summary>
        public static WebResult MakeHttpsRequest(string authToken, string content, string strEndPoint)
        {
            // This instance is returned untouched when an exception is caught or when no auth
            // headers were set.
            WebResult webResult = new WebResult();
            try
            {

                // The method is fixed to POST. Its name upper-cased, "POST", is what the binding's
                // Method gets.
                HttpsMethod method = HttpsMethod.Post;
                //Register the Endpoint with the QDataFileKeyRecovery endpoint service
                Endpoint endpoint = new Endpoint()
                {
                    Address = strEndPoint,
                    BasicHttpBinding = new BasicHttpBindingType()
                    {
                        Method = method.ToString().ToUpper(),
                        Timeout = 30000,
                        Headers = new BasicHttpBindingTypeHeaders()
                        {
                            ContentType = "application/json",
                        }
                    }
                };
                // Without a caller token the OAuth session headers are used, and only if the
                // session is valid; otherwise no headers are set.
                if (string.IsNullOrEmpty(authToken))
                {
                    // The OAuth service is resolved from IoC only on this path, so an empty
                    // authToken depends on it still being registered.
                    IOAuthServices _oauthServices = IoC.Resolve<IOAuthServices>(typeof(IOAuthServices).ToString());
                    if (_oauthServices.IsSessionValid(true))
                    {
                        endpoint.BasicHttpBinding.CustomHeaders = _oauthServices.GetAllHeaderTokens();
                    }
                }
                else
                {
                    WebHeaderCollection headerNameValue = new WebHeaderCollection();
                    // The token is used as the Authorization value exactly as passed, so the
                    // caller must include any scheme prefix.
                    headerNameValue.Add("Authorization", authToken);
                    IAuthenticationServices _authenticationServices = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString());
                    // The header collection is turned into the string-array form CustomHeaders
                    // takes by the authentication service.
                    endpoint.BasicHttpBinding.CustomHeaders = _authenticationServices.ConvertAuthHeadersToStringArray(headerNameValue);
                }
               
                // No request is sent without auth headers; the missing header is only logged.
                if (endpoint.BasicHttpBinding.CustomHeadersList.Count > 0)
                {
                    IWebResponse webResponse = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
                    // Only a POST branch exists. Any other method would send nothing and return
                    // the default result.
                    if (method == HttpsMethod.Post)
                    {
                        // The JSON content is sent UTF-8 encoded, and the reply replaces the
                        // default WebResult.
                        webResult = webResponse.GetPostResponse(endpoint, content, Encoding.UTF8, false);
                    }
                }
                else
                {
                    // A missing header is logged but not thrown, so the caller gets the default
                    // result and treats it like any other failed status.
                    IErrorReport errorReport = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                    errorReport.LogData("PasswordKeyRestClient::MakeHttpsRequest - Auth Header is missing",
                        logType.Error);
                }
            }
            catch (Exception excp)
            {
                // Failures in resolving services, building headers or sending are all caught here.
                // Only the exception message is logged.
                IErrorReport errorReport = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                errorReport.LogData("PasswordKeyRestClient::MakeHttpsRequest - Exception message" + excp.Message,
                    logType.Error);
            }
            return webResult;
        }

        /// <summary>
        /// Maps 401 and 429 to specific messages; every other status gets the generic one. Always
        /// logs the result.
        /// </summary>
        void ShowError(WebResult webResult)
        {
            // The status code is cast to int so that 429, which has no HttpStatusCode case name
            // here, can sit beside the enum cases.
            switch ((int)webResult.StatusCode)
            {
                case (int)System.Net.HttpStatusCode.Unauthorized:
                    UserMessage.GenericMessageBoxHelper.ShowMessage(FeaturesCommon.PasswordRecoveryUnauthorized);
                    break;
                // A 429 reply gets the too-many-attempts message. Any status not listed falls to
                // the generic unknown message.
                case TooManyRequestsStatusCode:
                    UserMessage.GenericMessageBoxHelper.ShowMessage(FeaturesCommon.PasswordRecoveryTooManyAttempts);
                    break;
                default:
                    UserMessage.GenericMessageBoxHelper.ShowMessage(FeaturesCommon.PasswordRecoveryUnknown);
                    break;
            }

            // Logging comes after the message call for every status, and records the whole
            // WebResult through its ToString.
            IErrorReport errorReport = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
            errorReport.LogData("PasswordResetHandler::ShowError - " + webResult.ToString(),
                logType.Error);
        }
    }
}
