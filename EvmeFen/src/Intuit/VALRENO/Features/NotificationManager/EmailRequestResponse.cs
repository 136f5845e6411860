namespace EvmeFen.NotificationManager
{
    using Newtonsoft.Json;

    /// <summary>
    /// Model Class objects of Email Request Msg to be sent to Notification service
    /// </summary>
    [JsonObject]
    public class EmailRequestResponse
    {
        /// <summary>
        /// Gets or sets the using url.
        /// </summary>
        /// <value>
        /// The using url.
        /// </value>
        [JsonProperty("paymenturl")]
        public string PaymentURL { get; set; }

        /// <summary>
        /// Gets or sets the display text.
        /// </summary>
        /// <value>
        /// The display text.
        /// </value>
        [JsonProperty("paymentdisplaytext")]
        public string DisplayText { get; set; }

        /// <summary>
        /// Gets or sets the canceled.
        /// </summary>
        /// <value>
        /// The canceled.
        /// </value>
        [JsonProperty("canceled")]
        public string Canceled { get; set; }
    }
}
