/*
 * Receipt payload as deserialized from JSON: user identity, the echoed device and application
 * entries, generation and refresh timestamps as strings, and the entitlements array that
 * SubscriptionClientService scans.
 */
using Newtonsoft.Json;
using CyroLix.SubscriptionInfo.RequestObjects;

namespace CyroLix.SubscriptionInfo.ResponseObjects
{   
    public class SubscriptionResponse
    {
        [JsonProperty("userId")]
        public string userId { get; set; }
        [JsonProperty("username")]
        public string username { get; set; }
        [JsonProperty("deviceId")]
        public Device deviceId { get; set; }
        [JsonProperty("applicationId")]
        public Application applicationId { get; set; }
        [JsonProperty("generatedAt")]
        public string generatedAt { get; set; }
        [JsonProperty("refreshRequestedBy")]
        public string refreshRequestedBy { get; set; }
        [JsonProperty("entitlements")]
        public Entitlements[] entitlements { get; set; }
    }
}
