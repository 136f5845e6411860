/*
 * JSON model for a rent reminder request, with each property bound to a fixed key: mostly lower
 * case, while the owner address and phone keys use camel case. All fields are strings apart from
 * haspayment, so amounts, the due day, the overdue months and the grace period arrive as text and
 * RentReminderHelper parses them.
 */
using Newtonsoft.Json;

namespace EvmeFen.RentReminder.Model
{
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

        [JsonProperty("rentamount")]
        public string RentAmount { get; set; }

        /// <summary>
        /// Day of the month the rent falls due. RentReminderHelper turns 0 or an unparseable value
        /// into 1 and clamps a value larger than the month length.
        /// </summary>
        [JsonProperty("rentduedate")]
        public string RentDueDate { get; set; }

        /// <summary>
        /// Number of months overdue: 1 counts as late only after the grace period, 2 or more always
        /// count as late.
        /// </summary>
        [JsonProperty("duemonths")]
        public string DueMonths { get; set; }

        [JsonProperty("latefeesamount")]
        public string LateFeesAmount { get; set; }

        /// <summary>
        /// Days after the due day before a single overdue month counts as late.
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

        [JsonProperty("haspayment")]
        public bool HasPayment { get; set; }

        [JsonProperty("paymenturl")]
        public string PaymentURL { get; set; }
    }
}
