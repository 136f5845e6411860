/*
 * Json.NET shapes for an alert response: the "resources" array is read into res, with one
 * resources element per alert.
 */
using Newtonsoft.Json;

namespace UseCases.SubscriptionAlert.ResponseObjects
{
    public class SubscriptionAlertResponse
    {
        /// <summary>
        /// Get or set the alert resources.
        /// </summary>
        [JsonProperty("resources")]
        public resources[] res { get; set; }
    }

    /// <summary>
    /// Every field, including the timestamps and the isRead and isDismissed flags, is typed as
    /// string, so callers must parse any value they need as a date or flag.
    /// </summary>
    public class resources
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("createdAt")]
        public string createdAt { get; set; }

        [JsonProperty("modifiedAt")]
        public string modifiedAt { get; set; }

        [JsonProperty("type")]
        public string type { get; set; }

        [JsonProperty("group")]
        public string group { get; set; }

        [JsonProperty("title")]
        public string title { get; set; }

        [JsonProperty("message")]
        public string message { get; set; }

        [JsonProperty("isRead")]
        public string isRead { get; set; }

        [JsonProperty("isDismissed")]
        public string isDismissed { get; set; }


    }
}
