/*
 * JSON shapes for key-recovery responses: one holds a keyRecoveryBlock string, the other a string
 * under the key data.
 */
using Newtonsoft.Json;
namespace EvmeFen.PasswordResetHandler.Helper.PasswordKey
{
    public class KmsKeyRecoveryBlock
    {
        [JsonProperty("keyRecoveryBlock")]
        public string KeyRecoveryBlock { get; set; }

    }

    public class KmsDataFilePassword
    {
        [JsonProperty("data")]
        public string data { get; set; }
    }
}
