/*
 * Client for the message center service, in which each public call becomes one HTTPS request whose
 * outcome is reduced to a bool plus, for reads, the response body. The constructor captures the
 * dataset and user ids and requests OAuth 2.0 auth headers. MakeHttpsRequest then checks
 * connectivity and session, builds a JSON endpoint with custom headers carrying those ids and the
 * app build, version and client id, and dispatches by HTTP method. HelperHttpsRequest resolves the
 * URL for a rule, calls MakeHttpsRequest and treats only status 200 or 201 as success, logging
 * every failure. The Async variants run the same request on a BackgroundWorker thread and return
 * at once.
 */
using Intuit.VALRENO.Features.Mcp.Model;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface.Mixpanel;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Mixpanel;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Net;
using System.Text;

namespace Intuit.VALRENO.Features.Mcp
{
    /// <summary>
    /// Controller class for Message Center Services (MCS)
    /// </summary>
    public class McpRuleGroups
    {
        /// <summary>
        /// Sent as the qcs-dataset-id header on every request; set by the constructor, and public,
        /// so it can be changed before a call.
        /// </summary>
        public ulong DatasetId { get; set; }

        /// <summary>
        /// Sent as the qcs-user-id header on every request.
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// Constructor
        /// </summary>
        public McpRuleGroups()
        {
            // Any exception skips the remaining steps and is only logged, so DatasetId and UserId
            // may keep their defaults, and later requests then send those values.
            try
            {
                IAuth iAuth = IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.App.IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
                DatasetId = iAuth.GetQCSDatasetID();
                UserId = iAuth.GetUserID();

                //Get the Auth header 
                var authenticationServices = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                // Set before RequestAuthHeaders is called, so the header request runs with OAuth
                // 2.0 already selected.
                authenticationServices.OAuthVersion = Intuit.Dalvevik.Services.Authentication.AuthenticationServices.OAuthAPIVersion.OAUTH_2_0;

                //Check if need to show UI even though a session exists
                var eventArg = new RequestAuthHeadersEventArgs();
                eventArg.ShowUIAlways = true;

                authenticationServices.RequestAuthHeaders(eventArg);
            }
            catch (Exception ex)
            {
                IErrorReport iError = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                iError.LogData("McpRuleGroups::McpRuleGroups - Exception message" + ex.Message, logType.FILE);
            }
        }

