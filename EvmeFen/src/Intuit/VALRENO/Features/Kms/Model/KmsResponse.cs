/*
 * Holds the JSON reply of the key-management service, with each camelCase JSON field mapped to its
 * property by Newtonsoft. KmsHelper reads only PublicKey, which it expects as a base64 key body
 * without PEM markers.
 */
using Newtonsoft.Json;
using System;

namespace Intuit.VALRENO.Features.Kms.Model
{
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

        [JsonProperty("publicKey")]
        public string PublicKey { get; set; }

        [JsonProperty("signature")]
        public string Signature { get; set; }
    }
}
