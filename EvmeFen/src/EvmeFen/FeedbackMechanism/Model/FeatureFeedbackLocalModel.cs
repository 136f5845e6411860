using System;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using EvmeFen.ClientConfig;
using EvmeFen.FeedbackMechanism.Helper;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Environment = System.Environment;

namespace EvmeFen.FeedbackMechanism.Model
{
    /// <summary>
    /// Shape of local.settings: a global opt-in flag plus per-feature usage entries keyed by
    /// feature id.
    /// </summary>
    public class FeatureFeedbackLocalModel
    {
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        [JsonProperty("features")]
        public FeatureDataLocalCollection Features { get; set; }
    }

    /// <summary>
    /// Keyed by FeatureId, which gives Contains and an indexer by id; adding a second item with the
    /// same id throws.
    /// </summary>
    public class FeatureDataLocalCollection : KeyedCollection<string, FeatureDataLocal>
    {
        /// <summary>
        /// Gets the key of featureData
        /// </summary>
        /// <param name="featureData">featureData object</param>
        /// <returns>key from featureData</returns>
        protected override string GetKeyForItem(FeatureDataLocal featureData)
        {
            return featureData.FeatureId;
        }
    }

    public class FeatureDataLocal
    {
        public FeatureDataLocal()
        {
            this.FeatureId = string.Empty;
        }

        /// <summary>
        /// Gets or sets FeatureId
        /// </summary>
        [JsonProperty("featureId")]
        public string FeatureId { get; set; }

        /// <summary>
        /// Gets or sets StartDate
        /// </summary>
        [JsonProperty("startDate")]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Gets or sets AttemptsCount
        /// </summary>
        [JsonProperty("attemptsCount")]
        public int AttemptsCount { get; set; }

        /// <summary>
        /// Gets or sets Completed
        /// </summary>
        [JsonProperty("completed")]
        public bool Completed { get; set; }
    }
}
