/*
 * Calls the message service for rule groups, user preferences, remind-me tracking and dataset
 * reset. Each public method builds a URL through McpHelper.GetEndpoint and passes it to
 * HelperHttpsRequest. That helper calls MakeHttpsRequest and reduces the result to a bool plus the
 * response text. MakeHttpsRequest sends nothing when offline or when no valid session exists. The
 * async variants run the same helper on a BackgroundWorker, and their empty completion handlers
 * discard the outcome.
 */
using Newtonsoft.Json;
using EvmeFen.Mcp.Model;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Authentication;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;

namespace EvmeFen.Mcp
{
    /// <summary>
    /// Packs the job ID and the serialized body into one object because BackgroundWorker passes a
    /// single argument to its DoWork handler.
    /// </summary>
    public class TrackRemindMeData
    {
        public string jobId;
        public string content;
    }

    public class McpRuleGroups
    {
        public ulong DatasetId { get; set; }

        /// <summary>
        /// Sent as the qcs-user-id header on every request.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Reads the dataset and user IDs, switches the authentication services to OAuth 2.0 and
        /// requests auth headers with ShowUIAlways set, all before any request is made. Any
        /// exception is logged and swallowed, so the object is still built, and the IDs keep their
        /// defaults if the failure came before they were read.
        /// </summary>
        public McpRuleGroups()
        {
            try
            {
                IAuth authManager = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                DatasetId = authManager.GetQCSDatasetID();
                UserId = authManager.GetUserID();
                IAuthenticationServices services = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString());
                services.OAuthVersion = AuthenticationServices.OAuthAPIVersion.oauth20;
                RequestAuthHeadersEventArgs requestHeaderData = new RequestAuthHeadersEventArgs()
                {
                    ShowUIAlways = true
                };
                services.RequestAuthHeaders(requestHeaderData);
            }
            catch (Exception ex)
            {
                IErrorReport logger = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                logger.LogData("McpRuleGroups::McpRuleGroups - Exception message" + ex.Message, logType.Informational);
            }
        }

        private WebResult MakeHttpsRequest(string strEndPoint, HttpsMethod httpMethod = HttpsMethod.Post, string requestContent = "", string acceptHeader = "*/*")
        {
            WebResult webResult = new WebResult();
            try
            {
                bool isInternetAvailable = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString()).IsConnectedToInternet();
                if (!isInternetAvailable)
                {
                    webResult.StatusCode = System.Net.WebExceptionStatus.ConnectFailure;
                    return webResult;
                }

                // Instead of throw, I invoke authmanger IsSessionValid. If return false, then new authheader is not avilable. Treat it gracefully.
                IOAuthServices authService = IoC.Resolve<IOAuthServices>(typeof(IOAuthServices).ToString());
                if (authService == null || !authService.IsSessionValid(true))
                {
                    webResult.AuthHeaderMissing = true;
                    return webResult;
                }

                Endpoint endpoint = new Endpoint()
                {
                    Address = strEndPoint,
                    BasicHttpBinding = new BasicHttpBindingType()
                    {
                        Method = httpMethod.ToString().ToUpper(),
                        Timeout = 30000,
                        Headers = new BasicHttpBindingTypeHeaders()
                        {
                            ContentType = "application/json",
                            Accept = acceptHeader
                        }
                    }
                };

                // The user ID header comes first, followed by every token from the auth service.
                string[] Headertokens = authService.GetAllHeaderTokens();
                List<string> tokens = new List<string>();
                tokens.Add("qcs-user-id: " + UserId);
                tokens.AddRange(Headertokens);

                endpoint.BasicHttpBinding.CustomHeaders = tokens.ToArray();

                IWebResponse webResponse = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());

