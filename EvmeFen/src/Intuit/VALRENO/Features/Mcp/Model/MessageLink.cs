/*
 * Link attached to a message's params: its name and a close flag kept as a string, not a bool.
 */
using Newtonsoft.Json;
using System;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class MessageLink
    {
        [JsonProperty("name")]
        public String Name { get; set; }

        [JsonProperty("shouldCloseQuicken")]
        public String ShouldCloseQuicken { get; set; }

    }
}
