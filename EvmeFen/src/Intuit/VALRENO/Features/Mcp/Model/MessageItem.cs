/*
 * One message in a poll reply, mapped field by field from its JSON names; params nests a Params
 * object with rule name, link and close flag. ClientService does not deserialize these items
 * itself but passes the raw poll JSON on.
 */
using Newtonsoft.Json;
using System;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class MessageItem
    {
        [JsonProperty("messageId")]
        public long MessageId { get; set; }

        [JsonProperty("title")]
        public String Title { get; set; }

        [JsonProperty("message")]
        public String Message { get; set; }

        [JsonProperty("severity")]
        public String Severity { get; set; }

        [JsonProperty("tags")]
        public String Tags { get; set; }

        [JsonProperty("action")]
        public String Action { get; set; }

        [JsonProperty("recordId")]
        public String RecordId { get; set; }

        [JsonProperty("params")]
        public Params MessageParams { get; set; }
    }
}
