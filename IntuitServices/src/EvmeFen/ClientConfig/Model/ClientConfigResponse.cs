/*
 * Deserializes a JSON envelope in which the resources array becomes a list of ClientConfigModel
 * entries alongside a metaData object, and looks entries up by key.
 */
using Newtonsoft.Json;
using CyroLix.ClientConfig.Model;
using System.Collections.Generic;

namespace EvmeFen.ClientConfig.Model
{
    public class ClientConfigResponse
    {
        public ClientConfigResponse()
        {
            ConfigCollection = new List<ClientConfigModel>();
        }

        [JsonProperty("resources")]
        public List<ClientConfigModel> ConfigCollection { get; set; }

        [JsonProperty("metaData")]
        public MetaData MetaData { get; set; }

        /// <summary>
        /// Scans the list in order and returns the first entry whose ConfigKey equals the key under
        /// ordinal string comparison, or null when none matches.
        /// </summary>
        public ClientConfigModel GetClientConfigModel(string configKey)
        {
            foreach(ClientConfigModel clientConfigModel in ConfigCollection)
                if (clientConfigModel.ConfigKey == configKey)
                    return clientConfigModel;

            return null;
        }
    }
}
