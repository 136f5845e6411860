/*
 * Shapes of the JSON that QuickenReceipt decodes from a receipt's signed content: user, device,
 * application, generation time and a list of entitlements, each with an id and an expiry time kept
 * as text. Device and Application reuse the request classes.
 */
using RI = UseCases.SubscriptionInfo.RequestObjects;

namespace UseCases.SubscriptionInfo.ResponseObjects
{
    public class SubscriptionResponse
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "userId")]
        public string userId { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "username")]
        public string username { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "deviceId")]
        public RI.Device deviceId { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "applicationId")]
        public RI.Application applicationId { get; set; }

        /// <summary>
        /// Kept as text; QuickenReceipt.GenerationTime parses it with DateTime.Parse.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "generatedAt")]
        public string generatedAt { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "refreshRequestedBy")]
        public string refreshRequestedBy { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "entitlements")]
        public Entitlements[] entitlements { get; set; }
    }

    public class Entitlements
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
        public string id { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "expiresAt")]
        public string expiresAt { get; set; }
    }
}
