/*
 * Static entry points for the rules feature: ShowMcpDialog runs one ClientService exchange and
 * returns its messages, the tracking, reset, preference and rule-group calls each forward to a new
 * McpRuleGroups, and GetEndpoint builds every service URL from the authentication service's base
 * address plus a route chosen by the McRules value.
 */
using System;
using System.Runtime.CompilerServices;
using Intuit.Dalvevik.Quicken.Interface.QWUtility;
using System.Windows;
using Intuit.VALRENO.Features.Common.Utility;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.Logger;
using Intuit.Dalvevik.Quicken.Interface.Bridge;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;

namespace Intuit.VALRENO.Features.Mcp
{
    public static class McpHelper
    {
        #region Interface methods
        /// <summary>
        /// Creates a ClientService for one exchange and returns its messages; offline or in async
        /// mode this is an empty string, with async results handed on later by the service itself.
        /// </summary>
        public static String ShowMcpDialog(bool isAsync, string strHook, string strFiList, string strAggregationType, string strBillsType
                                            , bool budgetExist, string strAccountType, string strLastAggregationError, string strDcFiList, string strEwcFiList)
        {
            ClientService cs = new ClientService(isAsync, strHook, strFiList, strAggregationType, strBillsType
                                                , budgetExist, strAccountType, strLastAggregationError, strDcFiList, strEwcFiList);

            String messages;
            cs.GetMessageToShow(out messages);

            return messages;
        }

        /// <summary>
        /// This and the other forwarding methods create a new McpRuleGroups per call, so no state
        /// is shared between calls.
        /// </summary>
        public static bool TrackRemindMeLater(string strJobID, string strRuleContext, bool isRemindMeLater, int reDisplayCount)
        {
            McpRuleGroups mcp = new McpRuleGroups();
            return mcp.trackRemindMe(strJobID, strRuleContext, isRemindMeLater, reDisplayCount);
        }

        public static bool ResetDataset(string oldDatasetId)
        {
            McpRuleGroups mcp = new McpRuleGroups();
            return mcp.resetDataset(oldDatasetId);
        }

        public static void TrackRemindMeLaterAsync(string strJobID, string strRuleContext, bool isRemindMeLater, int reDisplayCount)
        {
            McpRuleGroups mcp = new McpRuleGroups();
            mcp.trackRemindMeAsync(strJobID, strRuleContext, isRemindMeLater, reDisplayCount);
        }

        public static bool SetPreferencesMCP(string strRequest)
        {
            McpRuleGroups mcp = new McpRuleGroups();
            return mcp.setPreferences(strRequest);
        }

        public static void SetPreferencesMCPASync(string strRequest)
        {
            McpRuleGroups mcp = new McpRuleGroups();
            mcp.setPreferencesAsync(strRequest);
        }

        /// <summary>
        /// Returns the rule groups string, empty when the user has not opted in to marketing or is
        /// offline.
        /// </summary>
        public static string GetRuleGroups()
        {
            string ruleGroups = string.Empty;
            
            McpRuleGroups mcp = new McpRuleGroups();
            mcp.GetRuleGroups(out ruleGroups);
            
            return ruleGroups;
        }

        /// <summary>
        /// Same gating as GetRuleGroups; empty when not opted in or offline.
        /// </summary>
        public static string GetUserPreferences()
        {
            string userPreferences = string.Empty;

            McpRuleGroups mcp = new McpRuleGroups();
            mcp.GetUserPreferences(out userPreferences);

            return userPreferences;
        }


        /// <summary>
        /// Appends a route for the chosen rule to the base URL from the authentication service.
        /// Example: SubmitData with jobId 42 gives base + /mc-rules/execution-jobs/42/submit-data,
        /// and Poll gives the same path ending in /poll. jobId is used only by TrackRemindMe and
        /// the job routes.
        /// </summary>
        public static string GetEndpoint(McRules choice, string jobId = "")
        {
            string address = IoC.Resolve<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices").GetIUSServerBaseURL();
            if (choice == McRules.Execute)
            {
                address += "/mc-rules/execute";
                // In test mode the execute call carries a test query string.
                if (IniFileHelper.IsTestMode())
                {
                    address += "?query=test==true";
                }
            }
            else if (choice == McRules.GetRuleGroups)
            {
                address += "/mc-rule-groups";
            }
            else if (choice == McRules.GetUserPreferences)
            {
                address += "/preferences/user/item?key=mcRuleGroupOptOuts";
            }
            else if (choice == McRules.SetPreferences)
            {
                address += "/preferences/user";
            }
            else if (choice == McRules.TrackRemindMe)
            {
                address += "/mc-messages/" + jobId + "/track";
            }
            else if (choice == McRules.ResetDataset)
            {
                address += "/mc-messages/reset-dataset";
            }
            else
            {
                // Every choice not matched above lands here; only SubmitData and Poll add a
                // suffix, so any other gets the bare job URL, which ends in a slash when jobId is
                // empty.
                address += "/mc-rules/execution-jobs/";
                address += jobId;

                if (choice == McRules.SubmitData) address += "/submit-data";
                else if (choice == McRules.Poll) address += "/poll";
            }
            return address;
        }
        #endregion

    }
}
