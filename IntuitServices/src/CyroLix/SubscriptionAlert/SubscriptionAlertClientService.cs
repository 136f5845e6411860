/*
 * Keeps a static list of subscription alerts from the alerts service and picks one message to show
 * from it. A Get through ExportProductInformationAlertServiceRequest refills alertsData with
 * alerts created in the last 45 days. It then refreshes the static auto-renew and payment-health
 * flags through SubscriptionHealthCheckClientService. Any other method sends every held alert back
 * as dismissed. GetAlertMessage and IsSubscriptionAlertPresent combine that list, those flags and
 * the subscription's expired state and expiry date, so they depend on an earlier Get.
 * MakeHttpsRequest checks connectivity, permission, session and dataset ID before each call.
 * BuildRfmPlusUrl feeds an asynchronous page download.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Garmevo.Interface;
using Garmevo.Interface.GarmevoConfig;
using Garmevo.Interface.App;
using Garmevo.Interface.ErrorReport;
using Garmevo.Interface.Net;
using CyroLix.Authentication;
using CyroLix.SubscriptionAlert.Helper;
using CyroLix.SubscriptionAlert.RequestObjects;
using Newtonsoft.Json;
using CyroLix.SubscriptionAlert.ResponseObjects;
using System.Linq.Expressions;
using System.Globalization;
using Garmevo.Capabilities.Helper;
using Garmevo.Capabilities.App;
using CyroLix.SubscriptionHealthCheck;
using CyroLix.SubscriptionHealthCheck.ResponseObjects;

namespace CyroLix.SubscriptionAlert
{
    public class SubscriptionAlertClientConstants
    {
        /// <summary>
        /// Each value's name, upper-cased, is sent as the HTTP verb. MakeHttpsRequest routes Get
        /// and Delete to GetResponse, and Post and Put to GetPostResponse.
        /// </summary>
        public enum HttpsMethod
        {
            Get,
            Post,
            Put,
            Delete
        }
    }
    public class SubscriptionAlertClientService
    {
   
        #region private variables
        /// <summary>
        /// Shared by every instance and by the static alert methods, and only AutoRenew is read. It
        /// starts false and is overwritten after each Get whose health check reports success.
        /// </summary>
        public static Subscription SubscriptionHealthData = new Subscription { AutoRenew = false };
        /// <summary>
        /// Only PaymentMethodHealthy is read. It starts false, so payment counts as unhealthy until
        /// a health check succeeds.
        /// </summary>
        public static SubscriptionHealthCheckInfo SubscriptionHealthDataPayment = new SubscriptionHealthCheckInfo { PaymentMethodHealthy = false };
        /// <summary>
        /// Holds the alerts from the latest successful Get, already limited to those created 0 to
        /// 45 days ago. A successful Get replaces it and Clean empties it. Failed requests and
        /// dismiss requests leave it as it is.
        /// </summary>
        private static readonly List<Alert> alertsData = new List<Alert>();

        /// <summary>
        /// Alert types in priority order: when several alerts are held, the one with the lower
        /// index wins. AlertsType values are indices into this array, so change both together.
        /// </summary>
        private static readonly string[] prioritySequence =
        {
            "UPDATE_PAYMENT_AFTER_EXPIRY","UPDATE_PAYMENT_MISSING_OR_INVALID","TURN_ON_AR_0_DAYS_TO_EXPIRE","TURN_ON_AR_15_DAYS_TO_EXPIRE",
            "TURN_ON_AR_30_DAYS_TO_EXPIRE","AUTO_RENEW_NOTIFICATION_30_DAYS","TURN_ON_AR_45_DAYS_TO_EXPIRE"
        };

        private enum AlertsType
        {
            UpdatePaymentAfterExpiry = 0,
            UpdatePaymentMissingOrInvalid = 1,
            TurnOnAr0DaysToExpire = 2,
            TurnOnAr15DaysToExpire = 3,
            TurnOnAr30DaysToExpire = 4,
            AutoRenewNotification30Days = 5,
            TurnOnAr45DaysToExpire = 6,
        }

        /// <summary>
        /// With auto-renew on, returns the alert earliest in prioritySequence that is after-expiry
        /// (only while the subscription is expired), missing-or-invalid payment (only while payment
        /// is unhealthy), or the 30-day notice.
        /// </summary>
        public static String displayMessageAutoRenewOn()
        {
            String returnValue = string.Empty;
            // Starts one past the last index, so the first qualifying alert always replaces it.
            // For example, the 30-day notice (index 5) followed by a missing-payment alert (index
            // 1), with payment unhealthy, moves best from 7 to 5 to 1, and the missing-payment
            // message is returned.
            int bestPriority = prioritySequence.Length;
            foreach (var item in alertsData)
            {
                // The expired state is read again for each alert, and it only gates the
                // after-expiry type.
                bool state = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth").IsSubscrStateExpired();
                if ((item.Type == prioritySequence[(int)AlertsType.UpdatePaymentAfterExpiry]&&state)
                                    || item.Type == prioritySequence[(int)AlertsType.UpdatePaymentMissingOrInvalid] 
                                    || item.Type == prioritySequence[(int)AlertsType.AutoRenewNotification30Days])
                {
                    // A missing-or-invalid alert is skipped while payment is healthy, so in that
                    // case the 30-day notice can win.
                    if (item.Type == prioritySequence[(int)AlertsType.UpdatePaymentMissingOrInvalid])
                    {
                        if (SubscriptionHealthDataPayment.PaymentMethodHealthy)
                            continue;
                    }
                    int priority = Array.IndexOf(prioritySequence, item.Type);
                    // The strict comparison keeps the first alert in list order when two alerts
                    // share a type. If no alert qualifies, the empty string is returned.
                    if (priority < bestPriority)
                    {
                        bestPriority = priority;
                        returnValue = item.Message;
                    }
                }
            }
            return returnValue;
        }
        /// <summary>
        /// Used when auto-renew is off. Any after-expiry alert wins outright, whatever the expired
        /// state. Otherwise the turn-on-auto-renew alerts are tried in priority order (0, 15, 30,
        /// then 45 days) and the first one found is returned. If the subscription is expired, none
        /// of them is shown and the result is empty. Missing-or-invalid alerts and 30-day notices
        /// are never returned here.
        /// </summary>
        public static String displayMessageAutoRenewOff()
        {
            String returnValue = string.Empty;

            #region foreach loop
            for (int i = 0; i < prioritySequence.Length; i++)
            {
                foreach (var item in alertsData)
                {
                    // This check does not depend on i, so it either returns on the first pass or
                    // finds nothing on every pass.
                    if (item.Type == prioritySequence[(int)AlertsType.UpdatePaymentAfterExpiry])
                    {
                        returnValue = item.Message;
                        return returnValue;
                    }
                }
                foreach (var item in alertsData)
                {
                    if (item.Type == prioritySequence[i])
                    {
                        switch (i)
                        {
                            case (int)AlertsType.UpdatePaymentAfterExpiry:
                            case (int)AlertsType.UpdatePaymentMissingOrInvalid:
                            case (int)AlertsType.AutoRenewNotification30Days:
                                // continue moves on to the next alert, since these types are not
                                // shown when auto-renew is off.
                                continue;

                            default:
                                // In this branch i is at least 2, so only the expired state
                                // decides. When expired, the message is dropped and scanning goes
                                // on, which ends in an empty result.
                                if (IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth").IsSubscrStateExpired() && i >= 2)
                                {
                                    returnValue = "";
                                }
                                else
                                {
                                    returnValue = item.Message;
                                    return returnValue;
                                }
                                break;
                        }
                    }
                }
            }
            #endregion

            return returnValue;
        }

        /// <summary>
        /// Get Alert Message To Display
        /// </summary>
        /// <returns></returns>
        public static String GetAlertMessage()
        {
            String returnValue = string.Empty;
            if (alertsData.Count > 0)
            {
                // Auto-renew on: the loop reaches indices 0, 1 and 5 and calls
                // displayMessageAutoRenewOn for each. That call ignores i, so the same scan of the
                // same data runs up to three times, and the first non-empty result is returned.
                if (SubscriptionHealthData.AutoRenew)
                {
                    #region foreach loop
                    for (int i = 0; i < prioritySequence.Length; i++)
                    {
                        switch (i)
                        {
                            case (int)AlertsType.UpdatePaymentAfterExpiry:
                            case (int)AlertsType.UpdatePaymentMissingOrInvalid:
                            case (int)AlertsType.AutoRenewNotification30Days:
                                returnValue = displayMessageAutoRenewOn();
                                if (!string.IsNullOrEmpty(returnValue))
                                    return returnValue;
                                break;
                            default:
                                break;
                        }
                    }
                    #endregion
                }
                else
                {
                    // Auto-renew off: the message comes from the priority walk in
                    // displayMessageAutoRenewOff.
                    returnValue = displayMessageAutoRenewOff();
                    if (!String.IsNullOrEmpty(returnValue))
                        return returnValue;
                }
            }
            // Empty when no alerts are held or no rule selects one.
            return returnValue;
        }

        /// <summary>
        ///Determine Alert is set based on the condition of auto-renew ON/OFF
        /// </summary>
        /// <returns></returns>
        public static bool IsSubscriptionAlertPresent()
        {
            if (alertsData.Count == 0)
                return false;

            // Outside the expiry window (45 days ahead to 30 days past), no alert is reported,
            // whatever the auto-renew state.
            bool rangeCheck = IsExpiryInAlertsRange();
            if (rangeCheck && SubscriptionHealthData.AutoRenew)
            {
                #region foreach loop
                bool state = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth").IsSubscrStateExpired();
                foreach (var item in alertsData)
                {
                    if ((item.Type == prioritySequence[(int)AlertsType.UpdatePaymentAfterExpiry] && state)
                        || item.Type == prioritySequence[(int)AlertsType.UpdatePaymentMissingOrInvalid]||item.Type == prioritySequence[(int)AlertsType.AutoRenewNotification30Days])
                    {
                        // Payment health splits these two types. A missing-or-invalid alert counts
                        // only while payment is unhealthy, and the 30-day notice only while it is
                        // healthy. displayMessageAutoRenewOn, by contrast, can pick the 30-day
                        // notice either way.
                        if (item.Type == prioritySequence[(int)AlertsType.UpdatePaymentMissingOrInvalid])
                        {
                            if (SubscriptionHealthDataPayment.PaymentMethodHealthy)
                                continue;
                        }
                        else if (item.Type == prioritySequence[(int)AlertsType.AutoRenewNotification30Days])
                        {
                            if (!SubscriptionHealthDataPayment.PaymentMethodHealthy)
                                continue;
                        }
                        return true;
                    }
                }
                // Auto-renew is on but no alert qualifies, so there is nothing to show.
                return false;
                #endregion
            }
            else
            {
                if (!rangeCheck)
                    return false;
            }
            // Reached only inside the window with auto-renew off. The list is non-empty here, so
            // this returns true even when displayMessageAutoRenewOff would give an empty message.
            return alertsData.Count > 0;
        }

        /// <summary>
        /// Determine Expiry date to be In Alerts Range
        /// </summary>
        /// <returns></returns>
        public static bool IsExpiryInAlertsRange()
        {
            string getExpiryDate = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth").GetSubscrExpiryDate() ;
            DateTime expiryConverted;
            string myformatStringExpiry = "MM-dd-yyyy";
            // The parse result is ignored. On failure, expiryConverted is DateTime.MinValue, the
            // difference falls far below -30, and the method returns false. A null provider means
            // the current culture is used.
            DateTime.TryParseExact(getExpiryDate, myformatStringExpiry, null, DateTimeStyles.None, out expiryConverted);

            // The parsed date is at midnight and Days truncates toward zero. So an expiry 45.8
            // days away counts as 45 (in range), and one 30.9 days past counts as -30 (in range).
            // The window is -30 to 45 inclusive.
            var differenceInDays = (expiryConverted - DateTime.Now).Days;
            return differenceInDays <= 45 && !(differenceInDays < -30);
        }

        /// <summary>
        /// Clean the Allerts
        /// </summary>
        public static void Clean()
        {
            // The list is static, so this affects every caller. GetAlertMessage then returns empty
            // and IsSubscriptionAlertPresent returns false until the next successful Get.
            alertsData.Clear();
        }
        #endregion

        #region constructor
        public SubscriptionAlertClientService()
        {
            // Asks the authentication service for headers once, under OAuth 2 with its UI allowed.
            // An exception here is logged and not rethrown, so construction still completes.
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
                logger.LogData("SubscriptionAlertClientService::SubscriptionAlertClientService - "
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
            // Produces one "name:value1,value2" entry per header, in collection order; for
            // example, a header with values a and b becomes "name:a,b". A header with no values
            // leaves a null entry at its index.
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
        /// Export the product Informationfrom the domain web method
        /// </summary>
        /// <returns></returns>
        public bool ExportProductInformationAlertServiceRequest(SubscriptionAlertClientConstants.HttpsMethod type = SubscriptionAlertClientConstants.HttpsMethod.Get)
        {
            bool requestSucceeded = true;
            string requestContent = "";
            try
            {
                string strEndPoint = SubscriptionAlertEndPoints.Instance.ProductInformationEndPoint;

                if (type == SubscriptionAlertClientConstants.HttpsMethod.Get)
                {
                    // Get asks only for subscription-group alerts that are not dismissed, and
                    // sends an empty body.
                    strEndPoint = strEndPoint + "?query=group=in=(SUBSCRIPTION);dismissed==false";
                }
                else
                {
                    // Any other method sends one entry per held alert, marking it dismissed by Id.
                    // With no alerts held, no entries are added.
                    AlertInformation info = new AlertInformation();
                    if (alertsData.Count > 0)
                    {
                        foreach (Alert item in alertsData)
                        {
                            AlertRequest request = new AlertRequest { IsDismissed = "true", Id = item.Id };
                            info.AlertRequests.Add(request);
                        }
                    }
                    requestContent = JsonConvert.SerializeObject(info);
                }

                WebResult webResult = MakeHttpsRequest(strEndPoint,
                                            type, requestContent);

                //Check for the result, response, and connection exceptions
                if (webResult.AuthHeaderMissing)
                {
                    // Authentication failure
                    IErrorReport logger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                    // MakeHttpsRequest reaches this branch for an invalid session, a null OAuth
                    // service or a zero dataset ID.
                    logger.LogData("SubscriptionAlertClientService::ExportProductInformationAlertServiceRequest - " +
                        "Webmethod call didn't succeed and the failure response is:" + webResult.Response, logType.ERROR);

                    requestSucceeded = false;
                }
                else if (webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    // Reached when StatusCode held the value of HttpStatusCode.OK (200). The
                    // ConnectFailure and UnknownError codes from MakeHttpsRequest's early exits
                    // never equal it, so they go to the failure branch.
                    if (type == SubscriptionAlertClientConstants.HttpsMethod.Get)
                    {
                        var alertData = JsonConvert.DeserializeObject<SubscriptionAlertResponse>(webResult.Response);
                        // The list is cleared only after a successful Get, so a failed Get keeps
                        // the previous alerts. A null body also leaves the list empty.
                        alertsData.Clear();
                        // If the response has no "resources" key, Alerts is null and no alerts
                        // are added.
                        if (alertData != null && alertData.Alerts != null && alertData.Alerts.Length != 0)
                        {
                            foreach (Alert item in alertData.Alerts)
                            {
                                // CreatedAt must match the format exactly, with T and Z as literal
                                // characters. A value with fractional seconds or an offset fails
                                // to parse, and that alert is dropped.
                                DateTime dateTime;
                                //Only add alerts created within the last 45 days
                                if (DateTime.TryParseExact(item.CreatedAt, "yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
                                {
                                    // Days truncates, so an alert 45.9 days old counts as 45 and
                                    // is kept. One created a day or more in the future gives a
                                    // negative count and is dropped.
                                    var differenceInDays = (DateTime.UtcNow - dateTime).Days;
                                    if (differenceInDays >= 0 && differenceInDays <= 45)
                                        alertsData.Add(item);
                                }
                            }
                        }
                    }
                }
                //Check for the result, response, and connection exceptions
                else
                {
                    IErrorReport logger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                    logger.LogData("SubscriptionAlertClientService::ExportProductInformationAlertServiceRequest - " +
                        "Webmethod call did not succeed", logType.MAJOR_ERROR);

                    requestSucceeded = false;
                }
                // After a Get that did not throw, the health check runs whatever the alert result
                // was, and the shared flags change only when it reports success. requestSucceeded
                // still reflects only the alert request. GetHealthCheck also succeeds when no
                // subscription matches the country, and then both flags become false from the new
                // instance's defaults.
                if (type == SubscriptionAlertClientConstants.HttpsMethod.Get)
                {
                    CyroLix.SubscriptionHealthCheck.SubscriptionHealthCheckClientService subscriptionHealthCheckClientService = new CyroLix.SubscriptionHealthCheck.SubscriptionHealthCheckClientService();
                    if (subscriptionHealthCheckClientService.GetHealthCheck())
                    {
                        SubscriptionHealthData.AutoRenew = subscriptionHealthCheckClientService.AutoRenew;
                        SubscriptionHealthDataPayment.PaymentMethodHealthy = subscriptionHealthCheckClientService.PaymentMethodHealthy;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception in building, sending or parsing is logged, and the method reports
                // failure.
                IErrorReport logger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                logger.LogData("SubscriptionAlertClientService::ExportProductInformationAlertServiceRequest - "
                + "Exception message" + e.Message, logType.MAJOR_ERROR);
                requestSucceeded = false;
            }
            return requestSucceeded;
        }

        /// <summary>
        /// Skunames depnds on RPM version
        /// </summary>
        /// <returns></returns>
        private string SkuName()
        {
            // Maps two SKU names to "starter" and two others to "hbr". Any other value, null
            // included, is returned unchanged.
            string skuName = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth").GetSkuName();
            if (skuName == "basic" ||
                skuName == "qnue")
            {
                skuName = "starter";
            }
            else if (skuName == "rpm" || skuName == "hab")
            {
                skuName = "hbr";
            }

            return skuName;
        }
        /// <summary>
        /// Covert the Expirydate to the unix format
        /// </summary>
        /// <returns></returns>
        private string UnixFormatExpiryDate()
        {
            string strExpiryDate = string.Empty;
            try
            {
                //Expecting format MM-dd-yyyy from the APIs
                strExpiryDate = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth").GetSubscrExpiryDate();
                DateTime expiryConverted;
                string myformatStringExpiry = "MM-dd-yyyy";
                // On a parse failure, expiryConverted is DateTime.MinValue, which gives a large
                // negative number rather than an empty string. Only an exception gives an empty
                // string.
                DateTime.TryParseExact(strExpiryDate, myformatStringExpiry, null, DateTimeStyles.None, out expiryConverted);

                DateTime epochExpiry = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // Counts whole seconds from the epoch; for example, an expiry one day after it
                // gives 86400. The subtraction ignores DateTimeKind, so the parsed midnight is
                // treated as UTC midnight. ToString uses the current culture.
                strExpiryDate = ((expiryConverted - epochExpiry).TotalSeconds).ToString();
            }
            catch (Exception)
            {
                strExpiryDate = string.Empty;
            }
            return strExpiryDate;
        }

        /// <summary>
        /// Build the RFM Plus URL by replacing the fields
        /// </summary>
        /// <returns></returns>
        private string BuildRfmPlusUrl()
        {
            string url = ConfigInfo.Instance.GetSubscriptionActivationURL();
            IAuth auth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");

            // SKU, YYYY and VV are placeholders replaced below. Replace acts on the whole string,
            // so the same tokens in the configured base URL would be replaced too.
            url += "/in-product/rfm/index.php?region=uswin&product=SKU&year=YYYY&ver=VV&utm_medium=qkn_rfm";

            // Every country other than "us" switches the region to cawin.
            if (auth.GetCountryName() != "us")
            {
                // uswin to cawin for 'ca' region
                url = url.Replace("uswin", "cawin");
            }

            string strExpiryDate = this.UnixFormatExpiryDate();

            // The expiry is appended unless UnixFormatExpiryDate hit an exception and returned an
            // empty string.
            if (!string.IsNullOrEmpty(strExpiryDate))
            {
                url += "&expirydate=";
                url += strExpiryDate;
            }

            url = url.Replace("SKU", this.SkuName());
            url = url.Replace("YYYY", auth.GetPatchVersion());

            // Only the first element of GetQWVersion's result is used as the version.
            string strVersion = auth.GetQWVersion()[0].ToString();
            url = url.Replace("VV", strVersion);
            return url;
        }

        /// <summary>
        /// Download the rfmplus html file
        /// </summary>
        public void DownloadRfmHtmlFile()
        {
            try
            {
                // Exceptions while building the URL or starting the download are logged. Outcomes
                // of the download itself go to DownloadRfmHtmlFileCompleted, whose body is empty,
                // so they are not reported.
                String strRfmDownloadUrl = BuildRfmPlusUrl();
                System.Net.WebClient client = new System.Net.WebClient();
                System.Uri uri = new System.Uri(strRfmDownloadUrl);
                client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(DownloadRfmHtmlFileCompleted);

                string strFilePath = UtilityClass.GetINETFolderPath();
                strFilePath += @"\Common\Localweb\Setup\rfmplus.htm";

                // Returns at once, and the file is written in the background under the INET
                // folder.
                client.DownloadFileAsync(uri, strFilePath);
            }
            catch (Exception e)
            {
                IErrorReport logger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                logger.LogData("SubscriptionAlertClientService::DownloadRfmHtmlFile - "
                + "Exception message" + e.Message, logType.MAJOR_ERROR);
            }
        }

        /// <summary>
        /// Call back that is called when the file is getting downloaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadRfmHtmlFileCompleted(Object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Helper method to initiate the https call to QCS service
        /// </summary>
        /// <param name="endPoint"></param>
        /// <param name="httpMethod"></param>
        /// <param name="requestContent"></param>
        /// <param name="acceptHeader"></param>
        /// <returns></returns>
        private WebResult MakeHttpsRequest(string strEndPoint, SubscriptionAlertClientConstants.HttpsMethod httpMethod = SubscriptionAlertClientConstants.HttpsMethod.Post,
                                                            string requestContent = "", string acceptHeader = "*/*")
        {
            // Returned as it stands from each early exit and after an exception, so callers see
            // its defaults unless a guard set StatusCode or AuthHeaderMissing.
            WebResult result = new WebResult();
            try
            {
                // The guards run in order: no internet gives ConnectFailure, QCS calls not allowed
                // gives UnknownError, and a null service or invalid session sets
                // AuthHeaderMissing. The first guard that fails ends the call.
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

                // Check for a valid session instead of only getting the oauth headers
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
                // The enum name, upper-cased, becomes the verb; for example, Get becomes GET.
                endpoint.BasicHttpBinding.Method = httpMethod.ToString().ToUpper();
                endpoint.BasicHttpBinding.Timeout = 30000;
                endpoint.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders();
                endpoint.BasicHttpBinding.Headers.ContentType = "application/json";
                endpoint.BasicHttpBinding.Headers.Accept = acceptHeader;

                ulong dataSet = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth").GetQCSDatasetID();

                // A zero dataset ID is reported as missing auth, so the caller logs an
                // authentication failure.
                if (dataSet == 0)
                {
                    result.AuthHeaderMissing = true;
                    return result;
                }
                else
                {
                    // The shared dataset ID is set only while it is still zero, so the first
                    // nonzero value seen is kept.
                    if (QCSDataSetID.GetQCSDataSetID() == 0)
                    {
                        QCSDataSetID.SetQCSDataSetID(dataSet);
                    }
                }

                WebHeaderCollection authHeaderCollection;

                IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices")
                    .RequestAuthHeadersManaged(out authHeaderCollection, false, false, false);

                // Set the class's flag to indicate this request has fetched authorization
                string[] strHeaders = ConvertAuthHeadersToStringArray(authHeaderCollection);
                endpoint.BasicHttpBinding.CustomHeaders = strHeaders;
                IWebResponse webRsp = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());

                switch (httpMethod)
                {
                    case SubscriptionAlertClientConstants.HttpsMethod.Get:
                    case SubscriptionAlertClientConstants.HttpsMethod.Delete:
                        result = webRsp.GetResponse(endpoint);
                        break;
                    case SubscriptionAlertClientConstants.HttpsMethod.Post:
                    case SubscriptionAlertClientConstants.HttpsMethod.Put:
                        // Post and Put send requestContent as the body, with compression turned
                        // off.
                        result = webRsp.GetPostResponse(endpoint, requestContent,enableCompression:false);
                        break;
                }
            }
            catch(Exception ex)
            {
                // The exception is logged and swallowed, and the caller gets the result as it
                // stood.
                IErrorReport logger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                logger.LogData("SubscriptionAlertClientService::MakeHttpsRequest - "
                + "Exception message" + ex.Message, logType.MAJOR_ERROR);
            }
            return result;
        }
    }
}
