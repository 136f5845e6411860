using System;

namespace Garmevo.Interface.App
{
    /// <summary>
    /// Subscription information query; the handler fills in the signed-in user's subscription
    /// record and sets Result when it could read it.
    /// </summary>
    public class SubscriptionInfoArgs : EventArgs
    {
        public bool Result { get; set; }
        public string userId { get; set; }
        public string username { get; set; }
        public string deviceId { get; set; }
        public string applicationIdPlatform { get; set; }
        public string applicationIdVersion { get; set; }
        public string SkuName { get; set; }
        public string InternalSkuName { get; set; }
        public string EntitlementCountry { get; set; }
        public string SubscrExpiryDate { get; set; }
        public string RefreshRequestedByDate { get; set; }
        public string GeneratedAtDate { get; set; }
        public bool IsEntitlementPresent { get; set; }

        /// <summary>
        /// Whether the record holds an entitlement, as the text analytics report it.
        /// </summary>
        public string GetEntitlementStatus()
        {
            return IsEntitlementPresent.ToString();
        }
    }
}
