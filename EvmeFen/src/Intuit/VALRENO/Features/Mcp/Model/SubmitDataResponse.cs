/*
 * Submit reply; ClientService accepts the submit only when jobStatus equals SUBMITTED.
 */
using Newtonsoft.Json;
using System;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class SubmitDataResponse
    {
        [JsonProperty("jobStatus")]
        public String JobStatus { get; set; }
    }
}
