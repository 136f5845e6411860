using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace CyroLix.ClientConfig.Model
{
    /// <summary>
    /// Feature feedback settings (the "FeatureFeedback" entry, or feedback.settings): a global flag,
    /// the text of the don't-ask checkbox and the features that may ask for feedback.
    /// </summary>
    public class FeatureFeedbackModel
    {
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        [JsonProperty("dontAskText")]
        public string DontAskText { get; set; } = string.Empty;

        [JsonProperty("features")]
        public FeatureDataCollection Features { get; set; } = new FeatureDataCollection();
    }

    /// <summary>
    /// Keyed by FeatureId, which gives Contains and an indexer by id.
    /// </summary>
    public class FeatureDataCollection : KeyedCollection<string, FeatureData>
    {
        protected override string GetKeyForItem(FeatureData featureData)
        {
            return featureData.FeatureId;
        }
    }

    /// <summary>
    /// One feature's feedback prompt: when it may show (after so many uses or days, with a
    /// probability) and its texts. A new entry has an empty id and probability 1, the entry the
    /// developer menu adds so that its window shows.
    /// </summary>
    public class FeatureData
    {
        [JsonProperty("featureId")]
        public string FeatureId { get; set; } = string.Empty;

        [JsonProperty("probability")]
        public double Probability { get; set; } = 1.0;

        [JsonProperty("afterXAttempts")]
        public int AfterXAttempts { get; set; }

        [JsonProperty("afterXDays")]
        public int AfterXDays { get; set; }

        [JsonProperty("headerText")]
        public string HeaderText { get; set; } = string.Empty;

        [JsonProperty("rating5Text")]
        public string Rating5Text { get; set; } = string.Empty;

        [JsonProperty("rating4Text")]
        public string Rating4Text { get; set; } = string.Empty;

        [JsonProperty("rating3Text")]
        public string Rating3Text { get; set; } = string.Empty;

        [JsonProperty("rating2Text")]
        public string Rating2Text { get; set; } = string.Empty;

        [JsonProperty("rating1Text")]
        public string Rating1Text { get; set; } = string.Empty;

        [JsonProperty("waterMarkText5")]
        public string WaterMarkText5 { get; set; } = string.Empty;

        [JsonProperty("waterMarkText4")]
        public string WaterMarkText4 { get; set; } = string.Empty;

        [JsonProperty("waterMarkText3")]
        public string WaterMarkText3 { get; set; } = string.Empty;

        [JsonProperty("waterMarkText2")]
        public string WaterMarkText2 { get; set; } = string.Empty;

        [JsonProperty("waterMarkText1")]
        public string WaterMarkText1 { get; set; } = string.Empty;
    }
}
