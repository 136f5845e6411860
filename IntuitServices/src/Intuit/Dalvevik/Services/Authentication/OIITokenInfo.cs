/*
 * Data-contract shape for a token response, which binds only its "access_token" member to
 * AccessToken.
 */
using System.Runtime.Serialization;

namespace Intuit.Dalvevik.Services.Authentication
{
    [System.Runtime.Serialization.DataContractAttribute()]
    class OIITokenInfo
    {
        [System.Runtime.Serialization.DataMemberAttribute(Name = "access_token")]
        public string AccessToken { get; set; }
    }
}
