/*
 * Shape of one message read from the service's JSON: the rule it came from, the text or URL to
 * show and its content size, redisplay and dismiss settings, rule context and group, and type and
 * variant.
 */
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class Message
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("ruleId")]
        public string RuleId { get; set; }

        [JsonProperty("ruleName")]
        public string RuleName { get; set; }

        [JsonProperty("messageText")]
        public string MessageText { get; set; }

        [JsonProperty("messageUrl")]
        public string MessageUrl { get; set; }

        [JsonProperty("hook")]
        public string Hook { get; set; }

        [JsonProperty("contentWidth")]
        public int ContentWidth { get; set; }

        [JsonProperty("contentHeight")]
        public int ContentHeight { get; set; }

        /// <summary>
        /// Shares its JSON name with a TrackRequest field, which trackRemindMe serializes together
        /// with a rule context.
        /// </summary>
        [JsonProperty("reDisplayCount")]
        public int ReDisplayCount { get; set; }

        [JsonProperty("canUserDismiss")]
        public bool CanUserDismiss { get; set; }

        [JsonProperty("ruleContext")]
        public string RuleContext { get; set; }

        [JsonProperty("ruleGroup")]
        public RuleGroup RuleGroup { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("variantName")]
        public string VariantName { get; set; }
    }
}
