/*
 * One operand entry: an object name and an untyped data payload that Newtonsoft serializes by its
 * runtime type.
 */
using Newtonsoft.Json;
using System;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class OperandItems
    {
        [JsonProperty("object")]
        public String Object { get; set; }

        [JsonProperty("data")]
        public Object Data { get; set; }

    }
}
