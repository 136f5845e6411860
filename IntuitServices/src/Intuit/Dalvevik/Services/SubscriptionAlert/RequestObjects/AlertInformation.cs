/////////////////////////////////////////////////////////////////////////////////
//
// <summary>
// This file defines request object for ProductInformationService.
// </summary>
/////////////////////////////////////////////////////////////////////////////////
namespace Intuit.Dalvevik.Services.SubscriptionAlert.RequestObjects
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Contains the fields to create productInformation request parameters.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2118:NoFilesWithoutAttribute", Justification = "Reviewed. Suppression is OK here.")]
    public class AlertInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlertInformation"/> class.
        /// </summary>
        public AlertInformation()
        {
            // The list is created up front so callers can add to it at once, and an empty request
            // still serializes as an empty array.
            this.AlertRequests = new List<AlertRequest>();
        }

        /// <summary>
        /// Gets or sets List of AlertRequests.
        /// </summary>
        [JsonProperty(PropertyName = "resources")]
        public List<AlertRequest> AlertRequests { get; set; }
    }

    /// <summary>
    /// Contains alertDetails to acknowledge 
    /// Request Object When user acknowledge the alert.
    /// </summary>
    public class AlertRequest
    {
        /// <summary>
        /// Gets or sets unique ID of alert object.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets alert status of dismissed .
        /// </summary>
        [JsonProperty(PropertyName = "isDismissed")]
        public string IsDismissed { get; set; }
    }
}
