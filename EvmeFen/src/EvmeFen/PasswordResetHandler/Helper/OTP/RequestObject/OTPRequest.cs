/*
 * JSON request bodies for the OTP calls: the channel a code is sent on, and the code to verify.
 */
using Newtonsoft.Json;

namespace EvmeFen.PasswordResetHandler.Helper.OTP.RequestObject
{
    [JsonObject]
    public class OTPRequest
    {
        [JsonProperty("channel")]
        public string Channel { get; set; }
    }

    [JsonObject]
    public class VerifyOTPRequest
    {
        [JsonProperty("mfaCode")]
        public string MfaCode { get; set; }
    }
}
