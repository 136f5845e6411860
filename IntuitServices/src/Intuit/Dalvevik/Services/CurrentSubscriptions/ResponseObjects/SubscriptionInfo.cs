/*
 * Json.NET binds one subscription record from a JSON response to these properties, using the names
 * in each JsonProperty attribute. Any member the JSON lacks keeps its default value.
 */
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Services.CurrentSubscriptions.ResponseObjects
{
    public class SubscriptionInfo
    {
        [JsonProperty("id")]
        public string SubscriptionId { get; set; }

        [JsonProperty("productLineName")]
        public string ProductLineName { get; set; }

        [JsonProperty("productLineUriName")]
        public string ProductLineUriName { get; set; }

        [JsonProperty("tierName")]
        public string TierName { get; set; }

        [JsonProperty("tierUriName")]
        public string TierUriName { get; set; }

        /// <summary>
        /// A missing "active" or "autoRenew" member leaves the value false.
        /// </summary>
        [JsonProperty("active")]
        public bool Active { get; set; }

        [JsonProperty("autoRenew")]
        public bool AutoRenew { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// Timestamps stay as raw strings; nothing here parses or checks their format, so callers
        /// must parse them.
        /// </summary>
        [JsonProperty("effectiveAt")]
        public string EffectiveAt { get; set; }

        [JsonProperty("expireAt")]
        public string ExpireAt { get; set; }

        [JsonProperty("expireOn")]
        public string ExpireOn { get; set; }

        [JsonProperty("inactiveAt")]
        public string InactiveAt { get; set; }

        [JsonProperty("createdAt")]
        public string CreatedAt { get; set; }

    }
}
