/*
 * Talks to a rules service in three HTTPS steps: execute returns a job id and the operands the
 * server wants, submit posts those operands filled from the constructor's arguments, and poll
 * waits for the job to finish and yields its messages as JSON. ServiceRequest chains the steps and
 * stops at the first failure; execute writes mcpJobId and mcpContent, which submit and poll then
 * read, so the order matters. Poll also records in ini files whether the messages ask for the
 * application to close. GetMessageToShow runs the chain inline or on a BackgroundWorker that hands
 * its result to the app manager.
 */
using System;
using Intuit.Dalvevik.Quicken.Interface;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Windows;

using Intuit.Dalvevik.Quicken.Interface.Utilities.QW;
using Garmevo.Interface.Net;
using Intuit.VALRENO.Features.Mcp.Model;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Services.Mixpanel;
using Garmevo.Interface.GarmevoConfig;
using System.Text;
using Intuit.Dalvevik.Quicken.Interface.DesktopPreference;
using Intuit.Dalvevik.Quicken.Interface.Viewmodel.Banking.Accounts;
using Intuit.VALRENO.Features.Common.Utility;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;
using System.Net;
using System.Collections.Generic;
using Intuit.Dalvevik.Quicken.Interface.QWUtility;
using Intuit.Dalvevik.Quicken.Interface.Bridge;
using System.Runtime.InteropServices;
using System.IO;
using Intuit.Dalvevik.Quicken.Capabilities.App;

namespace Intuit.VALRENO.Features.Mcp
{
    public class McpClientConstants
    {
        /// <summary>
        /// Verb names; HttpsRequest upper-cases them, so Post becomes the method string "POST".
        /// </summary>
        public enum HttpsMethod { Get, Post, Put, Delete };
    }

    public class ClientService
    {
        #region Ini file declaration
        /// <summary>
        /// Win32 call that copies the value of Key in Section of the ini at FilePath into RetVal,
        /// at most Size characters, or Default when the key is absent.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string Section, string Key, string Default, System.Text.StringBuilder RetVal, int Size, string FilePath);

        /// <summary>
        /// Win32 call that writes val under key in section of the ini at filePath, creating the
        /// entry when it is missing.
        /// </summary>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        #endregion

        #region member variables
        /// <summary>
        /// These eight values are kept only to be passed unchanged into DataItems when the execute
        /// step builds the submit body.
        /// </summary>
        String fiList;
        String aggregationType;
        String billsType;
        bool budgetExist;
        String accountType;
        String lastAggregationError;
        String dcFiList;
        String ewcFiList;

        /// <summary>
        /// Job id from the execute reply; empty until execute gets a NEW job, then used in the
        /// submit and poll URLs.
        /// </summary>
        String mcpJobId;
        /// <summary>
        /// JSON body for the submit step, serialized from DataItems during execute.
        /// </summary>
        String mcpContent;
        string mcpHook;
        /// <summary>
        /// Chooses the background path in GetMessageToShow and is also sent in the request body as
        /// isAsync.
        /// </summary>
        bool isAsync;
        #endregion

        public ulong DatasetId { get; set; }

        public string UserId { get; set; }

        /// <summary>
        /// Resolves IAuth from the IoC container and reads the dataset and user ids once, so every
        /// request this instance makes carries the ids current at construction.
        /// </summary>
        public ClientService(bool isAsync, string hook, string fiList, string aggregationType, string billsType, bool budget, string accountType, string lastAggregationError, string dcFiList, string ewcFiList)
        {
            this.mcpHook = hook;
            this.isAsync = isAsync;
            this.mcpJobId = string.Empty;
            this.mcpContent = string.Empty;
            this.fiList = fiList;
            this.aggregationType = aggregationType;
            this.billsType = billsType;
            this.budgetExist = budget;
            this.accountType = accountType;
            this.lastAggregationError = lastAggregationError;
            this.dcFiList = dcFiList;
            this.ewcFiList = ewcFiList;
            IAuth auth = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
            DatasetId = auth.GetQCSDatasetID();
            UserId = auth.GetUserID();
        }

