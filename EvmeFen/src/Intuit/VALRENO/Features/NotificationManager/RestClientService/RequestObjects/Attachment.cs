namespace EvmeFen.NotificationManager.RestClientService.RequestObjects
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    
    /// <summary>
    /// Sub Model Class to fill Attached File details in Email request
    /// </summary>
    public class Attachment
    {
        /// <summary>
        /// Gets or sets the document identifier.
        /// </summary>
        /// <value>
        /// The document identifier.
        /// </value>
        public string documentId { get; set; }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public string size { get; set; }
    }
}
