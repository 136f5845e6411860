/*
 * Payload for an FI operand, serialized under the shown JSON names: the aggregation type and a
 * list of FI entries. FiCount is nullable and DataItems does not set it, so it serializes as null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class AggregationData
    {
        [JsonProperty("aggregationType")]
        public String AggregationType
        {
            get;
            set;
        }

        [JsonProperty("fiList")]
        public List<string> FiList
        {
            get;
            set;
        }

        // if FI aggregation (without downloading transactions), we should still pass fiCount
        [JsonProperty("fiCount")]
        public int? FiCount
        {
            get;
            set;
        }
    }
}
