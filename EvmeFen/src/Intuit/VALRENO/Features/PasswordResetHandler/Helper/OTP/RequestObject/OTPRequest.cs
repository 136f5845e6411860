using Newtonsoft.Json;
using System;

namespace Intuit.VALRENO.Features.PasswordResetHandler.Helper.OTP.RequestObject
{
    /// <summary>
    /// Request Object for Send OTP
    /// </summary>
    [JsonObject]
    public class OTPRequest
    {
        /// <summary>
        /// Body for the send OTP call; the chosen delivery channel is serialized as "channel".
        /// </summary>
        [JsonProperty("channel")]
        public string Channel { get; set; }
    }


    /// <summary>
    /// Request Object for Verify Email and Phone MFA
    /// </summary>
    [JsonObject]
    public class VerifyOTPRequest
    {
        /// <summary>
        /// Body for the verify call; the code the user typed is serialized as "mfaCode".
        /// </summary>
        [JsonProperty("mfaCode")]
        public string MfaCode { get; set; }

    }
}
