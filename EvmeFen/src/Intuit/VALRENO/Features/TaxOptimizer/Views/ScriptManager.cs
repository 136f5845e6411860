/*
 * Receives the responses that the page script inside TaxOptimizerMainPanel's WebBrowser sends
 * back, and routes each one by its lowercased name. A location analysis response only notifies the
 * app manager. A session status response is parsed into a flag and set on the panel's
 * IsSessionActive, which either runs the deferred request or starts SSO. An alert status response
 * is parsed into two drift flags and reported as one combined alert. Other names are only logged,
 * and any exception is logged rather than passed back to the calling script.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using EvmeFen.TaxOptimizer.ViewModels;
using System.Windows;
using EvmeFen.TaxOptimizer.Models;
using RestSharp;
using RestSharp.Deserializers;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Microsoft.Win32;

namespace EvmeFen.TaxOptimizer.Views
{
    /// <summary>
    /// COM-visible so the hosted page's script can call CallQuickenAPI through the WebBrowser's
    /// ObjectForScripting.
    /// </summary>
    [ComVisible(true)]
    public class ScriptManager
    {
        /// <summary>
        /// The panel whose IsSessionActive setter receives each parsed session result. It is set
        /// once, in the constructor.
        /// </summary>
        private readonly TaxOptimizerMainPanel taxOptimizerMainPanel;

        public ScriptManager(TaxOptimizerMainPanel taxOptimizerMainPanel)
        {
            this.taxOptimizerMainPanel = taxOptimizerMainPanel;
        }

        /// <summary>
        /// Called from page script. responseName picks the branch, and data is read only as a
        /// string, and only in the session and alert branches.
        /// </summary>
        public void CallQuickenAPI(string responseName, string context, object data)
        {
            try
            {
                // Lowercasing makes the response-name match case-insensitive. A null responseName
                // throws here and is logged by the catch.
                responseName = responseName.ToLower();
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("JScript API response: " + responseName);
                // String concatenation turns a null data into an empty value in this log line, so
                // it cannot throw here.
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("JScript API response data: " + data);
                if (responseName == "setlocationanalysisrequestdataresponse")
                {
                    IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("Location analysis completed");
                    // data is not inspected for this response. Its arrival alone signals that the
                    // analysis finished.
                    IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").LocationAnalysisCompleted();
                }
                else if (responseName == "getsessionstatusresponse")
                {
                    string resp = data as string;
                    if (resp != null)
                    {
                        // Expected shape is two '&'-separated fields, the second being
                        // "Authenticated=<bool>". For example, "x&Authenticated=True" gives true.
                        string[] respArray = resp.Split('&');
                        if (respArray.Length == 2)
                        {
                            // Replace strips the prefix wherever it appears and leaves a field
                            // without it unchanged, so "x&True" also parses to true.
                            string isSessionActive = respArray[1].Replace("Authenticated=", "");
                            Boolean isSession;
                            // An unparsable value leaves isSession false. Setting IsSessionActive
                            // to false starts SSO instead of running the pending request.
                            bool.TryParse(isSessionActive, out isSession);
                            taxOptimizerMainPanel.IsSessionActive = isSession;
                        }
                        else
                        {
                            // A wrong field count, like non-string data below, counts as no
                            // session and so starts SSO through the setter.
                            taxOptimizerMainPanel.IsSessionActive = false;
                        }
                    }
                    else
                    {
                        taxOptimizerMainPanel.IsSessionActive = false;
                    }
                }
                else if (responseName == "getalertstatusresponse")
                {
                    IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("Alert response received");
                    string resp = data as string;
                    if (resp != null)
                    {
                        string[] respArray = resp.Split('&');
                        // Expected shape is three fields: a first field, then
                        // LocationDriftAlert=<bool> and AllocationDriftAlert=<bool>. One alert is
                        // raised if either flag is true.
                        if (respArray.Length == 3)
                        {
                            string locationAlert = respArray[1].Replace("LocationDriftAlert=", "");
                            string allocationAlert = respArray[2].Replace("AllocationDriftAlert=", "");

                            Boolean locationAlertFlag, allocationAlertFlag;
                            bool.TryParse(locationAlert, out locationAlertFlag);
                            bool.TryParse(allocationAlert, out allocationAlertFlag);
                            // Example: "a&LocationDriftAlert=False&AllocationDriftAlert=True"
                            // gives false and true, so true is passed.
                            IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").LocationAndAllocationDriftAlerts(locationAlertFlag == true || allocationAlertFlag == true);
                            // This completion event is tracked only for a well-formed three-field
                            // response.
                            IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker").TrackFeatureEvent("checkForAlertsCompletedInTaxOp");
                        }
                        else
                        {
                            // A response with the wrong field count clears the alert. Non-string
                            // data reports nothing at all.
                            IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").LocationAndAllocationDriftAlerts(false);
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from parsing or from the resolved services end here as error logs,
                // and the script call returns normally.
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("Exception was parsing JScript return in TO App " + e, logType.Error);
            }
        }
    }
}
