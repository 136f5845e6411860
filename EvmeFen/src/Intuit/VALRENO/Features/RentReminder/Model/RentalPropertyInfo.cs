/*
 * JSON data contract for a rent reminder request that maps lowercase keys, with a few owner and
 * phone keys in camel case, to the owner, tenant, property, amount and email fields the reminder
 * helper reads.
 */
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.RentReminder.Model
{
    /// <summary>
    /// Data contract file used for request and response info 
    /// </summary>

    [JsonObject]
    public class RentalPropertyInfo
    {
        [JsonProperty("ownername")]
        public string OwnerName { get; set; }

        [JsonProperty("owneremailid")]
        public string OwnerEmailID { get; set; }

        [JsonProperty("tenantname")]
        public string TenantName { get; set; }

        [JsonProperty("tenantemailid")]
        public string TenantEmailID { get; set; }

        [JsonProperty("addressname")]
        public string AddressName { get; set; }

        [JsonProperty("addressstreet")]
        public string AddressStreet { get; set; }

        [JsonProperty("addresscity")]
        public string AddressCity { get; set; }

        [JsonProperty("addressstate")]
        public string AddressState { get; set; }

        [JsonProperty("addresszipcode")]
        public string AddressZipcode { get; set; }

        /// <summary>
        /// Parsed as a double; unparsable text counts as 0.
        /// </summary>
        [JsonProperty("rentamount")]
        public string RentAmount { get; set; }

        /// <summary>
        /// Day of the month as text; an empty, 0 or unparsable value means the 1st, and a day past
        /// the month's end becomes its last day.
        /// </summary>
        [JsonProperty("rentduedate")]
        public string RentDueDate { get; set; }

        /// <summary>
        /// Number of months owed, as text; any value above one always adds late fees.
        /// </summary>
        [JsonProperty("duemonths")]
        public string DueMonths { get; set; }
        
        [JsonProperty("latefeesamount")]
        public string LateFeesAmount { get; set; }

        /// <summary>
        /// Days after the due day before a fee applies; an empty value defaults to 1 and an
        /// unparsable one to 0.
        /// </summary>
        [JsonProperty("graceperiod")]
        public string GracePeriod { get; set; }

        [JsonProperty("emailsubject")]
        public string EmailSubject { get; set; }

        [JsonProperty("ownerAddressstreet")]
        public string OwnerAddressstreet { get; set; }

        [JsonProperty("ownerAddresscity")]
        public string OwnerAddresscity { get; set; }

        [JsonProperty("ownerAddressstate")]
        public string OwnerAddressstate { get; set; }

        [JsonProperty("ownerAddresszipcode")]
        public string OwnerAddresszipcode { get; set; }

        [JsonProperty("ownerPhoneNumber")]
        public string OwnerPhoneNumber { get; set; }

        [JsonProperty("tenantPhoneNumber")]
        public string TenantPhoneNumber { get; set; }

        /// <summary>
        /// Copied unchanged into the email request; it is the only non-string field.
        /// </summary>
        [JsonProperty("haspayment")]
        public bool HasPayment { get; set; }

        [JsonProperty("paymenturl")]
        public string PaymentURL { get; set; }
    }
}