        /// <summary>
        /// This API is used for making web requests
        /// </summary>
        /// <param name="strEndPoint">This is the URL for the request type passed</param>
        /// <param name="httpMethod">This is the HTTPS Method type. Default will be set to Post</param> 
        /// <returns>response string</returns>
        private WebResult MakeHttpsRequest(string strEndPoint, HttpsMethod httpMethod = HttpsMethod.Post, string requestContent = "", string acceptHeader = "*/*")
        {
            // Every early return and the exception path hand back this object with only the fields
            // set so far.
            WebResult webResult = new WebResult();
            try
            {
                //Check for internet connection
                var authenticationServices = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
                // With no connection, ConnectFailure is returned before any auth check;
                // HelperHttpsRequest then sees a status other than 200 or 201 and reports failure.
                if (authenticationServices.IsConnectedToInternet() == false)
                {
                    webResult.StatusCode = WebExceptionStatus.ConnectFailure;
                    return webResult;
                }

                //Get the Auth header 
                var authServices = IoC.Resolve<IOAuthServices>("Intuit.Dalvevik.Services.Authentication.IOAuthServices");
                // A missing auth service or an invalid session sets AuthHeaderMissing, which
                // HelperHttpsRequest checks before it looks at the status code.
                if (authServices == null || !authServices.IsSessionValid(true))
                {
                    webResult.AuthHeaderMissing = true;
                    return webResult;
                }

                // Build up the Endpoint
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

                // The auth token headers are rendered as text by WebHeaderCollection.ToString and
                // sent as the first custom header entry, ahead of the id and app headers.
                WebHeaderCollection authResponseHeaders = authServices.GetAuthHeaderToken();
                endpoint.BasicHttpBinding.CustomHeaders = new string[]
                {
                    authResponseHeaders.ToString(),
                    "qcs-user-id: " + UserId,
                    "qcs-dataset-id: " + DatasetId,
                    "app-build:" + MixpanelHelper.Instance.AppBuildNumber,
                    "app-version:" + MixpanelHelper.Instance.AppVersion,
                    "app-client-id:" + Garmevo.Interface.GarmevoConfig.ConfigInfo.Instance.GetClientID()
                };

                // The web client is resolved on each call, looked up by its interface type name.
                IWebResponse webResponse = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());

                // Get and Delete go through GetResponse with no body. Post and Put both go through
                // GetPostResponse with requestContent encoded as UTF-8, and the verb appears only
                // in the endpoint's Method string set above.
                switch (httpMethod)
                {
                    case HttpsMethod.Get:
                    case HttpsMethod.Delete:
                        {
                            webResult = webResponse.GetResponse(endpoint, false);
                        }
                        break;

                    case HttpsMethod.Post:
                        {
                            webResult = webResponse.GetPostResponse(endpoint, requestContent, Encoding.UTF8, false);
                        }
                        break;

                    case HttpsMethod.Put:
                        {
                            webResult = webResponse.GetPostResponse(endpoint, requestContent, Encoding.UTF8, false);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                IErrorReport iError = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                iError.LogData("McpRuleGroups::MakeHttpsRequest - Exception message" + ex.Message, logType.FILE);
            }

            return webResult;
        }

        /// <summary>
        /// Shared core of every service call. It returns true, with the body in strResponse, only
        /// for status 200 or 201. On missing auth, any other status or an exception, it returns
        /// false with strResponse empty and logs under apiName. strJobId fills the id part of the
        /// URL, and content is the request body.
        /// </summary>
        private bool HelperHttpsRequest(out string strResponse, string apiName, McRules mcRules, HttpsMethod endPoint, string strJobId = "", string content= "")
        {
            bool result = true;
            strResponse = string.Empty;
            try
            {
                string request = McpHelper.GetEndpoint(mcRules, strJobId);

                WebResult webResult = MakeHttpsRequest(request, endPoint, content, "*/*");

                // Checked first because the auth failure path returns before any status is set;
                // this case is logged at DEV level, while the other failures go to FILE.
                if (webResult.AuthHeaderMissing)
                {
                    string failureMessage = webResult.Response + " - AuthHeader is missing";

                    IErrorReport iError = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                    iError.LogData("McpRuleGroups::" + apiName + " - Webmethod call didn't succeed and the failure response is:" + failureMessage + "", logType.DEV);
                    result = false;
                }
                else if ((int)webResult.StatusCode == (int)HttpStatusCode.OK || (int)webResult.StatusCode == (int)HttpStatusCode.Created)
                {
                    // Reached when StatusCode, compared as an int, equals 200 (OK) or 201
                    // (Created); this is the only path that copies the body out.
                    strResponse = webResult.Response;
                    return result;
                }
                else
                {
                    IErrorReport iError = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                    iError.LogData("McpRuleGroups::" + apiName + " - Webmethod call didn't succeed", logType.FILE);
                    result = false;
                }
            }
            catch (Exception ex)
            {
                IErrorReport iError = Intuit.Dalvevik.Quicken.Interface.IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                iError.LogData("McpRuleGroups::" + apiName + " - Exception message" + ex.Message, logType.FILE);

                result = false;
            }

            return result;
        }

        /// <summary>
        /// Reads the rule groups with a GET and no id; returns false with an empty string on any
        /// failure.
        /// </summary>
        public bool GetRuleGroups(out string mcpRuleGroups)
        {
            mcpRuleGroups = string.Empty;
            return HelperHttpsRequest(out mcpRuleGroups, "GetRuleGroups", McRules.GetRuleGroups, HttpsMethod.Get);
        }

        /// <summary>
        /// Same GET pattern as GetRuleGroups, used for the user's preferences.
        /// </summary>
        public bool GetUserPreferences(out string userPreferences)
        {
            userPreferences = string.Empty;
            return HelperHttpsRequest(out userPreferences, "GetUserPreferences", McRules.GetUserPreferences, HttpsMethod.Get);
        }

        /// <summary>
        /// Sends strRequest as the PUT body with no id in the URL and blocks until the call
        /// finishes; the response body is discarded.
        /// </summary>
        public bool setPreferences(string strRequest)
        {
            string response;
            return HelperHttpsRequest(out response, "setPreferences", McRules.SetPreferences, HttpsMethod.Put, string.Empty, strRequest);
        }

        /// <summary>
        /// Returns at once, while the same PUT runs on a BackgroundWorker thread; its bool result
        /// lands in e.Result for the completed handler.
        /// </summary>
        public void setPreferencesAsync(string strRequest)
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += OnSetPreferencesWorker;
            bw.RunWorkerCompleted += OnSetPreferencesWorkerCompleted;
            bw.RunWorkerAsync(strRequest);
        }

