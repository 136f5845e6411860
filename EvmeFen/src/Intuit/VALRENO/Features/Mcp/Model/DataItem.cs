/*
 * One operand name and its value, which PopulateDataItems fills, serialized to JSON by its runtime
 * type.
 */
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class DataItem
    {
        [JsonProperty("operandName")]
        public string OperandName { get; set; }

        [JsonProperty("operandValue")]
        public object OperandValue { get; set; }
    }
}
