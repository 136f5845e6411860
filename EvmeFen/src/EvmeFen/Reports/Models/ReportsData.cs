using Newtonsoft.Json;
using System.Collections.Generic;


namespace EvmeFen.Reports.Models
{
    /// <summary>
    /// Represents the model for the single data for reports.
    /// </summary>
    public class ReportData
    {
        /// <summary>
        /// Serialized as "bucketName". The properties in this class carry no summaries, so the JSON
        /// keys are the contract with the engine, and renaming a key breaks the exchange.
        /// </summary>
        [JsonProperty("bucketName")]
        public string BucketName { get; set; }
        /// <summary>
        /// Serialized as "groupID". The casing of the JSON key differs from the "Id" spelling used
        /// by ReportId and MenuId, so the keys must not be normalised.
        /// </summary>
        [JsonProperty("groupID")]
        public int GroupID { get; set; }
        /// <summary>
        /// Serialized as "bucketID". It sits alongside BucketName, but nothing in this class keeps
        /// the ID and the name in agreement.
        /// </summary>
        [JsonProperty("bucketID")]
        public int BucketID { get; set; }
        /// <summary>
        /// Serialized as "reportIndex", which is an integer key separate from ReportId.
        /// </summary>
        [JsonProperty("reportIndex")]
        public int ReportIndex { get; set; }
        /// <summary>
        /// Serialized as "name". A missing key leaves this null.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// Serialized as "description". A missing key leaves this null.
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }
        /// <summary>
        /// Serialized as "type". The integer is carried unchanged, without validation.
        /// </summary>
        [JsonProperty("type")]
        public int Type { get; set; }
        /// <summary>
        /// The property name differs from the JSON key "repID". Renaming the property is safe, but
        /// changing the attribute is not.
        /// </summary>
        [JsonProperty("repID")]
        public int ReportId { get; set; }
        /// <summary>
        /// Serialized as "menuID", with the same casing rule as "repID".
        /// </summary>
        [JsonProperty("menuID")]
        public int MenuId { get; set; }
        /// <summary>
        /// Serialized as "hasGraph". It is independent of HasReport, so both flags can be true.
        /// </summary>
        [JsonProperty("hasGraph")]
        public bool HasGraph { get; set; }
        /// <summary>
        /// Serialized as "hasReport". It defaults to false when the key is absent.
        /// </summary>
        [JsonProperty("hasReport")]
        public bool HasReport { get; set; }
        /// <summary>
        /// Serialized as "expanded". It defaults to false, which means collapsed, when the key is
        /// missing.
        /// </summary>
        [JsonProperty("expanded")]
        public bool Expanded { get; set; }
        /// <summary>
        /// Serialized as "folderShowInToolbar". This is a separate value from the showInToolbar
        /// flag that follows.
        /// </summary>
        [JsonProperty("folderShowInToolbar")]
        public bool FolderShowInToolbar { get; set; }
        /// <summary>
        /// The misspelled property name maps to the key "showInToolbar". The JSON key, not the
        /// property name, is what the exchange depends on.
        /// </summary>
        [JsonProperty("showInToolbar")]
        public bool ShowInToobar { get; set; }
    }

    /// <summary>
    /// Represents the model to reprsents the cusom and standard report.
    /// </summary>
    public class ReportsData
    {
        /// <summary>
        /// Represents the list of the standard reports.
        /// </summary>
        [JsonProperty("standardReport")]
        public List<ReportData> StandardReportData { get; set; }

        /// <summary>
        /// Represents the list of the memorized report.
        /// </summary>
        [JsonProperty("savedReportsData")]
        public List<ReportData> MemorizedReportData { get; set; }
    }

    /// <summary>
    /// Represents the model to represents standard report.
    /// </summary>
    public class StandardReports
    {
        /// <summary>
        /// Represents the list of the standard reports.
        /// </summary>
        [JsonProperty("standardReport")]
        public List<ReportData> StandardReportData { get; set; }
    }

    /// <summary>
    /// Represents the model to represents memorized report.
    /// </summary>
    public class MemorizedReports
    {
        /// <summary>
        /// Represents the list of the memorized report.
        /// </summary>
        [JsonProperty("savedReportsData")]
        public List<ReportData> MemorizedReportData { get; set; }
    }
}
