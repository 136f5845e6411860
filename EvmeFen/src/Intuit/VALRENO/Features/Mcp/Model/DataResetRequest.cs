/*
 * Body that resetDataset POSTs, carrying only the old dataset id.
 */
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class DataResetRequest
    {
        [JsonProperty("oldDatasetId")]
        public string OldDatasetId { get; set; }
    }
}
