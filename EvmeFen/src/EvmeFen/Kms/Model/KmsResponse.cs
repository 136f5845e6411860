/*
 * Holds the key service response as deserialized by Newtonsoft.Json, with each JsonProperty
 * mapping a camelCase JSON field to its property.
 */
using Newtonsoft.Json;
using System;


namespace EvmeFen.Kms.Model
{
    /// <summary>
    /// Model class for KMS service response
    /// </summary>
    public class KmsResponse
    {
        [JsonProperty("clientId")]
        public string ClientId { get; set; }

        [JsonProperty("keyId")]
        public string KeyId { get; set; }

        [JsonProperty("version")]
        public int Version { get; set; }

        [JsonProperty("keyExpiresAt")]
        public DateTime KeyExpiresAt { get; set; }

        /// <summary>
        /// KmsHelper reads only this field and adds the PEM header and footer itself.
        /// </summary>
        [JsonProperty("publicKey")]
        public string PublicKey { get; set; }

        [JsonProperty("signature")]
        public string Signature { get; set; }
    }
}
