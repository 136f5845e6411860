/*
 * JSON models for a balances reply: a page of per-account cash balances together with its
 * metadata, mapped by Json.NET through the JsonProperty names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using CyroLix.ClientConfig.Model;

namespace EvmeFen.OFXConverter.Model
{
    public class ResourceBalancesResponses
    {
        [JsonProperty("accountId")]
        public string AccountId { get; set; }

        /// <summary>
        /// A missing cashBalance reads as 0.
        /// </summary>
        [JsonProperty("cashBalance")]
        public double CashBalance { get; set; }
    }

    public class BalancesResponses
    {
        [JsonProperty("resources")]
        public List<ResourceBalancesResponses> Resources { get; set; }

        [JsonProperty("metaData")]
        public MetaData MetaData { get; set; }
    }
}
