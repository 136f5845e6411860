/*
 * JSON shapes for a receipt's content: the user, device and application it was issued for,
 * timestamps kept as strings, and a list of entitlements. Each entitlement carries an id, an
 * expiry, an alert cutoff and an active flag. QuickenReceipt deserializes into these types, and
 * SubscriptionClientService reads them.
 */
namespace Intuit.Dalvevik.Services.SubscriptionInfo.ResponseObjects
{
    using Intuit.Dalvevik.Services.SubscriptionInfo.RequestObjects;
    using Newtonsoft.Json;

    public class SubscriptionResponse
    {
        [JsonProperty(PropertyName = "userId")]
        public string userId { get; set; }
        [JsonProperty(PropertyName = "username")]
        public string username { get; set; }
        [JsonProperty(PropertyName = "deviceId")]
        public Device deviceId { get; set; }

        [JsonProperty(PropertyName = "applicationId")]
        public Application applicationId { get; set; }

        /// <summary>
        /// Kept as text; readers convert it with DateTime.Parse in the current culture.
        /// </summary>
        [JsonProperty(PropertyName = "generatedAt")]
        public string generatedAt { get; set; }

        [JsonProperty(PropertyName = "refreshRequestedBy")]
        public string refreshRequestedBy { get; set; }

        /// <summary>
        /// SetReceipt and ReadBillPaySubscrInfo read Length directly, so an empty array means no
        /// entitlement is present.
        /// </summary>
        [JsonProperty(PropertyName = "entitlements")]
        public Entitlements[] entitlements { get; set; }

        public SubscriptionResponse()
        {
        }
    }

    /// <summary>
    /// Each id is matched exactly against the known product or bill-pay SKU lists, such as
    /// "US_QUICKEN_DELUXE".
    /// </summary>
    public class Entitlements
    {
        [JsonProperty(PropertyName = "id")]
        public string id { get; set; }
        [JsonProperty(PropertyName = "expiresOn")]
        public string expiresOn { get; set; }
        [JsonProperty(PropertyName = "checkAlertsUntil")]
        public string checkAlertsUntil { get; set; }
        [JsonProperty(PropertyName = "active")]
        public bool active { get; set; }
    }
}
