/*
 * One entitlement from a receipt: its id, expiry and alert-until timestamps kept as raw strings,
 * and an active flag.
 */
using Newtonsoft.Json;

namespace CyroLix.SubscriptionInfo.ResponseObjects
{
    public class Entitlements
    {
        [JsonProperty("id")]
        public string id { get; set; }
        [JsonProperty("expiresOn")]
        public string expiresOn { get; set; }
        [JsonProperty("checkAlertsUntil")]
        public string checkAlertsUntil { get; set; }
        [JsonProperty("active")]
        public bool active { get; set; }
    }
}
