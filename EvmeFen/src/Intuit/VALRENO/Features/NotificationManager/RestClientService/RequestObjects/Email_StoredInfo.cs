namespace EvmeFen.NotificationManager.RestClientService.RequestObjects
{
    using Newtonsoft.Json;

    /// <summary>
    /// Model Class to hold the details of email which needs to persisted.
    /// </summary>
    [JsonObject]
    public class Email_StoredInfo
    {
        /// <summary>
        /// Gets or sets the email address of the sender
        /// </summary>
        [JsonProperty("from")]
        public string FromEmail { get; set; }

        /// <summary>
        /// Gets or sets reminder Subject.
        /// </summary>
        [JsonProperty("subject")]
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets whether to Use Stored Subject or not.
        /// </summary>
        [JsonProperty("usestoredsubject")]
        public bool Usestoredsubject { get; set; }

        /// <summary>
        /// Gets or sets EmailId List.
        /// </summary>
        [JsonProperty("emailids")]
        public string[] EmailIDList { get; set; }
    }
}
