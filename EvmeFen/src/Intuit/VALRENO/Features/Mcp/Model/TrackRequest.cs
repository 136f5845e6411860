/*
 * Body that trackRemindMe serializes and POSTs: the remind-me-later flag, the redisplay count and
 * the rule context.
 */
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class TrackRequest
    {
        [JsonProperty("isRemindMeLater")]
        public bool IsRemindMeLater { get; set; }

        [JsonProperty("reDisplayCount")]
        public int ReDisplayCount { get; set; }

        [JsonProperty("ruleContext")]
        public string RuleContext { get; set; }
    }
}
