namespace EvmeFen.NotificationManager.RestClientService.RequestObjects
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json.Serialization;

    /// <summary>
    /// Model Class objects of Email Request Msg to be sent to Notification service
    /// </summary>
    [JsonObject]
    public class EmailRequest
    {
        /// <summary>
        /// Gets or sets the email address of the recepient
        /// </summary>
        [JsonProperty("toemail")]
        public string ToEmail { get; set; }
  
        /// <summary>
        /// Gets or sets the Name of the recepient
        /// </summary>
        [JsonProperty("toname")]
        public string ToName { get; set; }

        /// <summary>
        /// Gets or sets the List of People in To field.
        /// </summary>
        [JsonProperty("tolist")]
        public string[] ToListEmail { get; set; }

        /// <summary>
        /// Gets or sets the list of people in the Cc field
        /// </summary>
        [JsonProperty("cclist")]
        public string[] CcListEmail { get; set; }

        /// <summary>
        /// Gets or sets the List of People in Bcc field
        /// </summary>
        [JsonProperty("bcclist")]
        public string[] BccListEmail { get; set; }

        /// <summary>
        /// Gets or sets the email address of the sender
        /// </summary>
        [JsonProperty("fromemail")]
        public string FromEmail { get; set; }

        /// <summary>
        /// Gets or sets the Name of the sender
        /// </summary>
        [JsonProperty("fromname")]
        public string FromName { get; set; }

        /// <summary>
        /// Gets or sets reminder Subject.
        /// </summary>
        [JsonProperty("subject")]
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets the Email Body
        /// </summary>
        [JsonProperty("content")]
        public string EmailBody { get; set; }

        /// <summary>
        /// Gets or sets the Attachment details
        /// </summary>
        [JsonProperty("attachment")]
        public List<Attachment> Attachment { get; set; }

        /// <summary>
        /// Gets or sets whether is Attachment is required or not.
        /// </summary>
        [JsonProperty("hasattachment")]
        public bool HasAttachment { get; set; }

        /// <summary>
        /// Gets or sets the path to the file to be attached
        /// </summary>
        [JsonProperty("filepath")]
        public string FilePathName { get; set; }

        /// <summary>
        /// Gets or sets the document type.
        /// </summary>
        [JsonProperty("documenttype")]
        public string DocumentType { get; set; }

        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        [JsonProperty("fileName")]
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets whether it contains payment or not.
        /// </summary>
        [JsonProperty("haspayment")]
        public bool HasPayment { get; set; }

        /// <summary>
        /// Gets or sets the payment url.
        /// </summary>
        [JsonProperty("paymenturl")]
        public string PaymentURL { get; set; }

        /// <summary>
        /// Gets or sets the payment amount.
        /// </summary>
        [JsonProperty("paymentamount")]
        public string PaymentAmount { get; set; }
        
        /// <summary>
        /// Determines whether [should serialize file path name].
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeFilePathName()
        {
            // Json.NET calls ShouldSerialize{Property} by convention. Returning false keeps the
            // local file path out of the request JSON while still allowing it to be read in.
            return false;
        }
        
        /// <summary>
        /// Determines whether [should serialize document type].
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeDocumentType()
        {
            // DocumentType is likewise sent only one way: it can be deserialized but is never
            // serialized.
            return false;
        }
        
        /// <summary>
        /// Determines whether [should serialize has attachment].
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeHasAttachment()
        {
            // HasAttachment is never sent; the service sees only the attachment list.
            return false;
        }
        
        /// <summary>
        /// Determines whether [should serialize file name].
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeFileName()
        {
            // FileName is also left out of the outgoing JSON.
            return false;
        }
    }
}
