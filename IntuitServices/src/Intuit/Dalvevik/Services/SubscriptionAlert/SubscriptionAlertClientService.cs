/////////////////////////////////////////////////////////////////////////////////
//
// <summary>
// This file defines the client to make webmethod calls to the product alerts QCG.
// </summary>
/////////////////////////////////////////////////////////////////////////////////
namespace Intuit.Dalvevik.Services.SubscriptionAlert
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Net;
    using System.Text;
    using Intuit.Dalvevik.Quicken.Capabilities.App;
    using Intuit.Dalvevik.Quicken.Interface;
    using Intuit.Dalvevik.Quicken.Interface.App;
    using Garmevo.Interface.App;
    using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
    using Garmevo.Interface.Net;
    using Garmevo.Interface.GarmevoConfig;
    using Intuit.Dalvevik.Services.Authentication;
    using CyroLix.Authentication;
    using Intuit.Dalvevik.Services.SubscriptionAlert.Helper;
    using Intuit.Dalvevik.Services.SubscriptionAlert.RequestObjects;
    using Intuit.Dalvevik.Services.SubscriptionAlert.ResponseObjects;
    using Intuit.Dalvevik.Services.SubscriptionHealthCheck;
    using Intuit.Dalvevik.Services.SubscriptionHealthCheck.ResponseObjects;
    using Newtonsoft.Json;

    /// <summary>
    /// Web method request calls to products alert QCG.
    /// </summary>
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2118:NoFilesWithoutAttribute", Justification = "Reviewed. Suppression is OK here.")]
    public class SubscriptionAlertClientService
    {
        /// <summary>
        /// Gets or sets subscriptionHealthData details.
        /// </summary>
        public static Subscription SubscriptionHealthData = new Subscription() { AutoRenew = false };

        /// <summary>
        ///  Gets or sets Payment method healthy details.
        /// </summary>
        public static SubscriptionHealthCheckInfo SubscriptionHealthDataPayment = new SubscriptionHealthCheckInfo() { PaymentMethodHealthy = false };

        /// <summary>
        /// Holds the list of alerts as provided by the quicken product alerts QCG API calls.
        /// </summary>
        private static readonly List<Alert> alertsData = new List<Alert>();

        /// <summary>
        /// The alert priority sequence as provided by the XD.
        /// </summary>
        private static readonly string[] prioritySequence = new string[]
        {
                                                           "UPDATE_PAYMENT_AFTER_EXPIRY", // When the Auto Renew is on.
                                                           "UPDATE_PAYMENT_MISSING_OR_INVALID", // When the Auto Renew is on.
                                                           "TURN_ON_AR_0_DAYS_TO_EXPIRE", // When the Auto Renew is off.
                                                           "TURN_ON_AR_15_DAYS_TO_EXPIRE", // When the Auto Renew is off.
                                                           "TURN_ON_AR_30_DAYS_TO_EXPIRE", // When the Auto Renew is off.
                                                           "AUTO_RENEW_NOTIFICATION_30_DAYS", // When the Auto Renew is on.
                                                           "TURN_ON_AR_45_DAYS_TO_EXPIRE" // When the Auto Renew is off.
        };

        /// <summary>
        ///     Takes alert priority and based on the AutoRenew value in SubscriptionHealthData returns display message
        /// </summary>
        /// <returns>
        ///     return type displayMessage
        /// </returns>
        public static string displayMessageAutoRenewOn()
        {
            // The returned message comes from the alert that passes the filters below and has
            // the earliest entry in prioritySequence, whatever its position in the list.
            string displayMessage = string.Empty;
            int bestPriority = prioritySequence.Length;
            foreach (Alert alert in alertsData)
            {
                // The expiry state is resolved once per alert. Only the
                // UPDATE_PAYMENT_AFTER_EXPIRY check depends on it.
                bool isSubscriptionStateExpired = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth").IsSubscrStateExpired();

                // Only the three alert types that apply when Auto Renew is on can qualify here.
                // UPDATE_PAYMENT_AFTER_EXPIRY also requires the subscription state to be expired.
                if ((alert.Type == prioritySequence[(int)AlertsType.UpdatePaymentAfterExpiry] && isSubscriptionStateExpired) ||
                   (alert.Type == prioritySequence[(int)AlertsType.UpdatePaymentMissingOrInvalid]) ||
                   (alert.Type == prioritySequence[(int)AlertsType.AutoRenewNotification30Days]))
                {
                    // A missing-or-invalid payment alert is skipped while the payment method is
                    // healthy. The other two qualifying types are never suppressed here.
                    if (!(alert.Type == prioritySequence[(int)AlertsType.UpdatePaymentMissingOrInvalid] && SubscriptionHealthDataPayment.PaymentMethodHealthy))
                    {
                        int priority = Array.IndexOf(prioritySequence, alert.Type);
                        if (priority < bestPriority)
                        {
                            bestPriority = priority;
                            displayMessage = alert.Message;
                        }
                    }
                }
            }

            // An empty string means no alert applies, for example when the list is empty or every
            // alert was filtered out.
            return displayMessage;
        }

        /// <summary>
        ///     Takes alert priority and based on the AutoRenew value in SubscriptionHealthData returns display message
        /// </summary>
        /// <returns>
        ///     return type displayMessage
        /// </returns>
        public static string displayMessageAutoRenewOff()
        {
            string displayMessage = string.Empty;
            // The outer loop walks prioritySequence, so the returned message belongs to the
            // highest-priority type present, not the first alert in the list.
            for (var i = 0; i < prioritySequence.Length; i++)
            {
                // An UPDATE_PAYMENT_AFTER_EXPIRY alert wins outright whenever one is cached. It is
                // checked on every pass but can only return on the first.
                foreach (Alert alert in alertsData)
                {
                    if (alert.Type == prioritySequence[(int)AlertsType.UpdatePaymentAfterExpiry])
                    {
                        displayMessage = alert.Message;
                        return displayMessage;
                    }
                }

                foreach (Alert alert in alertsData)
                {
                    // The three Auto Renew on types are excluded, so only the TURN_ON_AR_* types
                    // can match on this path.
                    if (alert.Type == prioritySequence[i] && alert.Type != prioritySequence[(int)AlertsType.UpdatePaymentAfterExpiry] && alert.Type != prioritySequence[(int)AlertsType.UpdatePaymentMissingOrInvalid] && alert.Type != prioritySequence[(int)AlertsType.AutoRenewNotification30Days])
                    {
                        bool isSubscriptionStateExpired = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth").IsSubscrStateExpired();
                        // Every TURN_ON_AR_* index is at least TurnOnAr0DaysToExpire, so once the
                        // subscription is expired this branch suppresses all of them and the
                        // method returns an empty string.
                        if (isSubscriptionStateExpired && i >= (int)AlertsType.TurnOnAr0DaysToExpire)
                        {
                            ////display no alert if subscription state is expired and alert is Turn Autorenewon >= 0Days
                            displayMessage = string.Empty;
                        }
                        else
                        {
                            displayMessage = alert.Message;
                            return displayMessage;
                        }
                    }
                }
            }
            return displayMessage;
        }

        /// <summary>
        ///     Takes alert priority and based on the AutoRenew value in SubscriptionHealthData calls display message method
        /// </summary>
        /// <returns>
        ///     return type displayMessage
        /// </returns>
        public static string GetAlertMessage()
        {
            string displayMessage = string.Empty;

            // With no cached alerts, both branches are skipped and an empty string is returned.
            if (alertsData.Count > 0)
            {
                if (SubscriptionHealthData.AutoRenew)
                {
                    // displayMessageAutoRenewOn ignores the index, so the three qualifying indices
                    // call it with identical input and get the same result each time.
                    for (var i = 0; i < prioritySequence.Length; i++)
                    {
                        if (i == (int)AlertsType.UpdatePaymentAfterExpiry ||
                           i == (int)AlertsType.UpdatePaymentMissingOrInvalid ||
                           i == (int)AlertsType.AutoRenewNotification30Days)
                        {
                            displayMessage = displayMessageAutoRenewOn();
                            if (!String.IsNullOrEmpty(displayMessage))
                            {
                                return displayMessage;  //exit if you get displayMessage
                            }
                        }
                    }
                }
                else
                {
                    // When Auto Renew is off, the answer from the off path is returned even if it
                    // is empty.
                    displayMessage = displayMessageAutoRenewOff();
                    return displayMessage;
                }
            }

            return displayMessage;
        }

        /// <summary>
        /// Returns true if there is a subscription alert present, returns false if not.
        /// </summary>
        /// <returns>
        /// The boolean value of alert presence.
        /// </returns>
        public static bool IsSubscriptionAlertPresent()
        {
            // An empty cache means no alert, whatever the subscription health says.
            if (alertsData.Count == 0)
            {
                return false;
            }

            // Alerts are only considered present while the expiry date is between 30 days past and
            // 45 days ahead; see IsExpiryInAlertsRange.
            bool isExpiryInAlertsRange = IsExpiryInAlertsRange();

            if (isExpiryInAlertsRange && SubscriptionHealthData.AutoRenew)
            {
                bool isSubscriptionStateExpired = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth").IsSubscrStateExpired();

                foreach (Alert alert in alertsData)
                {
                    // These rules should stay in step with displayMessageAutoRenewOn. Otherwise
                    // this method can report an alert that the on path never displays.
                    if ((alert.Type == prioritySequence[(int)AlertsType.UpdatePaymentAfterExpiry] && isSubscriptionStateExpired) ||
                       (alert.Type == prioritySequence[(int)AlertsType.UpdatePaymentMissingOrInvalid]) ||
                       (alert.Type == prioritySequence[(int)AlertsType.AutoRenewNotification30Days]))
                    {
                        if ((alert.Type == prioritySequence[(int)AlertsType.UpdatePaymentMissingOrInvalid])) 
                        {
                            // Show the Update Payment alert only when the payment method is not healthy
                            if (!SubscriptionHealthDataPayment.PaymentMethodHealthy)
                            {
                                return true;
                            }
                        }
                        else if (alert.Type == prioritySequence[(int)AlertsType.AutoRenewNotification30Days])
                        {
                            // The 30-day auto-renew notice counts only when the payment method is
                            // healthy. displayMessageAutoRenewOn does not apply this check.
                            if (SubscriptionHealthDataPayment.PaymentMethodHealthy)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }

                // When Auto Renew is on and no alert qualifies, the result is false even though
                // the cache is not empty.
                return false;
            }
            else
            {
                if (!isExpiryInAlertsRange)
                {
                    return false;
                }
            }

            // With Auto Renew off and expiry in range, any cached alert counts as present, even
            // one the off path would suppress.
            return alertsData.Count > 0;
        }

        /// <summary>
        /// Returns true if the subscription expiry date lies within the range in which alerts are shown.
        /// </summary>
        /// <returns>
        /// The boolean value of expiry being in alerts range.
        /// </returns>
        public static bool IsExpiryInAlertsRange()
        {
            string expiryDateString = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth").GetSubscrExpiryDate();
            DateTime expiryDate;
            string dateFormat = "MM-dd-yyyy";
            // The parse result is ignored. An unparsable date leaves expiryDate at
            // DateTime.MinValue, which gives a large negative day count and so a false result.
            DateTime.TryParseExact(expiryDateString, dateFormat, null, DateTimeStyles.None, out expiryDate);
            // TimeSpan.Days truncates toward zero. For example, an expiry 45.9 days away counts as
            // 45 and is in range, and one 30.5 days past counts as -30 and is also in range.
            int days = (expiryDate - DateTime.Now).Days;

            // Below change is as per SE-17722
            return (days <= 45 && days >= -30);
        }

        /// <summary>
        /// Removes the cached alert response.
        /// </summary>
        public static void Clean()
        {
            alertsData.Clear();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionAlertClientService"/> class.
        /// </summary>
        public SubscriptionAlertClientService()
        {
            // A failure while requesting auth headers is only logged, so the instance is still
            // created and later calls fail on their own session checks.
            try
            {
                IAuthenticationServices services = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString());

                // Set V2 OAuth
                services.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthVersion2;
                RequestAuthHeadersEventArgs args = new RequestAuthHeadersEventArgs();
                // ShowUIAlways lets the auth header request show sign-in UI to the user.
                args.ShowUIAlways = true;
                services.RequestAuthHeaders(args);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString()).LogData(string.Format("SubscriptionAlertClientService::SubscriptionAlertClientService - Exception message{0}", ex.Message), logType.Always);
            }
        }

        /// <summary>
        /// Builds an instance without requesting auth headers, so no sign-in UI is shown.
        /// </summary>
        public SubscriptionAlertClientService(bool bFlag)
        {
        }

        /// <summary>
        /// Converts authenticationn header collection into string array.
        /// </summary>
        /// <param name="authHeaderCollection">Header Collection.</param>
        /// <returns>String Of Auth headers.</returns>
        private string[] ConvertAuthHeadersToStringArray(WebHeaderCollection authHeaderCollection)
        {
            int count = authHeaderCollection.Count;
            string[] authHeaders = new string[count];
            for (int nIndex = 0; nIndex < count; ++nIndex)
            {
                string key = authHeaderCollection.GetKey(nIndex);
                // Multiple values for one key are joined with commas. For example, key "A" with
                // values "x" and "y" becomes "A:x,y".
                string[] values = authHeaderCollection.GetValues(key);
                string valuesToAppend = "";
                // A key with no values leaves its array slot null, so the array length always
                // equals the header count.
                if (values != null && values.Length > 0)
                {
                    for (int index = 0; index < values.Length; ++index)
                    {
                        valuesToAppend += values[index];
                        if (index != values.Length - 1)
                        {
                            valuesToAppend += ",";
                        }
                    }

                    string headerStr = key + ":" + valuesToAppend;
                    authHeaders[nIndex] = headerStr;
                }
            }

            return authHeaders;
        }

        /// <summary>
        /// Makes the HTTPS request.
        /// </summary>
        /// <param name="type">The type of http request.</param>
        /// <returns>True for success and false for failure.</returns>
        public bool ExportProductInformationAlertServiceRequest(SubscriptionAlertClientConstants.HttpsMethod type = SubscriptionAlertClientConstants.HttpsMethod.Get)
        {
            bool status = true;
            string requestContent = "";
            try
            {
                string urlSuffix = SubscriptionAlertEndPoints.Instance.ProductInformationEndPoint;
                WebResult webResult;
                if (type == SubscriptionAlertClientConstants.HttpsMethod.Get)
                {
                    // The GET asks the gateway only for subscription-group alerts that have not
                    // been dismissed.
                    urlSuffix = urlSuffix + "?query=group=in=(SUBSCRIPTION);dismissed==false";
                }
                else
                {
                    AlertInformation requestAlertInformation = new AlertInformation();
                    ////User has acknowledged the alert and needs to sent back a dismiss request to service so that
                    ////user doesnt get to see the same alerts as new alert next time .
                    ////build a list of alert id that user has read and needs to be sent to service in request body
                    if (alertsData.Count > 0)
                    {
                        foreach (Alert alert in alertsData)
                        {
                            AlertRequest alertRequest = new AlertRequest()
                            {
                                IsDismissed = "true",
                                Id = alert.Id
                            };
                            requestAlertInformation.AlertRequests.Add(alertRequest);
                        }
                    }

                    requestContent = JsonConvert.SerializeObject(requestAlertInformation);
                }

                webResult = MakeHttpsRequest(urlSuffix, type, requestContent);
                // A missing session or dataset id skips parsing and keeps the previous alert
                // cache. The health check below still runs for GET.
                if (webResult.AuthHeaderMissing)
                {
                    IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString()).LogData(string.Format("SubscriptionAlertClientService::ExportProductInformationAlertServiceRequest - Webmethod call didn't succeed and the failure response is:{0}", webResult.Response), logType.OnUnhandledException);
                    status = false;
                }
                else if (webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    if (type == SubscriptionAlertClientConstants.HttpsMethod.Get)
                    {
                        // Successful request where there are no alerts should return status "200:OK" and empty json body
                        SubscriptionAlertResponse alertResponse = JsonConvert.DeserializeObject<SubscriptionAlertResponse>(webResult.Response);

                        // Align with MacQuicken implementation of reading only unacknowledged alerts (isDismissed=false) from latest e.g. top = very latest
                        // this is done as a work around for the queryParameter get limit parameter translation is getting lost somewhere along workflow.
                        alertsData.Clear();
                        if (alertResponse != null && alertResponse.Alerts != null && alertResponse.Alerts.Length > 0)
                        {
                            //// Take out the alerts created in last 45 days. 
                            //// if alerts are not deleted from this list, the alert will never be refreshed.
                            //// This is a filter on top of the what we get from service.
                            DateTime dateToCompare;
                            foreach (Alert alert in alertResponse.Alerts)
                            {
                                // Alerts whose createdAt does not parse in this exact UTC format
                                // are dropped rather than kept.
                                if (DateTime.TryParseExact(alert.CreatedAt, "yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out dateToCompare))
                                {
                                    int days = (DateTime.UtcNow - dateToCompare).Days;
                                    // Only alerts created 0 to 45 whole days ago are kept.
                                    // Negative ages, from timestamps ahead of the local UTC clock,
                                    // are excluded.
                                    if (days >= 0 && days <= 45)
                                    {
                                        alertsData.Add(alert);
                                    }
                                }
                            }
                        }
                        //// else the counter will be at 0 , alert stack will be empty & will flase the IsSubscriptionAlertPresent
                    }
                }
                else
                {
                    IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString()).LogData("SubscriptionAlertClientService::ExportProductInformationAlertServiceRequest - Webmethod call did not succeed", logType.Always);
                    status = false;
                }

                // Subscription Auto Renew and Payment methods api calls placed here for the following reasons
                // Product alerts call for this release does not provide Auto Renew status and Payment method validity(valid/healthy) information
                // This call is used reqpresent the same information that Menu->Upgrade uses to decide Auto Renew status and Payment method validity(valid/healthy)
                // The above info is used by the Alerts features to decide what alert message to present to user
                // The strategy to show the right message will be best handled here since this call is nearby service
                if (type == SubscriptionAlertClientConstants.HttpsMethod.Get)
                {
                    // The health check runs on every GET, even when the alert call failed. A
                    // failed health check keeps the previous AutoRenew and payment values.
                    SubscriptionHealthCheckClientService subscrHealthCheckClientService = new SubscriptionHealthCheckClientService();
                    bool isSucessResult = subscrHealthCheckClientService.GetHealthCheck();
                    if (isSucessResult)
                    {
                        // update subscriptionHealthData with Autorenew , expiry date
                        SubscriptionHealthData.AutoRenew = subscrHealthCheckClientService.AutoRenew;

                        // update SubscriptionHealthDataPayment with PaymentMethodHealthy/ChargeStatus update
                        SubscriptionHealthDataPayment.PaymentMethodHealthy = subscrHealthCheckClientService.PaymentMethodHealthy;
                    }
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString()).LogData(string.Format("SubscriptionAlertClientService::ExportProductInformationAlertServiceRequest - Exception message{0}", ex.Message), logType.Always);
                status = false;
            }

            return status;
        }

        private string SkuName()
        {
            string sku = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth").GetSkuName();
            // The local SKU names are mapped to the names the RFM page expects; any other SKU
            // passes through unchanged.
            if (sku == "basic" || sku == "qnue")
            {
                sku = "starter";
            }
            else if (sku == "rpm" || sku == "hab")
            {
                sku = "hbr";
            }

            return sku;
        }

        /// <summary>
        ///    Build unixepoc format for RFM url.
        /// </summary>
        /// <returns>
        ///     returns string url
        /// </returns>
        private string UnixFormatExpiryDate()
        {
            string unixEpocDate = string.Empty;
            try
            {
                unixEpocDate = IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.App.IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth").GetSubscrExpiryDate();
                DateTime expiryDate;
                string dateFormat = "MM-dd-yyyy";
                // The parse result is ignored. A failed parse leaves DateTime.MinValue, which
                // produces a large negative seconds value rather than an empty string.
                DateTime.TryParseExact(unixEpocDate, dateFormat, null, DateTimeStyles.None, out expiryDate);

                // Unix timestamp is seconds past epoch
                DateTime unixStampDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // TotalSeconds is a double, and ToString uses the current culture, so fractional
                // seconds or a non-dot decimal separator can appear in the URL.
                unixEpocDate = (expiryDate - unixStampDate).TotalSeconds.ToString();
            }
            catch (Exception)
            {
                ////  suppressing the error since we can just return an empty string and not show this info in region url
                unixEpocDate = string.Empty;
            }

            return unixEpocDate;
        }

        /// <summary>
        ///    Build url for RFM service.
        /// </summary>
        /// <returns>
        ///     returns string url
        /// </returns>
        private string BuildRfmPlusUrl()
        {
            string url = ConfigInfo.Instance.GetSubscriptionActivationURL();
            IAuth auth = IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.App.IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");

            // SKU, YYYY and VV are placeholders replaced below. The "uswin" region is swapped when
            // the country is not "us".
            url += "/in-product/rfm/index.php?region=uswin&product=SKU&year=YYYY&ver=VV&utm_medium=qkn_rfm";

            string regioName = auth.GetCountryName();
            if (regioName != "us")
            {
                url = url.Replace("uswin", "cawin");
            }

            string expiryDate = this.UnixFormatExpiryDate();
            if (!string.IsNullOrEmpty(expiryDate))
            {
                url += "&expirydate=";
                url += expiryDate;
            }

            url = url.Replace("SKU", this.SkuName());
            url = url.Replace("YYYY", auth.GetPatchVersion());
            // Only the first character of the version string is used, so a two-digit major version
            // would be cut down to one digit.
            string versionNum = auth.GetQWVersion()[0].ToString();
            url = url.Replace("VV", versionNum);

            return url;
        }

        /// <summary>
        ///     Downlaod Rfm html file.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Reviewed.Suppression is Ok as object is disposed in the completed event.")]
        public void DownloadRfmHtmlFile()
        {
            try
            {
                string url = this.BuildRfmPlusUrl();
                // The WebClient is not disposed here or in the completed handler.
                WebClient webClient = new WebClient();
                Uri uri = new Uri(url);

                webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(DownloadRfmHtmlFileCompleted);

                string tempPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // The download overwrites a fixed file under the common application data folder.
                // The call returns before the download finishes.
                tempPath += "\\Quicken\\Inet\\Common\\Localweb\\Setup\\rfmplus.htm";


                webClient.DownloadFileAsync(uri, tempPath);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString()).LogData(string.Format("SubscriptionAlertClientService::DownloadRfmHtmlFile - Exception message{0}", ex.Message), logType.Always);
            }
        }

        /// <summary>
        /// Handle file download complete.
        /// </summary>
        /// <param name="sender">object .</param>
        /// <param name="e">AsyncCompletedEventArgs</param>
        private void DownloadRfmHtmlFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Nothing to do. No web ui invoked from here.
        }

        /// <summary>
        /// Makes the HTTPS request.
        /// </summary>
        /// <param name="strEndPoint">WebMethod name.</param>
        /// <param name="httpMethod">HTTP method type.</param>
        /// <param name="requestContent">Webmethod request content.</param>
        /// <param name="acceptHeader">Webmethod accept header.</param>
        /// <returns>WebResult.</returns>
        [SuppressMessage("Diagnostics.Tracing", "System.Diagnostics.Debug.Assert", Justification = "")]
        [SuppressMessage("Naming", "CA1802:UseLiteralsWhereAppropriate", Justification = "")]
        [SuppressMessage("Diagnostics.Tracing", "CA2007:DoNotCreateTasksWithoutPassingATaskScheduler", Justification = "")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Reviewed. Suppression is OK here.")]
        private WebResult MakeHttpsRequest(string strEndPoint, SubscriptionAlertClientConstants.HttpsMethod httpMethod = SubscriptionAlertClientConstants.HttpsMethod.Post, string requestContent = "", string acceptHeader = "*/*")
        {
            WebResult webResult = new WebResult();
            try
            {
                IAuthenticationServices authenticationServices = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString());
                if (!authenticationServices.IsConnectedToInternet())
                {
                    webResult.StatusCode = WebExceptionStatus.ConnectFailure;
                    return webResult;
                }

                // When the app says calls cannot be made, UnknownError is returned with no
                // response body.
                if (!IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").CheckForCanMakeQCSCalls(true))
                {
                    webResult.StatusCode = WebExceptionStatus.UnknownError;
                    return webResult;
                }

                IOAuthServices authServices = IoC.Resolve<IOAuthServices>(typeof(IOAuthServices).ToString());
                if (authServices == null || authServices.IsSessionValid(false) == false)
                {
                    // A null service or invalid session is reported as a missing auth header,
                    // which callers treat as a non-network failure.
                    webResult.AuthHeaderMissing = true;
                    return webResult;
                }

                Endpoint endpoint = new Endpoint();
                endpoint.Address = strEndPoint;
                endpoint.BasicHttpBinding = new BasicHttpBindingType();
                endpoint.BasicHttpBinding.Method = httpMethod.ToString().ToUpper();

                // Need a separate timeout, when the response is slow
                endpoint.BasicHttpBinding.Timeout = 30000;
                endpoint.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders();
                endpoint.BasicHttpBinding.Headers.ContentType = "application/json";
                endpoint.BasicHttpBinding.Headers.Accept = acceptHeader;

                ulong qcsDatasetID = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth").GetQCSDatasetID();
                // A dataset id of zero is treated like a missing session, because the
                // qcs-dataset-id header below needs a real id.
                if (qcsDatasetID == 0)
                {
                    webResult.AuthHeaderMissing = true;
                    return webResult;
                }

                // Retrieve the required authentication headers
                WebHeaderCollection authHeaderCollection;
                IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString()).RequestAuthHeadersManaged(out authHeaderCollection);
                string[] authHeaders = this.ConvertAuthHeadersToStringArray(authHeaderCollection);
                // Only the first auth header is sent. This throws if the collection is empty, and
                // the catch then returns the default WebResult.
                endpoint.BasicHttpBinding.CustomHeaders = new[] { authHeaders[0], "qcs-dataset-id: " + qcsDatasetID.ToString() };

                IWebResponse wr = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());

                // HTTP methods outside these four cases leave webResult at its default.
                switch (httpMethod)
                {
                    case SubscriptionAlertClientConstants.HttpsMethod.Get:
                    case SubscriptionAlertClientConstants.HttpsMethod.Delete:
            #pragma warning disable CA2000 // Dispose objects before losing scope
                        webResult = wr.GetResponse(endpoint);
            #pragma warning restore CA2000 // Dispose objects before losing scope
                    break;
                    case SubscriptionAlertClientConstants.HttpsMethod.Post:
                    case SubscriptionAlertClientConstants.HttpsMethod.Put:
            #pragma warning disable CA2000 // Dispose objects before losing scope
                        webResult = wr.GetPostResponse(endpoint, requestContent, Encoding.UTF8);
            #pragma warning restore CA2000 // Dispose objects before losing scope
                    break;
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString()).LogData(string.Format("SubscriptionAlertClientService::MakeHttpsRequest - Exception message{0}", ex.Message), logType.Always);
            }

            // On an exception the default WebResult is returned, and callers read its status as a
            // failure.
            return webResult;
        }         

        /// <summary>
        /// Contains alerts types as per the priority that XD gave.
        /// </summary>
        private enum AlertsType
        {
            /// <summary>
            /// Update payment is when the AutoRenew is on.
            /// </summary>
            UpdatePaymentAfterExpiry = 0,

            /// <summary>
            /// Update payment is when the AutoRenew is on.
            /// </summary>
            UpdatePaymentMissingOrInvalid,

            /// <summary>
            /// Turn on AR string refers to the alerts to be shown when the Auto Renew is off and when the days to license expiry has 0 days.
            /// </summary>
            TurnOnAr0DaysToExpire,

            /// <summary>
            /// Turn on AR string refers to the alerts to be shown when the Auto Renew is off and when the days to license expiry has 15 days.
            /// </summary>
            TurnOnAr15DaysToExpire,

            /// <summary>
            /// Turn on AR string refers to the alerts to be shown when the Auto Renew is off and when the days to license expiry has 30 days.
            /// </summary>
            TurnOnAr30DaysToExpire,

            /// <summary>
            /// Auto renew notification shown when the Auto Renew is on and the days to license expiry has 30 days.
            /// </summary>
            AutoRenewNotification30Days,

            /// <summary>
            /// Turn on AR string refers to the alerts to be shown when the Auto Renew is off and when the days to license expiry has 45 days.
            /// </summary>
            TurnOnAr45DaysToExpire,
        }
    }
}
