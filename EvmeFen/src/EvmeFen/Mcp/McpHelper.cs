/*
 * Static entry points for the message-rules features. ShowMcpDialog runs a ClientService job, and
 * the rule-group, preference, tracking and dataset-reset calls each create a new McpRuleGroups and
 * forward to it. GetEndpoint builds the service URL used by both classes. Because each forwarding
 * call constructs McpRuleGroups, each one requests auth headers again before its own request.
 */
using Newtonsoft.Json;
using EvmeFen.Common.Utility;
using EvmeFen.Mcp.Model;
using Garmevo.Capabilities.App;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Garmevo.Interface.Net;
using CyroLix.Authentication;
using static Intuit.Dalvevik.Services.Authentication.AuthenticationServices;

namespace EvmeFen.Mcp
{
    public static class McpHelper
    {
        /// <summary>
        /// Returns non-empty text only for a synchronous, online run whose hook is OSU and whose
        /// job completed with messages; in every other case the string is empty.
        /// </summary>
        public static string ShowMcpDialog(bool isAsync, string strHook, string strFiList, string strAggregationType, string strBillsType, bool budgetExist, string strAccountType, string strLastAggregationError, string strDcFiList, string strEwcFiList)
        {
            ClientService clientService = new ClientService(isAsync, strHook, strFiList, strAggregationType, strBillsType, budgetExist, strAccountType, strLastAggregationError, strDcFiList, strEwcFiList);
            string strMessages;
            clientService.GetMessageToShow(out strMessages);
            return strMessages;
        }

        public static bool TrackRemindMeLater(string strJobID, string strRuleContext, bool isRemindMeLater, int reDisplayCount, string strRuleId, string strRuleGroup)
        {
            McpRuleGroups mcpRuleGroups = new McpRuleGroups();
            return mcpRuleGroups.trackRemindMe(strJobID, strRuleContext, isRemindMeLater, reDisplayCount, strRuleId, strRuleGroup);
        }

        public static bool ResetDataset(string oldDatasetId)
        {
            McpRuleGroups mcpRuleGroups = new McpRuleGroups();
            return mcpRuleGroups.resetDataset(oldDatasetId);
        }
         
        /// <summary>
        /// Returns before the request finishes, and the outcome is never reported to the caller.
        /// </summary>
        public static void TrackRemindMeLaterAsync(string strJobID, string strRuleContext, bool isRemindMeLater, int reDisplayCount, string strRuleId, string strRuleGroup)
        {
            McpRuleGroups mcpRuleGroups = new McpRuleGroups();
            mcpRuleGroups.trackRemindMeAsync(strJobID, strRuleContext, isRemindMeLater, reDisplayCount, strRuleId, strRuleGroup);
        }

        public static bool SetPreferencesMCP(string strRequest)
        {
            McpRuleGroups mcpRuleGroups = new McpRuleGroups();
            return mcpRuleGroups.setPreferences(strRequest);
        }

        
        public static void SetPreferencesMCPASync(string strRequest)
        {
            McpRuleGroups mcpRuleGroups = new McpRuleGroups();
            mcpRuleGroups.setPreferencesAsync(strRequest);
        }

        /// <summary>
        /// Returns the raw JSON on success, or an empty string if the request failed.
        /// </summary>
        public static string GetRuleGroups()
        {
            string str = string.Empty;
            McpRuleGroups mcpRuleGroups = new McpRuleGroups();
            mcpRuleGroups.GetRuleGroups(out str);

            return str;
        }

        public static string GetUserPreferences()
        {
            string str = string.Empty;
            McpRuleGroups mcpRuleGroups = new McpRuleGroups();
            mcpRuleGroups.GetUserPreferences(out str);

            return str;
        }
  

        /// <summary>
        /// Appends a path to the base URL from the authentication services. For example, Poll with
        /// job ID "abc" gives the base followed by "/mc-rules/execution-jobs/abc/poll". Any choice
        /// not matched earlier falls into the execution-jobs branch, where only SubmitData and Poll
        /// add a suffix. jobId is inserted exactly as given.
        /// </summary>
        public static string GetEndpoint(McRules choice, string jobId = "")
        {
            string strEndPoint = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString()).GetIUSServerBaseURL();
            if (choice == McRules.Execute)
            {
                strEndPoint += "/mc-rules/execute";
                // Test mode, as reported by IniFileHelper, adds a query to the execute URL only.
                if (IniFileHelper.IsTestMode())
                {
                    strEndPoint += "?query=test==true";
                }
            }
            else if (choice == McRules.GetRuleGroups)
            {
                strEndPoint += "/mc-rule-groups";
            }
            else if (choice == McRules.GetUserPreferences)
            {
                strEndPoint += "/preferences/user/item?key=mcRuleGroupOptOuts";
            }
            else if (choice == McRules.SetPreferences)
            {
                strEndPoint += "/preferences/user";
            }
            else if (choice == McRules.TrackRemindMe)
            {
                // The tracking URL carries the job ID in its path.
                strEndPoint += "/mc-messages/" + jobId + "/track";
            }
            else if(choice == McRules.ResetDataset)
            {
                strEndPoint += "/mc-messages/reset-dataset";
            }
            else
            {
                strEndPoint += "/mc-rules/execution-jobs/";
                strEndPoint += jobId;
                if (choice == McRules.SubmitData)
                {
                    strEndPoint += "/submit-data";
                }
                else if (choice == McRules.Poll)
                {
                    strEndPoint += "/poll";
                }
            }

            return strEndPoint;

        }
}
}
