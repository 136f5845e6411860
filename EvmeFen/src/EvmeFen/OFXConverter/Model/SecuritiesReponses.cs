/*
 * JSON models for a securities reply: a page of security records with its metadata, each record
 * holding identity, pricing, bond, option and stock details. Json.NET maps them through the
 * JsonProperty names. OFXRequestData.SortTransactions reads only Symbol and Name from these
 * records.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CyroLix.ClientConfig.Model;

namespace EvmeFen.OFXConverter.Model
{
    /// <summary>
    /// Holds only a reason text, attached to a security record under petiRequest.
    /// </summary>
    public class PetiRequest
    {
        [JsonProperty("reason")]
        public string Reason { get; set; }
    }

    /// <summary>
    /// The numeric fields are non-nullable doubles, so a field missing from the JSON reads as 0 and
    /// can't be told apart from a real zero.
    /// </summary>
    public class ResourceSecuritiesResponses
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("clientId")]
        public string ClientId { get; set; }

        [JsonProperty("userModifiedAt")]
        public string UserModifiedAt { get; set; }

        [JsonProperty("createdAt")]
        public string CreatedAt { get; set; }

        [JsonProperty("modifiedAt")]
        public string ModifiedAt { get; set; }

        [JsonProperty("petiRequest")]
        public PetiRequest PetiRequest { get; set; }

        [JsonProperty("ownerId")]
        public string OwnerId { get; set; }

        [JsonProperty("securityId")]
        public string SecurityId { get; set; }

        [JsonProperty("securityIdType")]
        public string SecurityIdType { get; set; }

        /// <summary>
        /// Paired with Symbol to build the symbol-to-name map; a blank value here keeps the
        /// security out of that map.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Matched exactly against transaction symbols, so any difference in case or spacing
        /// prevents a match.
        /// </summary>
        [JsonProperty("symbol")]
        public string Symbol { get; set; }

        [JsonProperty("securityType")]
        public string SecurityType { get; set; }

        [JsonProperty("currentUnitPrice")]
        public double CurrentUnitPrice { get; set; }

        [JsonProperty("currentUnitPriceDate")]
        public string CurrentUnitPriceDate { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("parValue")]
        public double ParValue { get; set; }

        [JsonProperty("debtType")]
        public string DebtType { get; set; }

        [JsonProperty("debtClass")]
        public string DebtClass { get; set; }

        [JsonProperty("couponRate")]
        public double CouponRate { get; set; }

        /// <summary>
        /// The other date fields stay raw strings, but this one is a DateTime, so Json.NET must
        /// parse the incoming value as a date. When the value is absent it stays DateTime.MinValue.
        /// </summary>
        [JsonProperty("couponDate")]
        public DateTime CouponDate { get; set; }

        [JsonProperty("couponMatureFrequency")]
        public string CouponMatureFrequency { get; set; }

        [JsonProperty("callPrice")]
        public double CallPrice { get; set; }

        [JsonProperty("yieldToCall")]
        public double YieldToCall { get; set; }

        [JsonProperty("callDate")]
        public string CallDate { get; set; }

        [JsonProperty("callType")]
        public string CallType { get; set; }

        [JsonProperty("yieldToMaturity")]
        public double YieldToMaturity { get; set; }

        [JsonProperty("bondMaturityDate")]
        public string BondMaturityDate { get; set; }

        [JsonProperty("yield")]
        public double Yield { get; set; }

        [JsonProperty("yieldAsOfDate")]
        public string YieldAsOfDate { get; set; }

        [JsonProperty("optionType")]
        public string OptionType { get; set; }

        [JsonProperty("strikePrice")]
        public double StrikePrice { get; set; }

        [JsonProperty("expireDate")]
        public string ExpireDate { get; set; }

        [JsonProperty("sharesPerContract")]
        public double SharesPerContract { get; set; }

        [JsonProperty("typeDescription")]
        public string TypeDescription { get; set; }

        [JsonProperty("stockType")]
        public string StockType { get; set; }

        /// <summary>
        /// Deleted records are not filtered out of the name lookup, so a deleted security's name
        /// still labels matching transactions.
        /// </summary>
        [JsonProperty("isDeleted")]
        public bool IsDeleted { get; set; }
    }

    public class SecuritiesResponses
    {
        [JsonProperty("resources")]
        public List<ResourceSecuritiesResponses> Resources { get; set; }

        [JsonProperty("metaData")]
        public MetaData MetaData { get; set; }
    }
}
