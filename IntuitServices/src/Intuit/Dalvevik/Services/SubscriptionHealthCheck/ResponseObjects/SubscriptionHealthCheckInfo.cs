/*
 * Newtonsoft.Json shapes for the subscription health-check response. Each array element pairs one
 * subscription record with a payment-method health flag. GetHealthCheck reads an array of these
 * and copies the matching element's fields onto the service object.
 */
using Newtonsoft.Json;


namespace Intuit.Dalvevik.Services.SubscriptionHealthCheck.ResponseObjects
{
    public class SubscriptionHealthCheckInfo
    {
        /// <summary>
        /// Holds the subscription record, which is nested under the "Subscription" key of each
        /// element.
        /// </summary>
        [JsonProperty("Subscription")]
        public Subscription subscription { get; set; }
        [JsonProperty("paymentMethodHealthy")]
        public bool PaymentMethodHealthy { get; set; }
    }
    public class Subscription
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("productLineName")]
        public string ProductLineName { get; set; }
        [JsonProperty("productLineUriName")]
        public string ProductLineUriName { get; set; }
        [JsonProperty("tierName")]
        public string TierName { get; set; }
        [JsonProperty("tierUriName")]
        public string TierUriName { get; set; }
        /// <summary>
        /// A key missing from the JSON leaves the default value, false for these flags and null for
        /// the strings.
        /// </summary>
        [JsonProperty("active")]
        public bool Active { get; set; }
        [JsonProperty("autoRenew")]
        public bool AutoRenew { get; set; }
        [JsonProperty("userId")]
        public string UserId { get; set; }
        /// <summary>
        /// Timestamps are kept as the raw strings from the response and are never parsed into
        /// dates.
        /// </summary>
        [JsonProperty("effectiveAt")]
        public string EffectiveAt { get; set; }
        [JsonProperty("expireAt")]
        public string ExpireAt { get; set; }
        [JsonProperty("expireOn")]
        public string ExpireOn { get; set; }
        [JsonProperty("createdAt")]
        public string CreatedAt { get; set; }
        [JsonProperty("partNumber")]
        public string PartNumber { get; set; }
    }
}
