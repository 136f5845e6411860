/*
 * Fetches rule groups and user preferences only when the user has opted in to marketing and an
 * internet connection is available; otherwise the out value stays empty. Both calls create the
 * backend McpRuleGroups from the MarketingEmailBackend namespace and return whatever string it
 * writes, ignoring its bool result.
 */
using System.Runtime.CompilerServices;
using Intuit.Dalvevik.Quicken.Interface.QWUtility;
using System.Windows;
using Intuit.VALRENO.Features.Common.Utility;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Services.Authentication;

namespace Intuit.VALRENO.Features.Mcp
{
    public partial class McpRuleGroups
    {
        #region member variables
        private UserPreference _userPreference = null;
        #endregion

        public void GetRuleGroups(out string ruleGroup)
        {
            ruleGroup = string.Empty;

            if (QWUtility.IsMarketingOptIn())
            {
                if (UtilityClass.IsConnectedToInternet())
                {
                    MarketingEmailBackend.McpRuleGroups mcpRuleGrps = new MarketingEmailBackend.McpRuleGroups();
                    bool RuleGroupsBackEnd = mcpRuleGrps.GetRuleGroups(out ruleGroup);
                }
            }
        }

        public void GetUserPreferences(out string value)
        {
            value = string.Empty;

            if (QWUtility.IsMarketingOptIn())
            {
                if (UtilityClass.IsConnectedToInternet())
                {
                    MarketingEmailBackend.McpRuleGroups mcpRuleGrps = new MarketingEmailBackend.McpRuleGroups();
                    bool UserPreferencesBackEnd = mcpRuleGrps.GetUserPreferences(out value);
                }
            }
        }
    }
}
