namespace EvmeFen.Feedback.Model
{
    using System;
    using System.Collections.Generic;

    using Newtonsoft.Json;

    /// <summary>
    /// Represents the data necessary for an attachment for the request to QCS 
    /// </summary>
    public class RequestAttachment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestAttachment"/> class. 
        /// Default Constructor
        /// </summary>
        public RequestAttachment()
        {
        }

        /// <summary>
        /// Gets or sets the name of the attachment
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the MimeType of the attachment
        /// </summary>
        [JsonProperty("mimeType")]
        public string MimeType { get; set; }

        /// <summary>
        /// Gets or sets the Type (logfile, screenshot)
        /// </summary>
        [JsonProperty("qcsType")]
        public string QcsType { get; set; }

        /// <summary>
        /// Gets or sets the FilePath for the attachment
        /// </summary>
        [JsonIgnore]
        public string FilePath { get; set; }
    }

    /// <summary>
    /// Represents the data necessary for the request to QCS 
    /// </summary>
    public class FeedbackRequestData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FeedbackRequestData"/> class. 
        /// Default Constructor
        /// </summary>
        public FeedbackRequestData()
        {
        }

        /// <summary>
        /// Gets or sets the Subject of the feedback
        /// </summary>
        [JsonProperty("subject")]
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets the Category of the feedback
        /// </summary>
        [JsonProperty("category")]
        public string Category { get; set; }

        /// <summary>
        /// Gets or sets the message of the feedback
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the operating system used
        /// </summary>
        [JsonProperty("os")]
        public string Os { get; set; }

        /// <summary>
        /// Gets or sets the country
        /// </summary>
        [JsonProperty("country")]
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets the usage
        /// </summary>
        [JsonProperty("usage")]
        public string Usage { get; set; }

        /// <summary>
        /// Gets or sets the build number
        /// </summary>
        [JsonProperty("buildNumber")]
        public string BuildNumber { get; set; }

        /// <summary>
        /// Gets or sets the client type
        /// </summary>
        [JsonProperty("clientType")]
        public string ClientType { get; set; }

        /// <summary>
        /// Gets or sets the device type
        /// </summary>
        [JsonProperty("deviceType")]
        public string DeviceType { get; set; }

        /// <summary>
        /// Gets or sets the user's QW product tier
        /// </summary>
        [JsonProperty("tier")]
        public string Tier { get; set; }

        /// <summary>
        /// Gets or sets the attachments for the feedback
        /// </summary>
        [JsonProperty("attachments")]
        public List<RequestAttachment> Attachments { get; set; }
    }

    /// <summary>
    /// Represents the data necessary for an attachment for the Response from QCS 
    /// </summary>
    public class ResponseAttachment
    {
        /// <summary>
        /// Gets or sets the ID
        /// </summary>
        [JsonProperty("id")]
        public object Id { get; set; }

        /// <summary>
        /// Gets or sets the ID of the feedback
        /// </summary>
        [JsonProperty("feedbackId")]
        public object FeedbackId { get; set; }

        /// <summary>
        /// Gets or sets the name of the attachement
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the MimeType of the attachment
        /// </summary>
        [JsonProperty("mimeType")]
        public string MimeType { get; set; }

        /// <summary>
        /// Gets or sets the type (logfile, screenshot)
        /// </summary>
        [JsonProperty("qcsType")]
        public string QcsType { get; set; }

        /// <summary>
        /// Gets or sets the uri used to read the attachment
        /// </summary>
        [JsonProperty("readUri")]
        public string ReadUri { get; set; }

        /// <summary>
        /// Gets or sets the uri used to 'upload' the data
        /// </summary>
        [JsonProperty("uploadUri")]
        public string UploadUri { get; set; }

        /// <summary>
        /// Gets or sets the created timestamp
        /// </summary>
        [JsonProperty("createdAt")]
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// Gets or sets the last modified timestamp
        /// </summary>
        [JsonProperty("modifiedAt")]
        public DateTime ModifiedAt { get; set; }
    }

    /// <summary>
    /// Represents the data returned from the Post Request
    /// </summary>
    public class FeedbackResponseData
    {
        /// <summary>
        /// Gets or sets the ID
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets the ownerId
        /// </summary>
        [JsonProperty("ownerId")]
        public long OwnerId { get; set; }

        /// <summary>
        /// Gets or sets the QCS dataset ID
        /// </summary>
        [JsonProperty("qcsDatasetId")]
        public long QcsDatasetId { get; set; }

        /// <summary>
        /// Gets or sets the subject
        /// </summary>
        [JsonProperty("subject")]
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets the Category
        /// </summary>
        [JsonProperty("category")]
        public string Category { get; set; }

        /// <summary>
        /// Gets or sets the usage
        /// </summary>
        [JsonProperty("usage")]
        public string Usage { get; set; }

        /// <summary>
        /// Gets or sets the current country
        /// </summary>
        [JsonProperty("country")]
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets the operating system in use
        /// </summary>
        [JsonProperty("os")]
        public string Os { get; set; }

        /// <summary>
        /// Gets or sets the build number that the user is using
        /// </summary>
        [JsonProperty("buildNumber")]
        public string BuildNumber { get; set; }

        /// <summary>
        /// Gets or sets the device type
        /// </summary>
        [JsonProperty("deviceType")]
        public string DeviceType { get; set; }

        /// <summary>
        /// Gets or sets the tier
        /// </summary>
        [JsonProperty("tier")]
        public string Tier { get; set; }

        /// <summary>
        /// Gets or sets the message
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the timestamp for when this object was created
        /// </summary>
        [JsonProperty("createdAt")]
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// Gets or sets the timestamp for when this object was last modified
        /// </summary>
        [JsonProperty("modifiedAt")]
        public DateTime ModifiedAt { get; set; }

        /// <summary>
        /// Gets or sets a list of the attachments
        /// </summary>
        [JsonProperty("attachments")]
        public List<ResponseAttachment> Attachments { get; set; }
    }
}
