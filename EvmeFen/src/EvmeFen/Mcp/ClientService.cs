/*
 * Runs one message-rules job against a web service and hands back any messages it produces.
 * ServiceRequest drives three stages in a fixed order. ExecuteServiceRequest posts to the execute
 * endpoint and keeps the returned job ID and the serialized operand data in fields.
 * SubmitDataServiceRequest posts that data back under the job ID, and PollServiceRequest reads the
 * job until it completes, fails or runs out of time. Each stage needs the fields set by the one
 * before it, so the stages cannot be reordered, and GetMessageToShow runs the chain either on the
 * calling thread or on a BackgroundWorker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Common.Utility;
using EvmeFen.Mcp.Model;
using EvmeFen.Mcp.Utility;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using CyroLix.Authentication;

namespace EvmeFen.Mcp
{
    /// <summary>
    /// Holds the state of a single job in fields, so one instance serves one run;
    /// McpHelper.ShowMcpDialog creates a fresh instance for each call.
    /// </summary>
    public class ClientService
    {
        #region Class_level_Data_members

        /// <summary>
        /// Built once from the caller's account and feature values, then passed to
        /// DataItems.PopulateDataItems when the execute response is turned into the submit body.
        /// </summary>
        private RulesType rulesType;
        /// <summary>
        /// Set from the execute response and used in the submit and poll URLs; stays empty until
        /// the execute stage sees a NEW job.
        /// </summary>
        private string mcpJobId;
        /// <summary>
        /// JSON body for the submit stage, produced from the operands returned by the execute
        /// stage.
        /// </summary>
        private string mcpContent;
        /// <summary>
        /// Compared with OSU in ServiceRequestSync, where only that hook has its messages returned
        /// and pushed to the app manager.
        /// </summary>
        private string mcpHook;
        /// <summary>
        /// Chooses between background and blocking execution in GetMessageToShow.
        /// </summary>
        private bool isAsync;

        /// <summary>
        /// Win32 INI reader used for the polling settings in mcp.ini; it writes the stored value,
        /// or the supplied default when the key is absent, into RetVal.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string Section, string Key, string Default,
    StringBuilder RetVal, int Size, string FilePath);

        /// <summary>
        /// Win32 INI writer used to record the CloseGarmevoExist flag after a completed poll.
        /// </summary>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        #endregion

        #region Constructor
        /// <summary>
        /// Reads the dataset and user IDs from the resolved IAuth when the object is built, so
        /// UserId reflects the signed-in user at that moment and is sent as the qcs-user-id header
        /// on every request.
        /// </summary>
        public ClientService(bool isAsync, string hook, string fiList, string aggregationType, string billsType, bool budget, string accountType, string lastAggregationError, string dcFiList, string ewcFiList)
        {
            mcpHook = hook;
            this.isAsync = isAsync;
            mcpJobId = string.Empty;
            mcpContent = string.Empty;
            rulesType = new RulesType(fiList, aggregationType, billsType, budget, accountType, lastAggregationError, dcFiList, ewcFiList);

            IAuth authManager = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
            DatasetId = authManager.GetQCSDatasetID();
            UserId = authManager.GetUserID();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a JSON request for the URL chosen by McpHelper.GetEndpoint and returns the
        /// WebResult. Any exception is logged, and the freshly constructed WebResult is returned
        /// instead, so callers always get a WebResult rather than an exception.
        /// </summary>
        private WebResult HttpsRequest(McRules choice, HttpsMethod httpMethod = HttpsMethod.Post, string jobId = "", string requestContent = "")
        {
            WebResult webResult = new WebResult();
            string strEndPoint = McpHelper.GetEndpoint(choice, jobId);
            try
            {
                Endpoint endpoint = new Endpoint()
                {
                    Address = strEndPoint,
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

                // The user ID header is always sent. The auth header tokens are added only when
                // the session check passes; otherwise the request goes out without them.
                List<string> tokens = new List<string>() { "qcs-user-id: " + UserId };
                IOAuthServices authService = IoC.Resolve<IOAuthServices>(typeof(IOAuthServices).ToString());
                if (authService.IsSessionValid(false))
                {
                    string[] Headertokens = authService.GetAllHeaderTokens();
                    tokens.AddRange(Headertokens);
                }

                endpoint.BasicHttpBinding.CustomHeaders = tokens.ToArray();

                IWebResponse webResponse = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());

                // Get and Delete share the body-less GetResponse call, and Post sends
                // requestContent encoded as UTF-8. Any other method leaves webResult as it was
                // constructed.
                switch (httpMethod)
                {
                    case HttpsMethod.Get:
                    case HttpsMethod.Delete:
                        webResult = webResponse.GetResponse(endpoint, false);
                        break;
                    case HttpsMethod.Post:
                        webResult = webResponse.GetPostResponse(endpoint, requestContent, Encoding.UTF8, false);
                        break;
                }
            }
            catch (Exception ex)
            {
                IErrorReport logger = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                logger.LogData("McpClientService::MakeHttpsRequest - Exception message" + ex.Message, logType.Informational);
            }

            return webResult;
        }

        /// <summary>
        /// Stage one posts to the execute endpoint with no body. It returns true only when the HTTP
        /// status is 200, the job status is NEW and at least one operand came back; in that case
        /// mcpJobId and mcpContent are filled for the next stages. A non-200 status is passed out
        /// through statusCode; in the other failing cases statusCode stays OK and jobStatus stays
        /// empty.
        /// </summary>
        private bool ExecuteServiceRequest(out string jobStatus, out WebExceptionStatus statusCode)
        {
            bool isSucceed = false;
            jobStatus = string.Empty;
            statusCode = (WebExceptionStatus)HttpStatusCode.OK;
            WebResult webResult = HttpsRequest(McRules.Execute);
            // Status codes are compared as the HTTP 200 value cast to WebExceptionStatus, which is
            // the form in which WebResult carries them.
            if (webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
            {
                Operands operands = JsonConvert.DeserializeObject<Operands>(webResult.Response);
                if (operands.JobStatus == StringConstants.NEW)
                {
                    // The job ID is kept as soon as the job is NEW, even if no operands follow and
                    // the stage still returns false.
                    mcpJobId = operands.JobId;
                    if (operands.OperandsCollection.Count > 0)
                    {
                        DataItems dataItems = new DataItems();
                        // Converts the returned operands into data items using the rules gathered
                        // in the constructor, and the resulting JSON becomes the submit body.
                        dataItems.PopulateDataItems(false, operands, rulesType);
                        mcpContent = JsonConvert.SerializeObject(dataItems);
                        isSucceed = true;
                    }
                }
            }
            else
            {
                statusCode = webResult.StatusCode;
            }

            return isSucceed;
        }

        /// <summary>
        /// Stage two posts mcpContent to the submit-data URL for mcpJobId. It returns true only on
        /// HTTP 200 with job status SUBMITTED. Any other job status is passed out in jobStatus, and
        /// a non-200 status is passed out in statusCode.
        /// </summary>
        private bool SubmitDataServiceRequest(out string jobStatus, out WebExceptionStatus statusCode)
        {
            bool isSucceed = false;
            jobStatus = string.Empty;
            statusCode = (WebExceptionStatus)HttpStatusCode.OK;
            WebResult webResult = HttpsRequest(McRules.SubmitData, HttpsMethod.Post, mcpJobId, mcpContent);
            if (webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
            {
                SubmitDataResponse submitDataResponse = JsonConvert.DeserializeObject<SubmitDataResponse>(webResult.Response);
                if (submitDataResponse.JobStatus == StringConstants.SUBMITTED)
                {
                    isSucceed = true;    
                }
                else
                {
                    jobStatus = submitDataResponse.JobStatus;
                }
            }
            else
            {
                statusCode = webResult.StatusCode;
            }

            return isSucceed;
        }

        /// <summary>
        /// Matches by plain substring search over the whole raw JSON text, so a placement name
        /// appearing anywhere in the response counts; it returns true if at least one of the listed
        /// constants occurs.
        /// </summary>
        private bool IsMcpMessage(string mcpMessages)
        {
            if (mcpMessages.Contains(StringConstants.CLOSEGARMEVO)
            || mcpMessages.Contains(StringConstants.ADDONSCREEN)
            || mcpMessages.Contains(StringConstants.TOOLBAROFFER)
            || mcpMessages.Contains(StringConstants.HOME)
            || mcpMessages.Contains(StringConstants.SPENDING)
            || mcpMessages.Contains(StringConstants.BILLSANDINCOMEBILLS)
            || mcpMessages.Contains(StringConstants.PLANNINGBUDGET)
            || mcpMessages.Contains(StringConstants.INVESTINGPORTFOLIO)
            || mcpMessages.Contains(StringConstants.BUSINESS)
            || mcpMessages.Contains(StringConstants.RENTALPROPERTY)
            || mcpMessages.Contains(StringConstants.PROPERTYANDDEBT)
            || mcpMessages.Contains(StringConstants.MOBILEANDWEB)
            || mcpMessages.Contains(StringConstants.OSUSETTINGS)
            || mcpMessages.Contains(StringConstants.APPWIDEBANNER)
            || mcpMessages.Contains(StringConstants.NAVBASEDCAROUSEL)
            || mcpMessages.Contains(StringConstants.ACCTBARFIBASED)
            || mcpMessages.Contains(StringConstants.REGISTERFIBASED))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stage three polls the job until it reports COMPLETED or FAILED, an HTTP error occurs, or
        /// the time limit from mcp.ini passes. Only COMPLETED returns true, with the raw response
        /// in mcpMessages. On completion it also writes or deletes the hook-based messages file and
        /// updates the CloseGarmevoExist flag.
        /// </summary>
        private bool PollServiceRequest(out string mcpMessages, out string jobStatus, out WebExceptionStatus statusCode)
        {
            bool isSucceed = false;
            mcpMessages = "";
            jobStatus = string.Empty;
            statusCode = (WebExceptionStatus)HttpStatusCode.OK;
            // Read time out from mcp.ini file
            StringBuilder temp = new StringBuilder(255);
            // mcp.ini sits under the INET folder at Common\Localweb\Mcp, and
            // hookBasedMcpMessages.txt sits in the same folder.
            string iniFilepath = UtilityClass.GetINETFolderPath();
            iniFilepath += "\\Common\\Localweb\\Mcp\\mcp.ini";
            // PollMcpAPIForCompletedState is the limit in minutes used by the loop condition, and
            // it defaults to "1" when the key is missing.
            GetPrivateProfileString("MCP", "PollMcpAPIForCompletedState", "1", temp, 255, iniFilepath);
            string Timeout = temp.ToString();
            try
            {
                // Delay between client and server call
                GetPrivateProfileString("MCP", "Delay", "0", temp, 255, iniFilepath);  
                string Delay = temp.ToString();
                // Delay is a pause in milliseconds before the first poll; the default "0" skips
                // the sleep. The shared StringBuilder is overwritten by this read, and Timeout was
                // copied out before it. A value that is not an integer throws here and is caught
                // below, so the method returns false without polling.
                if (!Delay.Equals("0"))
                {
                    Thread.Sleep(Convert.ToInt32(Delay));
                }
                DateTime startTime = System.DateTime.Now;
                TimeSpan ts;
                do
                {
                    // Each pass makes one GET request to the execution-jobs/{mcpJobId}/poll URL.
                    WebResult webResult = HttpsRequest(McRules.Poll, HttpsMethod.Get, mcpJobId);
                    if (webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                    {
                        Messages messages = JsonConvert.DeserializeObject<Messages>(webResult.Response);
                        if (messages.JobStatus == StringConstants.COMPLETED)
                        {
                            // Callers receive the raw JSON, not the deserialized object, and the
                            // same text is written to the file.
                            mcpMessages = webResult.Response;
                            string closeGarmevoIniPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                            closeGarmevoIniPath += "\\Garmevo\\Config\\GARMEVO.INI";
                            string ruleMcpFilePath = UtilityClass.GetINETFolderPath();
                            ruleMcpFilePath += "\\Common\\Localweb\\Mcp\\hookBasedMcpMessages.txt";
                            // When a known placement appears, the full response is saved to
                            // hookBasedMcpMessages.txt, and CloseGarmevoExist in the shared config
                            // INI is set to 1 or 0 depending on whether CLOSE_GARMEVO appears.
                            // Otherwise any file saved by an earlier run is deleted, so its older
                            // messages do not remain on disk.
                            if (IsMcpMessage(mcpMessages))
                            {
                                File.WriteAllText(ruleMcpFilePath, mcpMessages);
                                if (mcpMessages.Contains(StringConstants.CLOSEGARMEVO))
                                {
                                    WritePrivateProfileString("MCP", "CloseGarmevoExist", "1", closeGarmevoIniPath);
                                }
                                else
                                {
                                    WritePrivateProfileString("MCP", "CloseGarmevoExist", "0", closeGarmevoIniPath);
                                }
                            }
                            else
                            {
                                 if (File.Exists(ruleMcpFilePath))
                                 {
                                    File.Delete(ruleMcpFilePath);
                                 }
                            }
                            // Now this API return back Mcp messages inside this function.
                            isSucceed = true;
                            break;
                        }
                        else if (messages.JobStatus == StringConstants.FAILED)
                        {
                            // FAILED ends polling with false; jobStatus carries FAILED while
                            // statusCode stays OK.
                            jobStatus = messages.JobStatus;
                            break;
                        }
                        else
                        {
                            // Any other job status waits 2000 ms before the next poll.
                            Thread.Sleep(2000);
                        }
                    }
                    else
                    {
                         // A non-200 response ends polling at once and passes its status out.
                         statusCode = webResult.StatusCode;
                         break;
                    }


                    // The loop condition uses only the Minutes component of the elapsed TimeSpan.
                    // With the default limit of "1", polling continues while less than one whole
                    // minute has passed. At 2 seconds per wait, that allows about 30 polls when
                    // each request returns quickly.
                    DateTime currentTime = System.DateTime.Now;
                    // time span calculations
                    ts = currentTime.Subtract(startTime);      
                }
                while (ts.Minutes < Convert.ToInt32(Timeout));
            }
            catch (Exception ex)
            {
                IErrorReport logger = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                logger.LogData("McpClientService::PollServiceRequest - Exception message" + ex.Message, logType.Informational);
            }

            return isSucceed;
        }

        /// <summary>
        /// Overwrites all four reporting fields of mcpResponse and does nothing when it is null.
        /// </summary>
        private void SetDataForMcpCalls(ref McpCallsResponse mcpResponse, string mcpMessages, string jobStatus, WebExceptionStatus statusCode, string callType)
        {
            if (mcpResponse != null)
            {
                mcpResponse.mcpMessages = mcpMessages;
                mcpResponse.jobStatus = jobStatus;
                mcpResponse.statusCode = statusCode;
                mcpResponse.callType = callType;
            }
        }

        /// <summary>
        /// Builds a failure event from semicolon-separated key:value pairs and sends it to the
        /// behavior tracker. For example, a sync run whose poll returned FAILED gives
        /// "mcpError;requestType:sync;jobStatus:FAILED;statusCode:200;mcpCallType:poll". When
        /// jobStatus is empty its pair is left out, which leaves ";;" before statusCode.
        /// </summary>
        private void TrackMixpanelData(ref McpCallsResponse mcpResponse, bool isAsync)
        {
            if (mcpResponse != null)
            {
                string trackedMixpanelInfo = "mcpError;";
                if (isAsync)
                {
                    trackedMixpanelInfo += "requestType:async;";
                }
                else
                {
                    trackedMixpanelInfo += "requestType:sync;";
                }

                if (!string.IsNullOrEmpty(mcpResponse.jobStatus))
                {
                    trackedMixpanelInfo += "jobStatus:" + mcpResponse.jobStatus;
                }

                trackedMixpanelInfo += ";statusCode:" + mcpResponse.statusCode.ToString();
                trackedMixpanelInfo +=";mcpCallType:" + mcpResponse.callType;

                IBehaviorTracker behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                behaviorTracker.TrackUserEvent(trackedMixpanelInfo);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Read from IAuth in the constructor.
        /// </summary>
        public ulong DatasetId { get; set; }

        /// <summary>
        /// Sent as the qcs-user-id header on every request.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Runs execute, submit and poll in that order and stops at the first stage that fails.
        /// Before each stage, SetDataForMcpCalls clears the results and records that stage's name
        /// in callType. After a failure, callType therefore names the failing stage, and jobStatus
        /// and statusCode hold what that stage passed out through the response's fields. bResult
        /// mirrors the return value.
        /// </summary>
        public bool ServiceRequest(out McpCallsResponse mcpResponse)
        {
            bool isSucceed = false;
            mcpResponse = new McpCallsResponse();
            SetDataForMcpCalls(ref mcpResponse, string.Empty, string.Empty, (WebExceptionStatus)HttpStatusCode.OK, StringConstants.EXECUTE);
            if (ExecuteServiceRequest(out mcpResponse.jobStatus, out mcpResponse.statusCode))
            {
                SetDataForMcpCalls(ref mcpResponse, string.Empty, string.Empty, (WebExceptionStatus)HttpStatusCode.OK, StringConstants.SUBMIT);
                if (SubmitDataServiceRequest(out mcpResponse.jobStatus, out mcpResponse.statusCode))
                {
                    SetDataForMcpCalls(ref mcpResponse, string.Empty, string.Empty, (WebExceptionStatus)HttpStatusCode.OK, StringConstants.POLL);
                    if (PollServiceRequest(out mcpResponse.mcpMessages, out mcpResponse.jobStatus, out mcpResponse.statusCode))
                    {
                        isSucceed = true;
                    }
                }
            }

            mcpResponse.bResult = isSucceed;
            return isSucceed;
        }


        /// <summary>
        /// Blocking path that returns true whenever the chain succeeds. mcpMessages is filled, and
        /// the messages are passed to the app manager with the OSU context, only when the hook is
        /// OSU and the messages are non-empty; other hooks get true with an empty string. Failures
        /// are tracked with requestType sync.
        /// </summary>
        public bool ServiceRequestSync(out string mcpMessages)
        {
            McpCallsResponse mcpResponse = null;
            mcpMessages = string.Empty;
            bool isSucceed = ServiceRequest(out mcpResponse);
            if (isSucceed)
            {
                if (mcpResponse != null && !string.IsNullOrEmpty(mcpResponse.mcpMessages) && mcpHook.Equals(StringConstants.OSU)) {
                        mcpMessages = mcpResponse.mcpMessages;
                        IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").SetMcpMessages(mcpResponse.mcpMessages, StringConstants.OSU);
                        return isSucceed;
                }
            }
            else
            {
                // false case mixpanel case                
                TrackMixpanelData(ref mcpResponse, false);
            }
            return isSucceed;
        }

        /// <summary>
        /// Starts the chain on a BackgroundWorker and returns immediately; results arrive in
        /// RestApiBackGroundWorkerCompleted.
        /// </summary>
        public void ServiceRequestAsync()
        {
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += new System.ComponentModel.DoWorkEventHandler(RestApiBackGroundWorker);
            worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(RestApiBackGroundWorkerCompleted);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// An exception thrown by the worker arrives as e.Error and is only logged. On success,
        /// non-empty messages are handed to the app manager with the FILE_OPEN context through the
        /// dispatcher of the thread raising this event. On failure, the response is tracked with
        /// requestType async.
        /// </summary>
        private void RestApiBackGroundWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                IErrorReport logger = IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString());
                logger.LogData("McpClientService::RestApiBackGroundWorkerCompleted - Exception message" + e.Error.Message, logType.Informational);
                return;
            }

            McpCallsResponse mcpResponse = (McpCallsResponse)e.Result;
            if (mcpResponse != null)
            {
                if (mcpResponse.bResult)
                {
                    Dispatcher.CurrentDispatcher.Invoke(() =>
                    {
                        string mcpMessages = mcpResponse.mcpMessages;
                        if (!string.IsNullOrEmpty(mcpMessages))
                        {
                            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").SetMcpMessages(mcpMessages, StringConstants.FILEOPEN);
                        }
                    });
                }
                else
                {
                    // false case mixpanel case
                    TrackMixpanelData(ref mcpResponse, true);                
                }
            }
        }
               
        /// <summary>
        /// ServiceRequest always assigns a new response object, so e.Result is set whenever it
        /// returns normally, and it carries the response to the completed handler.
        /// </summary>
        private void RestApiBackGroundWorker(object sender, System.ComponentModel.DoWorkEventArgs e)
        {                        
            McpCallsResponse mcpResponse = null;
            ServiceRequest(out mcpResponse);

            if (mcpResponse != null)
            {
                e.Result = mcpResponse;
            }
        }
       
        #endregion

        /// <summary>
        /// Leaves messages empty and makes no request when offline. In async mode messages also
        /// stays empty because results are delivered later through the app manager, so only sync
        /// mode can return text here.
        /// </summary>
        public void GetMessageToShow(out string messages)
        {
            messages = string.Empty;
            if (UtilityClass.IsConnectedToInternet())
            {
                if (isAsync)
                {
                    // Do not wait for the async service call to finish.
                    ServiceRequestAsync();
                }
                else
                {
                    // Wait for the sync service call to finish.
                    ServiceRequestSync(out messages);
                }
            }
        }
     }
}
