/*
 * Request-body shapes for the message service, where each JsonProperty gives the camel-case field
 * name sent on the wire. TrackRequest and DataResetRequest are serialized by McpRuleGroups, and
 * DataItem pairs one operand name with a value of any JSON type.
 */
using Newtonsoft.Json;


namespace EvmeFen.Mcp.Model
{
    public class TrackRequest
    {
        [JsonProperty("isRemindMeLater")]
        public bool IsRemindMeLater { get; set; }

        [JsonProperty("reDisplayCount")]
        public int ReDisplayCount { get; set; }

        [JsonProperty("ruleContext")]
        public string RuleContext { get; set; }

        [JsonProperty("ruleId")]
        public string RuleId { get; set; }

        [JsonProperty("ruleGroup")]
        public string RuleGroup { get; set; }
    }

    public class DataResetRequest
    {
        [JsonProperty("oldDatasetId")]
        public string OldDatasetId { get; set; }
    }
    /// <summary>
    /// One flag per rule group, serialized as support, research, promotion and partners.
    /// </summary>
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
    public class DataItem
    {
        [JsonProperty("operandName")]
        public string OperandName { get; set; }

        [JsonProperty("operandValue")]
        public object OperandValue { get; set; }
    }

}
