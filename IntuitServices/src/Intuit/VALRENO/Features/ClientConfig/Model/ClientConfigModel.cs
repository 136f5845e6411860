/*
 * Holds one configuration entry from the server's resources list. propKey and propVal map to
 * ConfigKey and ConfigValue: ClientConfigResponse looks entries up by ConfigKey, and callers parse
 * ConfigValue. Timestamps stay as raw strings.
 */
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.ClientConfig.Model
{
    public class ClientConfigModel
    {
        [JsonProperty("clientType")]
        public string ClientType { get; set; }

        [JsonProperty("groupName")]
        public string GroupName { get; set; }

        [JsonProperty("propKey")]
        public string ConfigKey { get; set; }

        [JsonProperty("propVal")]
        public string ConfigValue { get; set; }

        [JsonProperty("isDeleted")]
        public bool IsDeleted { get; set; }

        [JsonProperty("id")]
        public string ConfigId { get; set; }

        [JsonProperty("createdAt")]
        public string CreatedAt { get; set; }

        [JsonProperty("modifiedAt")]
        public string ModifiedAt { get; set; }
    }
}
