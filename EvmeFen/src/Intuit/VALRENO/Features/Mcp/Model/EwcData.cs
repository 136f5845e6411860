/*
 * Payload for an EWC operand carrying one string under the JSON name month.
 */
using System;
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class EwcData
    {
        [JsonProperty("month")]
        public String Month { get; set; }
    }
}
