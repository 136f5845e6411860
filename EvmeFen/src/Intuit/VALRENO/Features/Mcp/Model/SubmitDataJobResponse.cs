/*
 * Holds a job id and job status read from the JSON reply.
 */
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class SubmitDataResponse
    {
        [JsonProperty("jobId")]
        public string JobId { get; set; }

        [JsonProperty("jobStatus")]
        public string JobStatus { get; set; }
    }
}