        private void OnSetPreferencesWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// The worker argument is the request body from setPreferencesAsync, and it is passed on as
        /// content, not as an id.
        /// </summary>
        private void OnSetPreferencesWorker(object sender, DoWorkEventArgs e)
        {
            string strResponse;
            string strJobId = e.Argument as string;

            e.Result = HelperHttpsRequest(out strResponse, "setPreferences", McRules.SetPreferences, HttpsMethod.Put, string.Empty, strJobId);
        }

        /// <summary>
        /// Serializes the remind-me flag, redisplay count and rule context into a TrackRequest and
        /// POSTs it, with messageID filling the id part of the URL; blocks until done.
        /// </summary>
        public bool trackRemindMe(string messageID, string strRuleContext, bool isRemindMeLater, int reDisplayCount)
        {
            string response;

            string content = JsonConvert.SerializeObject(new TrackRequest()
            {
                IsRemindMeLater = isRemindMeLater,
                ReDisplayCount = reDisplayCount,
                RuleContext = strRuleContext
            });

            return HelperHttpsRequest(out response, "trackRemindMe", McRules.TrackRemindMe, HttpsMethod.Post, messageID, content);
        }

        /// <summary>
        /// POSTs the old dataset id as a DataResetRequest with no id in the URL and blocks until
        /// done.
        /// </summary>
        public bool resetDataset(string oldDatasetId)
        {
            string response;

            string content = JsonConvert.SerializeObject(new DataResetRequest()
            {
                OldDatasetId = oldDatasetId
            });

            return HelperHttpsRequest(out response, "resetDataset", McRules.ResetDataset, HttpsMethod.Post, string.Empty, content);
        }

        private void OntrackRemindMeCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on the worker thread; an argument that is not a TrackRemindMeData leaves e.Result
        /// unset.
        /// </summary>
        private void OntrackRemindMeWorker(object sender, DoWorkEventArgs e)
        {
            TrackRemindMeData data = e.Argument as TrackRemindMeData;
            if (data != null)
            {
                string response;
                e.Result = HelperHttpsRequest(out response, "trackRemindMe", McRules.TrackRemindMe, HttpsMethod.Post, data.jobId, data.content);
            }
        }

        /// <summary>
        /// Builds the same body as trackRemindMe on the calling thread and bundles it with
        /// messageID, then posts it from a BackgroundWorker so the caller does not wait.
        /// </summary>
        public void trackRemindMeAsync(string messageID, string strRuleContext, bool isRemindMeLater, int reDisplayCount)
        {
            string strContent = JsonConvert.SerializeObject(new TrackRequest()
            {
                IsRemindMeLater = isRemindMeLater,
                ReDisplayCount = reDisplayCount,
                RuleContext = strRuleContext
            });


            TrackRemindMeData data = new TrackRemindMeData
            {
                jobId = messageID,
                content = strContent
            };

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += OntrackRemindMeWorker;
            bw.RunWorkerCompleted += OntrackRemindMeCompleted;
            bw.RunWorkerAsync(data);
        }
    }
}
