/*
 * Payload for a DC operand: one JSON list, dcFiList, of untyped entries.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class DcData
    {
        [JsonProperty("dcFiList")]
        public List<Object> DcFiList { get; set; }
    }
}
