/*
 * Reply wrapper holding the list of McRuleGroupsResource items read from "resources".
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class McRuleGroupsResponse
    {
        [JsonProperty("resources")]
        public List<McRuleGroupsResource> Resources { get; set; }
    }
}
