/*
 * Describes one operand requested by the service, with an id, names and types; PopulateDataItems
 * picks the value to send by comparing Name alone.
 */
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class Operand
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("operandType")]
        public string OperandType { get; set; }

        [JsonProperty("dataType")]
        public string DataType { get; set; }
    }
}
