/*
 * Talks to a subscription-alert web service. A Get request fetches the undismissed subscription
 * alerts into the static lstResources list, and any other method sends those same alert ids back
 * marked as dismissed. Both go through MakeHttpsRequest, which checks connectivity and session,
 * attaches the first auth header plus a dataset id header, and dispatches to the resolved
 * IWebResponse service. The static members then read the shared list to choose one message by
 * priority, report whether any alert is held, or empty it. Separately, downloadRFMHtmlFile builds
 * a region- and SKU-specific page URL and saves that page to a local file in the background.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface.Net;
using Intuit.Dalvevik.Quicken.Interface.QuickenConfig;
using Intuit.Dalvevik.Services.Authentication;
using UseCases.SubscriptionAlert.Helper;
using UseCases.SubscriptionAlert.ResponseObjects;
using APIVersion = Intuit.Dalvevik.Services.Authentication.AuthenticationServices.OAuthAPIVersion;

namespace UseCases.SubscriptionAlert
{
    public class SubscriptionAlertClientService
    {
        #region "Constructor"
        /// <summary>
        /// Reads the dataset id that MakeHttpsRequest later sends as a header, then sets the shared
        /// authentication service to OAuth1 and asks it for auth headers with ShowUIAlways set to
        /// true. Any failure is only logged; DatasetId then stays 0 and the instance is still
        /// returned.
        /// </summary>
        public SubscriptionAlertClientService()
        {
            try
            {
                IAuth authServices = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
                DatasetId = authServices.GetQCSDatasetID();
                IAuthenticationServices authentication = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                authentication.OAuthVersion = APIVersion.OAuth1;
                RequestAuthHeadersEventArgs args = new RequestAuthHeadersEventArgs() { ShowUIAlways = true };
                authentication.RequestAuthHeaders(args);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SubscriptionAlertClientService::SubscriptionAlertClientService - Exception message" + ex.Message, logType.LogTypeError);
            }
        }
        /// <summary>
        /// Skips all setup: DatasetId stays 0 and no auth headers are requested, so requests from
        /// this instance send a dataset id of 0.
        /// </summary>
        public SubscriptionAlertClientService(bool bFlag)
        {
        }
        #endregion
        /// <summary>
        /// Converts the returned authheaders to string arrays
        /// </summary>
        /// <param name="authHeaderCollection"></param>
        /// <returns></returns>
        private string[] ConvertAuthHeadersToStringArray(WebHeaderCollection authHeaderCollection)
        {
            // Produces one "key:value1,value2" string per header, in collection order; for
            // example, a header X with values a and b becomes "X:a,b". A header whose values are
            // null or empty leaves its slot null, so the array length always equals Count.
            int iLength = authHeaderCollection.Count;
            string[] strCustomHeaders = new string[iLength];
            for (int i = 0; i < iLength; i++)
            {
                string strKey = authHeaderCollection.GetKey(i);
                string[] strValues = authHeaderCollection.GetValues(strKey);
                string strCustomValue = "";
                if ((strValues != null) && (strValues.Length > 0))
                {
                    for (int j = 0; j < strValues.Length; j++)
                    {
                        strCustomValue += strValues[j];
                        // Adds the comma only between values, never after the last one.
                        if (j != strValues.Length - 1)
                        {
                            strCustomValue += ",";
                        }
                    }
                    string strValue = strKey + ":" + strCustomValue;
                    strCustomHeaders[i] = strValue;
                }
            }
            return strCustomHeaders;
        }
        /// <summary>
        /// Fetches the subscription alerts from the alert web service, or marks the fetched alerts as dismissed
        /// </summary>
        /// <returns>False if the request could not be authenticated or an exception occurred</returns>
        public bool ExportProductInformationAlertServiceRequest(SubscriptionAlertClientConstants.HttpsMethod type = SubscriptionAlertClientConstants.HttpsMethod.Get)
        {
            //Variable Declaration
            bool bRetVal = true;
            string strRequestContents = "";
            try
            {
                //Serialize JSON request object string
                string strEndPoint = SubscriptionAlertEndPoints.Instance.ProductInformationEndPoint;
                // The Get branch filters on the server to undismissed alerts of the SUBSCRIPTION
                // group and sends no body.
                if (type == SubscriptionAlertClientConstants.HttpsMethod.Get)
                {
                    strEndPoint = strEndPoint + "?query=group=in=(SUBSCRIPTION);dismissed==false";
                }
                else
                {
                    // Any other method sends a JSON body built from the shared AlertInformation
                    // singleton, with each alert now in lstResources marked isDismissed "true" by
                    // its id. When the list is empty, the singleton is serialized with whatever
                    // resources it already holds.
                    var objA = RequestObjects.AlertInformation.Instance;
                    if (lstResources.Count > 0)
                    {
                        var res = new List<RequestObjects.resource>();
                        for (int i = 0; i < lstResources.Count; i++)
                        {
                            var res1 = new RequestObjects.resource();
                            res1.isDismissed = "true";
                            res1.id = lstResources[i].id;
                            res.Add(res1);
                        }
                        objA.setResources(res);
                    }
                    strRequestContents = Newtonsoft.Json.JsonConvert.SerializeObject(objA);
                }
                WebResult webResult = MakeHttpsRequest(strEndPoint, type, strRequestContents, "*/*");
                // MakeHttpsRequest reports a missing session through AuthHeaderMissing rather than
                // through a status, so this is checked first; it logs a warning and makes the
                // result false.
                if (webResult.AuthHeaderMissing)
                {
                    string strErrorMessage = webResult.Response;
                    if (webResult.AuthHeaderMissing)
                    {
                        strErrorMessage += " - AuthHeader is missing";
                    }

                    IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SubscriptionAlertClientService::ExportProductInformationAlertServiceRequest - Webmethod call didn't succeed and the failure response is:" + webResult.Response, logType.LogTypeWarning);
                    bRetVal = false;
                }
                else if (webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    // StatusCode holds the HTTP status in a WebExceptionStatus field, hence the
                    // cast of HttpStatusCode.OK (200) above. Any other status, including
                    // ConnectFailure when offline, skips this block and reaches the final return
                    // with bRetVal still true.
                    if (type == SubscriptionAlertClientConstants.HttpsMethod.Get)
                    {
                        JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
                        SubscriptionAlertResponse result = Newtonsoft.Json.JsonConvert.DeserializeObject<SubscriptionAlertResponse>(webResult.Response);
                        // The list is cleared before it is filled, so a successful Get replaces
                        // earlier alerts instead of appending to them. If the response has no res
                        // array, the null access throws and the catch returns false.
                        lstResources.Clear();
                        if (result.res.Length > 0)
                        {
                            foreach (var resource in result.res)
                            {
                                lstResources.Add(resource);
                            }
                        }
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SubscriptionAlertClientService::ExportProductInformationAlertServiceRequest - Exception message" + ex.Message, logType.LogTypeError);
                bRetVal = false;
            }
            return bRetVal;
        }
        /// <summary>
        /// Maps the SKU name from IAuth to the value the page URL uses: "basic" and "qnue" become
        /// "starter", "rpm" and "hab" become "hbr", and any other name passes through unchanged.
        /// </summary>
        private string SkuName()
        {
            IAuth authServices = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
            string sku = authServices.GetSkuName();
            if (sku == "basic" || sku == "qnue")
            {
                sku = "starter";
            }
            if (sku == "rpm" || sku == "hab")
            {
                sku = "hbr";
            }
            return sku;
        }
        /// <summary>
        /// Builds the page URL from the configured base by filling the SKU, YYYY and VV
        /// placeholders. For any country other than "us", "/canada" is inserted before the path and
        /// the region becomes cawin. For example, with country "ca" the URL ends in
        /// "/canada/in-product/rfm/index.php?region=cawin&amp;product=...". YYYY takes the patch
        /// version string and VV the first element of GetQWVersion.
        /// </summary>
        private string buildRfmPlusURL()
        {
            string url = ConfigInfo.Instance.GetRfmPlusUrl();
            IAuth authServices = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
            if (authServices.GetCountryName() != "us")
            {
                url += "/canada";
            }
            url += "/in-product/rfm/index.php?region=uswin&product=SKU&year=YYYY&ver=VV";
            if (authServices.GetCountryName() != "us")
            {
                url = url.Replace("uswin", "cawin");
            }
            url = url.Replace("SKU", SkuName());
            url = url.Replace("YYYY", authServices.GetPatchVersion());
            int[] QWVersion = authServices.GetQWVersion();
            string major = QWVersion[0].ToString();
            url = url.Replace("VV", major);
            return url;

        }
        /// <summary>
        /// Starts an asynchronous download of the page to rfmplus.htm under the common application
        /// data folder and returns at once. The catch covers only setup errors such as a malformed
        /// URL; a failure of the transfer itself is reported through the completed event's
        /// AsyncCompletedEventArgs, not here.
        /// </summary>
        public void downloadRFMHtmlFile()
        {
            try
            {
                String urlString = buildRfmPlusURL();
                var client = new WebClient();
                var uri = new Uri(urlString);
                client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(downloadRFMHtmlFileCompleted);
                string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                folder += "\\Quicken\\Inet\\Common\\Localweb\\Setup\\rfmplus.htm";
                client.DownloadFileAsync(uri, folder);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SubscriptionAlertClientService::downloadRFMHtmlFile - Exception message" + ex.Message, logType.LogTypeError);
            }
        }
        private void downloadRFMHtmlFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Supporting method for Make https request, this will call the IWebResponse and fetches the response
        /// </summary>
        /// <param name="strEndPoint"></param>
        /// <param name="requestContent"></param>
        /// <returns></returns>
        private WebResult MakeHttpsRequest(string strEndPoint, SubscriptionAlertClientConstants.HttpsMethod httpMethod = SubscriptionAlertClientConstants.HttpsMethod.Post, string requestContent = "", string acceptHeader = "*/*")
        {

            // Starts as an empty result, which is what the caller gets back when an exception is
            // logged below.
            WebResult webResult = new WebResult();
            //Variable Declaration
            IAuthenticationServices authService = null;
            IOAuthServices oAuthManaged = null;

            try
            {
                IAuthenticationServices authServices = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                // When offline, the method reports ConnectFailure without making any request.
                if (!authServices.IsConnectedToInternet())
                {
                    webResult.StatusCode = WebExceptionStatus.ConnectFailure;
                    return webResult;
                }
                oAuthManaged = IoC.Resolve<IOAuthServices>("Intuit.Dalvevik.Services.Authentication.IOAuthServices");

                // If no session exists don't call hercules at all
                // (would reject request w/ 401 'missing auth header' otherwise)
                if (oAuthManaged == null || !oAuthManaged.IsSessionValid())
                {
                    webResult.AuthHeaderMissing = true;
                    return webResult;
                }

                //Create Endpoint
                Endpoint endPoint = new Endpoint();
                endPoint.Address = strEndPoint;

                //Create endpoint headers
                BasicHttpBindingType httpBinding = new BasicHttpBindingType();
                // The enum name becomes the HTTP verb; for example, Put gives "PUT".
                httpBinding.Method = httpMethod.ToString().ToUpper();
                httpBinding.Timeout = 30000;


                BasicHttpBindingTypeHeaders binHeaders = new BasicHttpBindingTypeHeaders();
                binHeaders.ContentType = "application/json";
                binHeaders.Accept = acceptHeader;

                httpBinding.Headers = binHeaders;
                endPoint.BasicHttpBinding = httpBinding;

                //Get the custom headers
                authService = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");


                // Only the first converted auth header is sent, together with the dataset id
                // header. An empty header collection makes customAuthHeaders[0] throw, and the
                // catch then returns the empty result.
                authService.RequestAuthHeadersManaged(out WebHeaderCollection authHeaderCollection, false);
                string[] customAuthHeaders = ConvertAuthHeadersToStringArray(authHeaderCollection);

                //Set endpoint binding custom headers
                endPoint.BasicHttpBinding.CustomHeaders = new string[] { customAuthHeaders[0], "qcs-dataset-id: " + DatasetId };

                //Create hercules instance and fetch response
                var herculesService = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());

                // Get and Delete go through GetResponse with no body and rely on the verb set in
                // the binding; Post and Put send requestContent, encoded as UTF-8, through
                // GetPostResponse.
                switch (httpMethod)
                {
                    case SubscriptionAlertClientConstants.HttpsMethod.Get:
                    case SubscriptionAlertClientConstants.HttpsMethod.Delete:
                        webResult = herculesService.GetResponse(endPoint, false);
                        break;
                    case SubscriptionAlertClientConstants.HttpsMethod.Post:
                    case SubscriptionAlertClientConstants.HttpsMethod.Put:
                        webResult = herculesService.GetPostResponse(endPoint, requestContent, Encoding.UTF8, false);
                        break;
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("SubscriptionAlertClientService::MakeHttpsRequest - Exception message" + ex.Message, logType.LogTypeError);
            }

            return webResult;
        }
        #region "Public Methods"

        /// <summary>
        /// Dataset id read in the constructor and sent as the qcs-dataset-id header on each
        /// request.
        /// </summary>
        public ulong DatasetId
        {
            get; set;
        }

        /// <summary>
        /// Static, so one alert list is shared by every instance and by the static methods below. A
        /// Get fills it, and the dismiss request, DisplayMessage and IsSubscribtionAlertPresent
        /// read it.
        /// </summary>
        public static List<resources> lstResources = new List<resources>();
        /// <summary>
        /// Alert types in the order DisplayMessage prefers them; the first entry has the highest
        /// priority.
        /// </summary>
        public static readonly string[] prioritySequence = { "TURN_ON_AR_0_DAYS_TO_EXPIRE", "TURN_ON_AR_15_DAYS_TO_EXPIRE", "TURN_ON_AR_30_DAYS_TO_EXPIRE", "AUTO_RENEW_NOTIFICATION_30_DAYS", "TURN_ON_AR_45_DAYS_TO_EXPIRE", "UPDATE_PAYMENT_AFTER_EXPIRY" };

        /// <summary>
        /// Scans by priority first and by list position second, so the highest-priority type
        /// present wins wherever it sits in the list. For example, with alerts of types
        /// UPDATE_PAYMENT_AFTER_EXPIRY and TURN_ON_AR_15_DAYS_TO_EXPIRE, the second alert's message
        /// is returned. Returns an empty string when the list is empty or holds only types that are
        /// not in prioritySequence.
        /// </summary>
        public static string DisplayMessage()
        {
            string message = "";
            if (lstResources.Count > 0)
            {
                for (int j = 0; j < prioritySequence.Length; j++)
                {
                    for (int ls = 0; ls < lstResources.Count; ls++)
                    {
                        if (lstResources[ls].type == prioritySequence[j])
                        {
                            message = lstResources[ls].message;
                            return message;
                        }
                    }
                }
            }
            return message;
        }
        /// <summary>
        /// True for any held alert, including types outside prioritySequence, so it can be true
        /// while DisplayMessage returns an empty string.
        /// </summary>
        public static bool IsSubscribtionAlertPresent()
        {
            if (lstResources.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Empties the shared list; IsSubscribtionAlertPresent then returns false and
        /// DisplayMessage an empty string until another Get refills it.
        /// </summary>
        public static void Clean()
        {
            lstResources.Clear();
        }

        #endregion
    }
}
