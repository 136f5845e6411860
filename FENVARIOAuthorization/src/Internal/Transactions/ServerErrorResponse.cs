/*
 * Data contract for the authorization server's JSON error body, read by
 * HttpTransaction.HandleResponseError, which passes x_error_reason and x_error_reason_detail into
 * the resulting exception alongside error and error_description.
 */
using System.Runtime.Serialization;

namespace FENVARIO.Authorization.Internal.Transactions
{
    [DataContract]
    internal class ServerErrorResponse
    {
        [DataMember(Name = "error")]
        public string Error { get; set; }

        [DataMember(Name = "error_description")]
        public string ErrorDescription { get; set; }

        [DataMember(Name = "x_error_reason")]
        public string ErrorReason { get; set; }

        [DataMember(Name = "x_error_reason_detail")]
        public string ErrorReasonDetail { get; set; }

        [DataMember(Name = "error_uri")]
        public string ErrorUri { get; set; }
    }
}
