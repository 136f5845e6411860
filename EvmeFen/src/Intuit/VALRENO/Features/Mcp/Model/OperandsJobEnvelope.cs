/*
 * Job envelope listing the requested operands; PopulateDataItems walks OperandsCollection in order
 * to build its data items.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class Operands
    {
        [JsonProperty("jobId")]
        public string JobId { get; set; }

        [JsonProperty("jobStatus")]
        public string JobStatus { get; set; }

        [JsonProperty("operands")]
        public List<Operand> OperandsCollection { get; set; }
    }
}
