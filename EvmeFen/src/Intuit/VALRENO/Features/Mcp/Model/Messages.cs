/*
 * Envelope for a message job, holding the job id, its status and the Message objects listed under
 * "messages".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class Messages
    {
        [JsonProperty("jobId")]
        public string JobId { get; set; }

        [JsonProperty("jobStatus")]
        public string JobStatus { get; set; }

        [JsonProperty("messages")]
        public List<Message> MessagesCollection { get; set; }
    }
}
