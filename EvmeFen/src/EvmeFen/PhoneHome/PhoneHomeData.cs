using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvmeFen.PhoneHome
{
    /// <summary>
    /// Account Data
    /// </summary>
    public class AccountData
    {
        /// <summary>
        /// TpAccountId
        /// </summary>
        [JsonProperty("TpAccountId")]
        public string TpAccountId { get; set; }

        /// <summary>
        /// AccountType
        /// </summary>
        [JsonProperty("AccountType")]
        public string AccountType { get; set; }

        /// <summary>
        /// ConnType
        /// </summary>
        [JsonProperty("ConnType")]
        public string ConnType { get; set; }

        /// <summary>
        /// ErrorCode
        /// </summary>
        [JsonProperty("ErrorCode")]
        public string ErrorCode { get; set; }

        /// <summary>
        /// AggrStatusCode
        /// </summary>
        [JsonProperty("AggrStatusCode")]
        public string AggrStatusCode { get; set; }
    }

    /// <summary>
    /// FiData
    /// </summary>
    public class FiData
    {
        /// <summary>
        /// FiName
        /// </summary>
        [JsonProperty("FiName")]
        public string FiName { get; set; }

        /// <summary>
        /// Bid
        /// </summary>
        [JsonProperty("Bid")]
        public string Bid { get; set; }

        /// <summary>
        /// AccountCnt
        /// </summary>
        [JsonProperty("AccountCnt")]
        public string AccountCnt { get; set; }

        /// <summary>
        /// AccountData
        /// </summary>
        [JsonProperty("AccountData")]
        public List<AccountData> AccountDataArray { get; set; }
    }

    /// <summary>
    /// PhoneHomeData
    /// </summary>
    public class PhoneHomeData
    {
        /// <summary>
        /// FdsCustId
        /// </summary>
        [JsonProperty("FdsCustId")]
        public string FdsCustId { get; set; }

        /// <summary>
        /// EventSource
        /// </summary>
        [JsonProperty("EventSource")]
        public string EventSource { get; set; }

        /// <summary>
        /// TotOsuTime
        /// </summary>
        [JsonProperty("TotOsuTime")]
        public string TotOsuTime { get; set; }

        /// <summary>
        /// FiCnt
        /// </summary>
        [JsonProperty("FiCnt")]
        public string FiCnt { get; set; }

        /// <summary>
        /// FiData
        /// </summary>
        [JsonProperty("FiData")]
        public List<FiData> FiDataArray { get; set; }
    }
}
