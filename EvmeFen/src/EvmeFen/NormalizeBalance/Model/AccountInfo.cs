/*
 * Holds one account's data for the normalize balance popup, filled from JSON by the names in each
 * JsonProperty attribute.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvmeFen.NormalizeBalance.Model
{
    /// <summary>
    /// Account data shown in the Normalize Balance pop up
    /// </summary>
    public class AccountInfo
    {
        [JsonProperty("accountHandle")]
        public uint AccountHandle { get; set; }

        [JsonProperty("bankName")]
        public string BankName { get; set; }

        [JsonProperty("lastUpdatedTime")]
        public string LastUpdatedTime { get; set; }

        /// <summary>
        /// The view model treats 1 as normalizing turned on; any other value counts as off.
        /// </summary>
        [JsonProperty("normalizeOnlineBalance")]
        public int NormalizeOnlineBalance { get; set; }

        [JsonProperty("onlineBalance")]
        public double OnlineBalance { get; set; }

        [JsonProperty("pendingTransaction")]
        public List<PendingTransaction> PendingTransaction { get; set; }

        [JsonProperty("pendingEnabled")]
        public bool PendingEnabled { get; set; }

        /// <summary>
        /// XPosition and YPosition are the screen point that the popup window is anchored to.
        /// </summary>
        [JsonProperty("xPosition")]
        public int XPosition { get; set; }

        [JsonProperty("yPosition")]
        public int YPosition { get; set; }
    }
}
