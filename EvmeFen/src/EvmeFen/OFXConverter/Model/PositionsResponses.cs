using Newtonsoft.Json;
using CyroLix.ClientConfig.Model;

using System.Collections.Generic;

namespace EvmeFen.OFXConverter.Model
{
    /// <summary>
    /// ResourcePositionsResponses
    /// </summary>
    public class ResourcePositionsResponses
    {
        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// CreatedAt
        /// </summary>
        [JsonProperty(PropertyName = "createdAt")]
        public string CreatedAt { get; set; }

        /// <summary>
        /// AccountId
        /// </summary>
        [JsonProperty(PropertyName = "accountId")]
        public string AccountId { get; set; }

        /// <summary>
        /// Symbol
        /// </summary>
        [JsonProperty(PropertyName = "symbol")]
        public string Symbol { get; set; }

        /// <summary>
        /// SecurityName
        /// </summary>
        [JsonProperty(PropertyName = "securityName")]
        public string SecurityName { get; set; }

        /// <summary>
        /// Quantity
        /// </summary>
        [JsonProperty(PropertyName = "quantity")]
        public double Quantity { get; set; }

        /// <summary>
        /// MarketValue
        /// </summary>
        [JsonProperty(PropertyName = "marketValue")]
        public double MarketValue { get; set; }

        /// <summary>
        /// CurrentPrice
        /// </summary>
        [JsonProperty(PropertyName = "currentPrice")]
        public double CurrentPrice { get; set; }

        /// <summary>
        /// CurrentPriceAt
        /// </summary>
        [JsonProperty(PropertyName = "currentPriceAt")]
        public string CurrentPriceAt { get; set; }

        /// <summary>
        /// SecurityId
        /// </summary>
        [JsonProperty(PropertyName = "securityId")]
        public string SecurityId { get; set; }

        /// <summary>
        /// SecurityIdType
        /// </summary>
        [JsonProperty(PropertyName = "securityIdType")]
        public string SecurityIdType { get; set; }

        /// <summary>
        /// LocalSecurityId
        /// </summary>
        [JsonProperty(PropertyName = "localSecurityId")]
        public string LocalSecurityId { get; set; }

        /// <summary>
        /// IsDeleted
        /// </summary>
        [JsonProperty(PropertyName = "isDeleted")]
        public bool IsDeleted { get; set; }
    }

    /// <summary>
    /// PositionsResponses
    /// </summary>
    public class PositionsResponses
    {
        /// <summary>
        /// Resources
        /// </summary>
        [JsonProperty(PropertyName = "resources")]
        public List<ResourcePositionsResponses> Resources { get; set; }

        /// <summary>
        /// MetaData
        /// </summary>
        [JsonProperty(PropertyName = "metaData")]
        public MetaData MetaData { get; set; }
    }

    /// <summary>
    /// Coa
    /// </summary>
    public class Coa
    {
        /// <summary>
        /// Type
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
    }

    /// <summary>
    /// InferredCoa
    /// </summary>
    public class InferredCoa
    {
        /// <summary>
        /// Type
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
    }
}
