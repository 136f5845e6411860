/*
 * Wraps the server's "resources" list of configuration entries. The constructor starts the list
 * empty, so a response without resources finds nothing. GetClientConfigModel scans the list in
 * order and returns the first entry whose key matches exactly, or null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.ClientConfig.Model
{
    public class ClientConfigResponse
    {
        public ClientConfigResponse()
        {
            ConfigCollection = new List<ClientConfigModel>();
        }

        [JsonProperty("resources")]
        public List<ClientConfigModel> ConfigCollection { get; set; }

        public ClientConfigModel GetClientConfigModel(string configKey)
        {
            foreach (var configModel in ConfigCollection)
            {
                if (configModel.ConfigKey == configKey)
                {
                    return configModel;
                }
            }
            return null;
        }
    }
}