        /// <summary>
        /// Builds an endpoint for the given rule route and verb, attaches identity, app build and
        /// version, client id and optional OAuth headers, and sends it; Get and Delete go through
        /// GetResponse, Post sends requestContent as UTF-8. Any exception is logged and the freshly
        /// constructed WebResult is returned instead of throwing, so callers judge success only by
        /// its status code.
        /// </summary>
        private WebResult HttpsRequest(McRules choice, McpClientConstants.HttpsMethod httpMethod = McpClientConstants.HttpsMethod.Post, string jobId = "", string requestContent = "")
        {
            WebResult webResult = new WebResult();

            String address = McpHelper.GetEndpoint(choice, jobId);

            try
            {
                Endpoint endpoint = new Endpoint()
                {
                    Address = address,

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

                // Each header is one "name: value" string; the user and dataset ids are the values
                // read in the constructor.
                List<string> headers = new List<string>()
                {
                    "qcs-user-id: " + UserId,
                    "qcs-dataset-id: " + DatasetId,
                    "app-build:" + MixpanelHelper.Instance.AppBuildNumber,
                    "app-version:" + MixpanelHelper.Instance.AppVersion,
                    "app-client-id:" + ConfigInfo.Instance.GetClientID()
                };
                IOAuthServices oauthServices = IoC.Resolve<IOAuthServices>("Intuit.Dalvevik.Services.Authentication.IOAuthServices");
                bool oauthenabled = oauthServices.IsSessionValid(true);
                // The OAuth header is added only while the session is valid; otherwise the request
                // goes out with the other headers alone.
                if (oauthenabled == true)
                {
                    WebHeaderCollection Header = oauthServices.GetAuthHeaderToken();
                    headers.Add(Header.ToString());
                }
                endpoint.BasicHttpBinding.CustomHeaders = headers.ToArray();

                IWebResponse webResponse = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());

                switch (httpMethod)
                {
                    case McpClientConstants.HttpsMethod.Get:
                    case McpClientConstants.HttpsMethod.Delete:
                        webResult = webResponse.GetResponse(endpoint, false);
                        break;
                    case McpClientConstants.HttpsMethod.Post:
                        webResult = webResponse.GetPostResponse(endpoint, requestContent, Encoding.UTF8, false);
                        break;
                }

            }
            catch (Exception ex)
            {
                IErrorReport reporting = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                reporting.LogData("McpClientService::MakeHttpsRequest - Exception message" + ex.Message, logType.ERROR);
            }

            return webResult;
        }

        // Make a MCP rest call to MCP server to execute the rule based service
        private Boolean ExecuteServiceRequest()
        {
            bool continueWith = false;
            WebResult webResult = HttpsRequest(McRules.Execute);

            if ((int)webResult.StatusCode == 200)
            {
                Operands operands = JsonConvert.DeserializeObject<Operands>(webResult.Response);

                if (operands.JobStatus == "NEW")
                {
                    mcpJobId = operands.JobId;
                    if (operands.OperandsCollection.Count > 0)
                    {
                        DataItems dataItems = new DataItems();
                        dataItems.PopulateDataItems(isAsync, operands, this.fiList, this.aggregationType, this.billsType, this.budgetExist, this.accountType, this.lastAggregationError, this.dcFiList, this.ewcFiList);
                        mcpContent = JsonConvert.SerializeObject(dataItems);
                        continueWith = true;
                    }
                }
            }
            else
            {
                continueWith = false;
            }

            return continueWith;
        }

        // Make a MCP rest call to send the input data asked by MCP execute call
        // This call is exected only if the MCP execute call in ExecuteServiceRequest is successful
        private Boolean SubmitDataServiceRequest()
        {
            Boolean IsSubmitDataSuccess = false;

            WebResult webResult = HttpsRequest(McRules.SubmitData, McpClientConstants.HttpsMethod.Post, mcpJobId, mcpContent);

            if ((int)webResult.StatusCode == 200)
            {
                SubmitDataResponse oSubmitDataResp = JsonConvert.DeserializeObject<SubmitDataResponse>(webResult.Response);

                if (oSubmitDataResp.JobStatus == "SUBMITTED")
                {
                    IsSubmitDataSuccess = true;
                }
            }
            return IsSubmitDataSuccess;
        }

