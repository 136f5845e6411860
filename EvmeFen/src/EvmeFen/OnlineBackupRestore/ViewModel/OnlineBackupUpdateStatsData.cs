/*
 * Carries backup status data that Newtonsoft.Json reads from or writes to JSON. Each property maps
 * to a JSON key of the same name, and every value is a string, so flags, times, percentages,
 * positions and counts all need parsing by whatever code consumes them.
 */
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using EvmeFen.Common.Utility;
using Garmevo.Interface;
using Garmevo.Interface.App;

namespace EvmeFen.OnlineBackupRestore.ViewModel
{
    public class OnlineBackupUpdateStatsData 
    {
        /// <summary>
        /// The key names are fixed by these attributes, so renaming a C# property leaves the JSON
        /// key unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "IsSubscribed")]
        public string IsSubscribed { get; set; }

        [JsonProperty(PropertyName = "StatusState")]
        public string StatusState { get; set; }

        [JsonProperty(PropertyName = "LastBackupTime")]
        public string LastBackupTime { get; set; }

        [JsonProperty(PropertyName = "LastBackupGap")]
        public string LastBackupGap { get; set; }

        [JsonProperty(PropertyName = "ProgressPercent")]
        public string ProgressPercent { get; set; }

        [JsonProperty(PropertyName = "IsErrorOccurred")]
        public string IsErrorOccurred { get; set; }

        /// <summary>
        /// The window coordinates are strings like every other field, so a numeric conversion is
        /// needed before use.
        /// </summary>
        [JsonProperty(PropertyName = "LeftPosition")]
        public string LeftPosition { get; set; }

        [JsonProperty(PropertyName = "TopPosition")]
        public string TopPosition { get; set; }

        [JsonProperty(PropertyName = "ShouldShowWindow")]
        public string ShouldShowWindow { get; set; }

        [JsonProperty(PropertyName = "ErrorCode")]
        public string ErrorCode { get; set; }

        [JsonProperty(PropertyName = "SubscriptionExpiry")]
        public string SubscriptionExpiry { get; set; }

        [JsonProperty(PropertyName = "GracePeriodExpiry")]
        public string GracePeriodExpiry { get; set; }

        /// <summary>
        /// The retry count is also a string and must be parsed to be used as a number.
        /// </summary>
        [JsonProperty(PropertyName = "RetryCount")]
        public string RetryCount { get; set; }
    }
}
