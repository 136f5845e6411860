/*
 * Deserialization targets for the health-check response. GetHealthCheck reads the body as an array
 * of SubscriptionHealthCheckInfo, each pairing one Subscription with a payment-health flag.
 * SubscriptionAlertClientService keeps static instances of both types and uses only AutoRenew and
 * PaymentMethodHealthy.
 */
using Newtonsoft.Json;
namespace CyroLix.SubscriptionHealthCheck.ResponseObjects
{
    public class SubscriptionHealthCheckInfo
    {
        [JsonProperty("Subscription")]
        public Subscription subscription { get; set; }

        /// <summary>
        /// A missing key leaves this false, which callers treat as unhealthy payment.
        /// </summary>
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

        [JsonProperty("active")]
        public bool Active { get; set; }

        [JsonProperty("autoRenew")]
        public bool AutoRenew { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }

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