                switch (httpMethod)
                {
                    case HttpsMethod.Get:
                    case HttpsMethod.Delete:
                        webResult = webResponse.GetResponse(endpoint, false);
                        break;
                    case HttpsMethod.Post:
                        webResult = webResponse.GetPostResponse(endpoint, requestContent, Encoding.UTF8, false);
                        break;
                    // Put goes through GetPostResponse with the same body, while the endpoint's
                    // Method string is "PUT", taken from the enum name.
                    case HttpsMethod.Put:
                        webResult = webResponse.GetPostResponse(endpoint, requestContent, Encoding.UTF8, false);
                        break;
                }
            }
            catch (Exception ex)
            {
                IErrorReport logger = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                logger.LogData("McpRuleGroups::MakeHttpsRequest - Exception message" + ex.Message, logType.Informational);
            }

            return webResult;
        }

        /// <summary>
        /// Returns true only for HTTP 200 or 201, and only then places the response text in
        /// strResponse; in every failing case strResponse stays empty and the failure is logged
        /// under apiName. A missing auth header is logged at Error level, and the other failures at
        /// Informational level.
        /// </summary>
        private bool HelperHttpsRequest(out string strResponse, string apiName, McRules mcRules, HttpsMethod endPoint, string strJobId = "", string content = "")
        {
            bool ret = true;
            strResponse = string.Empty;

            try
            {
                string strEndPoint = McpHelper.GetEndpoint(mcRules, strJobId);
                WebResult webResult = MakeHttpsRequest(strEndPoint, endPoint, content);
                if (webResult.AuthHeaderMissing)
                {
                    string failureReponseData = webResult.Response + " - AuthHeader is missing";
                    IErrorReport logger = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                    logger.LogData("McpRuleGroups::" + apiName + " - Webmethod call didn't succeed and the failure response is:" + failureReponseData, logType.Error);
                    ret = false;
                }
                else
                {
                    if (webResult.StatusCode == (System.Net.WebExceptionStatus)System.Net.HttpStatusCode.OK || webResult.StatusCode == (System.Net.WebExceptionStatus)System.Net.HttpStatusCode.Created)
                    {
                        strResponse = webResult.Response;
                        return true;
                    }
                    else
                    {
                        IErrorReport logger = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                        logger.LogData("McpRuleGroups::" + apiName + " - Webmethod call didn't succeed", logType.Informational);
                        ret = false;
                    }
                }
            }
            catch (Exception ex)
            {
                IErrorReport logger = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                logger.LogData("McpRuleGroups::" + apiName + " - Exception message" + ex.Message, logType.Informational);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Sends a GET to /mc-rule-groups and returns the raw JSON through the out parameter.
        /// </summary>
        public bool GetRuleGroups(out string mcpRuleGroups)
        {
            mcpRuleGroups = string.Empty;
            return HelperHttpsRequest(out mcpRuleGroups, "GetRuleGroups", McRules.GetRuleGroups, HttpsMethod.Get);
        }

        /// <summary>
        /// Sends a GET for the mcRuleGroupOptOuts preference item.
        /// </summary>
        public bool GetUserPreferences(out string userPreferences)
        {
            userPreferences = string.Empty;
            return HelperHttpsRequest(out userPreferences, "GetUserPreferences", McRules.GetUserPreferences, HttpsMethod.Get);
        }


        /// <summary>
        /// Sends strRequest, as given, in a PUT to /preferences/user; the response text is dropped
        /// and only success is returned.
        /// </summary>
        public bool setPreferences(string strRequest)
        {
            string strResponse;
            return HelperHttpsRequest(out strResponse, "setPreferences", McRules.SetPreferences, HttpsMethod.Put, string.Empty, strRequest);
        }

        /// <summary>
        /// Passes the request text as the worker argument. OnSetPreferencesWorker stores the bool
        /// in e.Result, but the empty completion handler ignores it.
        /// </summary>
        public void setPreferencesAsync(string strRequest)
        {
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += new System.ComponentModel.DoWorkEventHandler(OnSetPreferencesWorker);
            worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(OnSetPreferencesWorkerCompleted);
            worker.RunWorkerAsync(strRequest);
        }

        private void OnSetPreferencesWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
        }

        private void OnSetPreferencesWorker(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            string strResponse;
            string strRequest = e.Argument as string;
            e.Result = HelperHttpsRequest(out strResponse, "setPreferences", McRules.SetPreferences, HttpsMethod.Put, string.Empty, strRequest);
        }

        /// <summary>
        /// Serializes the reminder fields into a TrackRequest body and posts it to
        /// /mc-messages/{messageID}/track, so messageID becomes the job ID segment of the URL.
        /// </summary>
        public bool trackRemindMe(string messageID, string strRuleContext, bool isRemindMeLater, int reDisplayCount, string strRuleId, string strRuleGroup)
        {
            string strResponse;
            string trackRequest = JsonConvert.SerializeObject(new TrackRequest()
            {
                IsRemindMeLater = isRemindMeLater,
                ReDisplayCount = reDisplayCount,
                RuleContext = strRuleContext,
                RuleId = strRuleId,
                RuleGroup = strRuleGroup
            });
            return HelperHttpsRequest(out strResponse, "trackRemindMe", McRules.TrackRemindMe, HttpsMethod.Post, messageID, trackRequest);
        }

        /// <summary>
        /// Posts the old dataset ID as {"oldDatasetId": ...} to /mc-messages/reset-dataset.
        /// </summary>
        public bool resetDataset(string oldDatasetId)
        {
            string strResponse;
            string datasetResetRequest = JsonConvert.SerializeObject(new DataResetRequest() { OldDatasetId = oldDatasetId });
            return HelperHttpsRequest(out strResponse, "resetDataset", McRules.ResetDataset, HttpsMethod.Post, string.Empty, datasetResetRequest);
        }

        private void OntrackRemindMeCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// A missing argument, or one of another type, makes the worker do nothing.
        /// </summary>
        private void OntrackRemindMeWorker(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            TrackRemindMeData data = e.Argument as TrackRemindMeData;
            if (data != null)
            {
                string strResponse;
                e.Result = HelperHttpsRequest(out strResponse, "trackRemindMe", McRules.TrackRemindMe, HttpsMethod.Post, data.jobId, data.content);
            }
        }

        /// <summary>
        /// Builds the same body as trackRemindMe on the calling thread, so only the HTTP call runs
        /// on the worker, and the caller gets no result.
        /// </summary>
        public void trackRemindMeAsync(string messageID, string strRuleContext, bool isRemindMeLater, int reDisplayCount, string strRuleId, string strRuleGroup)
        {
            string trackRequest = JsonConvert.SerializeObject(new TrackRequest()
            {
                IsRemindMeLater = isRemindMeLater,
                ReDisplayCount = reDisplayCount,
                RuleContext = strRuleContext,
                RuleId = strRuleId,
                RuleGroup = strRuleGroup
            });
            TrackRemindMeData data = new TrackRemindMeData() { jobId = messageID, content = trackRequest };
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += new System.ComponentModel.DoWorkEventHandler(OntrackRemindMeWorker);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OntrackRemindMeCompleted);
            worker.RunWorkerAsync(data);
        }
    }
}
