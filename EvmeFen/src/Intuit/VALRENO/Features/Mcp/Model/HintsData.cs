/*
 * Payload for a HINTS operand: DataItems fills budget existence, online service status and a model
 * string from ProcessMCPMessages, leaving IsPrimary false and Profile null.
 */
using System;
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class HintsData
    {
        [JsonProperty("budgetExist")]
        public bool BudgetExist { get; set; }

        [JsonProperty("onlineServiceStatus")]
        public String OnlineServiceStatus { get; set; }

        [JsonProperty("paypalModel")]
        public String PaypalModel { get; set; }

        [JsonProperty("isPrimary")]
        public bool IsPrimary { get; set; }
        
        [JsonProperty("profile")]
        public Profiles Profile { get; set; }

    }
}
