using System;
using System.Net;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Garmevo.Interface;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace EvmeFen.Common.RestClient
{
    /// <summary>
    /// The feature service calls the retail order categorization screens and the native host make:
    /// the last order scrape and download dates, the browser the user chose, category feedback and
    /// the user's activity on the companion app. Dates are unix seconds. When the service cannot be
    /// reached or answers otherwise than 200, the getters answer "none": 0, null or false.
    /// </summary>
    public static class RestClientServiceHelper
    {
        /// <summary>
        /// Unix seconds of the last order scrape, or 0 when there is none.
        /// </summary>
        public static long GetROCLastScrapeDate()
        {
            JObject result = GetJson(ServiceEndpoints.Instance.ROCLastScrapeDateEndPoint);
            return result?["lastScrapeDate"]?.Value<long?>() ?? 0;
        }

        public static bool HasLastScrapeDate()
        {
            return GetROCLastScrapeDate() > 0;
        }

        /// <summary>
        /// Sends the time of the last order download (unix seconds).
        /// </summary>
        public static void ExportROCLastDownloadDate(long unixTimestamp)
        {
            JObject body = new JObject { ["lastDownloadDate"] = unixTimestamp };
            Send(ServiceEndpoints.Instance.ROCLastDownloadDateEndPoint, HttpsMethod.Put, body.ToString(Formatting.None));
        }

        /// <summary>
        /// The browser the user chose for order scraping (e.g. "EDGE"), or null when none is known.
        /// </summary>
        public static string GetROCBrowser()
        {
            JObject result = GetJson(ServiceEndpoints.Instance.ROCBrowserEndPoint);
            return result?["browser"]?.Value<string>();
        }

        /// <summary>
        /// Posts the feedback body as given; true when the service took it.
        /// </summary>
        public static bool SendROCCategoryFeedback(string jsonBody)
        {
            return Send(ServiceEndpoints.Instance.ROCCategoryFeedbackEndPoint, HttpsMethod.Post, jsonBody);
        }

        /// <summary>
        /// True when the user's last activity on the companion app lies within the last
        /// frequencyInMonths months.
        /// </summary>
        public static bool WasUserActiveOnCompanion(int frequencyInMonths)
        {
            JObject result = GetJson(ServiceEndpoints.Instance.CompanionActivityEndPoint);
            long lastActive = result?["lastActiveDate"]?.Value<long?>() ?? 0;
            if (lastActive <= 0)
            {
                return false;
            }
            return DateTimeOffset.FromUnixTimeSeconds(lastActive) >= DateTimeOffset.UtcNow.AddMonths(-frequencyInMonths);
        }

        private static JObject GetJson(string endPoint)
        {
            try
            {
                RestClientServiceHandler restClient = new RestClientServiceHandler(false);
                WebResult webResult = restClient.MakeHttpsRequest(endPoint, HttpsMethod.Get, "", "*/*", "", true, "", true);
                if (webResult == null || webResult.StatusCode != (WebExceptionStatus)HttpStatusCode.OK || string.IsNullOrEmpty(webResult.Response))
                {
                    return null;
                }
                return JObject.Parse(webResult.Response);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString())?.LogData("RestClientServiceHelper::GetJson failed for '" + endPoint + "' with exception message" + ex.Message);
                return null;
            }
        }

        private static bool Send(string endPoint, HttpsMethod method, string body)
        {
            RestClientServiceHandler restClient = new RestClientServiceHandler(false);
            WebResult webResult = restClient.MakeHttpsRequest(endPoint, method, body, "*/*", "", true, "", true);
            return webResult != null &&
                   (webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK ||
                    webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.Created ||
                    webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.NoContent);
        }
    }
}
