/*
 * Execute reply shape and submit body fragment: operand list, job id and job status; ClientService
 * needs jobStatus NEW and a non-empty list before submitting.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class Operands
    {
        [JsonProperty("operands")]
        public List<OperandItems> OperandsCollection { get; set; }

        [JsonProperty("jobId")]
        public String JobId { get; set; }

        [JsonProperty("jobStatus")]
        public String JobStatus { get; set; }
    }
}
