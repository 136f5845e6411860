/*
 * Data holder for an OTP service response; Json.NET maps each camel-case JSON key to its property,
 * and a key missing from the JSON leaves that property null.
 */
using Newtonsoft.Json;

namespace EvmeFen.PasswordResetHandler.Helper.OTP.ResponseObject
{
    [JsonObject]
    public class OTPResponse
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("mfaChannel")]
        public string MfaChannel { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("maid")]
        public string Maid { get; set; }
    }
}