        // Make a MCP rest call to poll the MCP server for the messages
        // This call is exected only if the previous MCP calls are successful
        private Boolean PollServiceRequest(out String mcpMessages)
        {
            Boolean IsPollSuccess = false;
            mcpMessages = "";

            StringBuilder retval = new StringBuilder(255);
            string iniPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            iniPath += "\\Quicken\\Inet\\Common\\Localweb\\Mcp\\mcp.ini";
            // The limit comes from key PollMcpAPIForCompletedState in section MCP, with "1" used
            // when the file or key is missing.
            GetPrivateProfileString("MCP", "PollMcpAPIForCompletedState", "1", retval, 255, iniPath);

            String iniKey = retval.ToString();

            try
            {
                WebResult webResult;
                var StartOfCall = System.DateTime.Now;
                TimeSpan CallDuration;
                // A do-while, so at least one poll is sent even when the limit is 0.
                do
                {
                    webResult = HttpsRequest(McRules.Poll, McpClientConstants.HttpsMethod.Get, mcpJobId);

                    if ((int)webResult.StatusCode == 200)
                    {
                        Messages messages = JsonConvert.DeserializeObject<Messages>(webResult.Response);

                        if (messages.JobStatus == "COMPLETED" || messages.JobStatus == "FAILED")
                        {
                            mcpMessages = webResult.Response;

                            //Write to Quicken.ini and closequicken.txt file
                            String iniPathToQuickenINI = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                            iniPathToQuickenINI += "\\Quicken\\Config\\QUICKEN.INI";
                            String iniPathToMessageFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                            iniPathToMessageFile += "\\Quicken\\Inet\\Common\\Localweb\\Mcp\\closequicken.txt";
                            // The whole JSON text is searched for the close marker. If found, the
                            // close flag in the config ini is set to 1 and the response saved to
                            // the message file; otherwise that file is deleted and the flag set to
                            // 0, so no file from an earlier job is left behind.
                            if (mcpMessages.Contains("CLOSE_QUICKEN"))
                            {
                                WritePrivateProfileString("MCP", "CloseQuickenExist", "1", iniPathToQuickenINI);
                                File.WriteAllText(iniPathToMessageFile, mcpMessages);
                            }
                            else
                            {
                                if (File.Exists(iniPathToMessageFile)) File.Delete(iniPathToMessageFile);
                                WritePrivateProfileString("MCP", "CloseQuickenExist", "0", iniPathToQuickenINI);
                            }

                            IsPollSuccess = true;
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }

                    // Two-second pause between polls; elapsed time is measured from before the
                    // first request.
                    System.Threading.Thread.Sleep(2000);
                    var EndOfCall = System.DateTime.Now;
                    CallDuration = EndOfCall.Subtract(StartOfCall);
                } while (CallDuration.Minutes < Convert.ToInt32(iniKey));


            }
            catch (Exception ex)
            {
                IErrorReport reporting = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                reporting.LogData("McpClientService::PollServiceRequest - Exception message" + ex.Message, logType.ERROR);
            }

            return IsPollSuccess;
        }

        /// <summary>
        /// Runs execute, submit and poll in that order, stopping at the first false; mcpMessages
        /// stays empty unless poll reached an end state, and true means a COMPLETED or FAILED job
        /// came back.
        /// </summary>
        public Boolean ServiceRequest(out String mcpMessages)
        {
            Boolean bFlag = false;
            mcpMessages = "";
            if (ExecuteServiceRequest())
            {
                if (SubmitDataServiceRequest())
                {
                    if (PollServiceRequest(out mcpMessages))
                    {
                        bFlag = true;
                    }
                }
            }


            return bFlag;
        }

        public bool ServiceRequestSync(out string mcpMessages)
        {
            return ServiceRequest(out mcpMessages);
        }

        /// <summary>
        /// Starts a new BackgroundWorker per call and returns at once; the messages arrive later
        /// through the completed handler.
        /// </summary>
        public void ServiceRequestAsync()
        {
            BackgroundWorker bgWorker = new BackgroundWorker();
            bgWorker.DoWork += RestApiBackGroundWorker;
            bgWorker.RunWorkerCompleted += RestApiBackGroundWorkerCompleted;
            bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Forwards non-empty messages to the app manager with the FILE_OPEN tag; empty messages,
        /// meaning the chain stopped early, are dropped.
        /// </summary>
        private void RestApiBackGroundWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                // An exception in the worker leaves Result unset, so nothing is handed on.
                if (e.Error != null)
                {
                    return;
                }
                string messages = e.Result.ToString();
                if (!string.IsNullOrEmpty(messages))
                {
                    IQWAppManager cqwAppManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
                    cqwAppManager.SetMcpMessages(messages, "FILE_OPEN");
                }
                return;
            });
        }

        /// <summary>
        /// Runs the whole chain on the worker thread; the bool result is dropped and only the
        /// messages string, at least empty, becomes the worker's Result.
        /// </summary>
        private void RestApiBackGroundWorker(object sender, DoWorkEventArgs e)
        {
            string messages;
            ServiceRequest(out messages);
            e.Result = messages;
        }

        /// <summary>
        /// Without an internet connection no request is made and messages stays empty. In async
        /// mode messages is also returned empty, because the real result is delivered later through
        /// SetMcpMessages.
        /// </summary>
        public void GetMessageToShow(out String messages)
        {
            messages = string.Empty;
            bool bIsConnectedToInternet = UtilityClass.IsConnectedToInternet();

            if (bIsConnectedToInternet) // Do not show error message if internet is not connected
            {
                if (isAsync)
                {
                    ServiceRequestAsync();
                }
                else
                {
                    ServiceRequestSync(out messages);
                }
            }

            return;
        }
    }
}
