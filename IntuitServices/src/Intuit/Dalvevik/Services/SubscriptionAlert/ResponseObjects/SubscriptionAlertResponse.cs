/////////////////////////////////////////////////////////////////////////////////
//
// <summary>
// This file defines response object for subscriptionAlertService.
// </summary>
/////////////////////////////////////////////////////////////////////////////////
namespace Intuit.Dalvevik.Services.SubscriptionAlert.ResponseObjects
{
    using System.Diagnostics.CodeAnalysis;
    using Newtonsoft.Json;

    /// <summary>
    /// Contains the response alerts parameters that contains list of alerts.
    /// </summary>
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2118:NoFilesWithoutAttribute", Justification = "Reviewed. Suppression is OK here.")]
    public class SubscriptionAlertResponse
    {
        /// <summary>
        /// Gets or sets array of alerts .
        /// </summary>
        [JsonProperty(PropertyName = "resources")]
        public Alert[] Alerts { get; set; }
    }

    /// <summary>
    /// Contains a list of properties of the alert object.
    /// </summary>
    public class Alert
    {
        /// <summary>
        /// Gets or sets unique ID of alert object.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets alert creation timestamp.
        /// </summary>
        [JsonProperty(PropertyName = "createdAt")]
        public string CreatedAt { get; set; }

        /// <summary>
        /// Gets or sets alert updation timestamp.
        /// </summary>
        [JsonProperty(PropertyName = "modifiedAt")]
        public string ModifiedAt { get; set; }

        /// <summary>
        /// Gets or sets alert type.
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets alert group.
        /// </summary>
        [JsonProperty(PropertyName = "group")]
        public string Group { get; set; }

        /// <summary>
        /// Gets or sets alert title.
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets alert message.
        /// </summary>
        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets alert status of read .
        /// </summary>
        [JsonProperty(PropertyName = "isRead")]
        public string IsRead { get; set; }

        /// <summary>
        /// Gets or sets alert status of dismissed .
        /// In case of alert we will see only unacknowledged alerts.
        /// </summary>
        [JsonProperty(PropertyName = "isDismissed")]
        public string IsDismissed { get; set; }
    }
}
