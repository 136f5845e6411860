/*
 * JSON contract for a signup reply: responseCode and responseMessage map to the two string
 * properties, while ResponseCodeEnum is not serialized and is set by the constructors or its
 * setter.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Garmevo.Interface.App
{
    [DataContract]
    public class SignUpResponse
    {
        [DataMember(Name = "responseCode")]
        public string ResponseCodeString { get; set; }

        [DataMember(Name = "responseMessage")]
        public string ResponseMessage { get; set; }

        /// <summary>
        /// A deserialized instance skips constructors, so this then holds the enum's zero value
        /// rather than UNUSED.
        /// </summary>
        public SignUpReturnCode ResponseCodeEnum { get; set; }

        public SignUpResponse()
        {
            ResponseCodeEnum = SignUpReturnCode.UNUSED;
        }

        public SignUpResponse(SignUpReturnCode retCode)
        {
            ResponseCodeEnum = retCode;
        }
    };
}
