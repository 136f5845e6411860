/*
 * Four yes/no flags, one per rule group, mapped to the JSON names support, research, promotion and
 * partners.
 */
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class McRuleGroups
    {
        [JsonProperty("support")]
        public bool Support { get; set; }

        [JsonProperty("research")]
        public bool Research { get; set; }

        [JsonProperty("promotion")]
        public bool Promotion { get; set; }

        [JsonProperty("partners")]
        public bool Partners { get; set; }
    }
}
