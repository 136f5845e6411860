/*
 * Reply shape for the OTP service: Newtonsoft maps the lowercase JSON keys status, mfaChannel,
 * phone, email and maid onto these string properties.
 */
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.PasswordResetHandler.Helper.OTP.ResponseObject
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
