/*
 * Maps one client configuration entry from JSON, renaming the propKey and propVal fields to
 * ConfigKey and ConfigValue; the createdAt and modifiedAt timestamps stay unparsed strings.
 */
using Newtonsoft.Json;

namespace EvmeFen.ClientConfig.Model
{
    public class ClientConfigModel
    {
        [JsonProperty("clientType")]
        public string ClientType { get; set; }

        [JsonProperty("groupName")]
        public string GroupName { get; set; }

        /// <summary>
        /// ConfigKey is the value that ClientConfigResponse.GetClientConfigModel matches on.
        /// </summary>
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
