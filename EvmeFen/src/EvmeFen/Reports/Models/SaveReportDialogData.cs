using Newtonsoft.Json;

namespace EvmeFen.Reports.Models
{
    /// <summary>
    /// Represents the to hold the select report data
    /// to be populated on the save report dialog.
    /// </summary>
    public class SaveReportDialogData
    {
        /// <summary>
        /// Represents the name of the report.
        /// </summary>
        [JsonProperty("reportName")]
        public string ReportName { get; set; }

        /// <summary>
        /// Represents the description to be added for the report.
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Represents the index of the bucket in which the report needs to be added.
        /// </summary>
        [JsonProperty("bucket")]
        public int BucketIndex { get; set; }

        /// <summary>
        /// Represents the save report settings.
        /// </summary>
        [JsonProperty("saveReportHistory")]
        public bool SaveReportHistory { get; set; }

        /// <summary>
        /// Serialized as "saveCopy". It defaults to false when the key is absent.
        /// </summary>
        [JsonProperty("saveCopy")]
        public bool SaveCopy { get; set; }

        /// <summary>
        /// Represents the report update settings.
        /// </summary>
        [JsonProperty("reportUpdates")]
        public int ReportUpdates { get; set; }

        /// <summary>
        /// Represents the save report dialog settings.
        /// </summary>
        [JsonProperty("saveRepDlgSettings")]
        public SaveReportDialogSettings SaveRepDlgSettings { get; set; }
    }

    /// <summary>
    /// Represents the save report dialog settings.
    /// </summary>
    public class SaveReportDialogSettings
    {
        /// <summary>
        /// Serialized as "lastSelectedBucket". Its default of 0 cannot be told apart from a real
        /// first bucket.
        /// </summary>
        [JsonProperty("lastSelectedBucket")]
        public int LastSelectedBucket { get; set; }
        /// <summary>
        /// Serialized as "showFolderView". It defaults to false when the key is missing.
        /// </summary>
        [JsonProperty("showFolderView")]
        public bool ShowFolderView { get; set; }
        /// <summary>
        /// Serialized as "showAdvancedSettings". It defaults to false when the key is missing.
        /// </summary>
        [JsonProperty("showAdvancedSettings")]
        public bool ShowAdvancedSettings { get; set; }
    }
}
