/*
 * Parameters of a message: rule name, an optional link object, and a close flag held as a string.
 */
using Newtonsoft.Json;
using System;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class Params
    {
        [JsonProperty("ruleName")]
        public String RuleName { get; set; }

        [JsonProperty("link")]
        public MessageLink messageLink { get; set; }

        [JsonProperty("closeQuicken")]
        public string closeQuicken { get; set; }
    }
}
