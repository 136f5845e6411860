/*
 * Holds feature status flags and one pending-update count that Json.NET reads and writes using the
 * key in each JsonProperty attribute. Most features come as groups of three flags: activated,
 * activation needed and skipped. A few members stand alone or come in pairs.
 */
using Newtonsoft.Json;

namespace ObviLio.ViewModels
{
    public class AlertsData
    {
        /// <summary>
        /// The JsonProperty string fixes the JSON key, so renaming the C# property does not change
        /// the wire format, but editing the attribute string does.
        /// </summary>
        [JsonProperty("mobileSyncActivated")]
        public bool MobileSyncActivated { get; set; }
        [JsonProperty("mobileSyncActivationNeeded")]
        public bool MobileSyncActivationNeeded { get; set; }
        [JsonProperty("mobileSyncSkipped")]
        public bool MobileSyncSkipped { get; set; }

        [JsonProperty("alertsActivated")]
        public bool AlertsActivated { get; set; }
        [JsonProperty("alertsActivationNeeded")]
        public bool AlertsActivationNeeded { get; set; }
        [JsonProperty("alertsSkipped")]
        public bool AlertsSkipped { get; set; }

        /// <summary>
        /// Unlike the other groups, this group's first flag reports that migration is needed rather
        /// than that it is activated.
        /// </summary>
        [JsonProperty("docMigrationNeeded")]
        public bool DocMigrationNeeded { get; set; }
        [JsonProperty("docMigrationActivationNeeded")]
        public bool DocMigrationActivationNeeded { get; set; }        
        [JsonProperty("docMigrationSkipped")]
        public bool DocMigrationSkipped { get; set; }

        [JsonProperty("creditScoreActivated")]
        public bool CreditScoreActivated { get; set; }
        [JsonProperty("creditScoreActivationNeeded")]
        public bool CreditScoreActivationNeeded { get; set; }
        [JsonProperty("creditScoreSkipped")]
        public bool CreditScoreSkipped { get; set; }

        [JsonProperty("iqcActivated")]
        public bool IqcActivated { get; set; }
        [JsonProperty("iqcActivationNeeded")]
        public bool IqcActivationNeeded { get; set; }
        [JsonProperty("iqcSkipped")]
        public bool IqcSkipped { get; set; }

        [JsonProperty("lytoActivated")]
        public bool LytoActivated { get; set; }
        [JsonProperty("lytoActivationNeeded")]
        public bool LytoActivationNeeded { get; set; }
        [JsonProperty("lytoSkipped")]
        public bool LytoSkipped { get; set; }

        [JsonProperty("xrayActivated")]
        public bool XrayActivated { get; set; }
        [JsonProperty("xrayActivationNeeded")]
        public bool XrayActivationNeeded { get; set; }
        [JsonProperty("xraySkipped")]
        public bool XraySkipped { get; set; }

        /// <summary>
        /// A standalone flag with no matching needed or skipped member.
        /// </summary>
        [JsonProperty("mobileAppUpdated")]
        public bool MobileAppUpdated { get; set; }

        /// <summary>
        /// Typed as a string rather than a number, so code that reads it must parse it before doing
        /// any arithmetic.
        /// </summary>
        [JsonProperty("pendingUpdatesCount")]
        public string PendingUpdatesCount { get; set; }

        [JsonProperty("showSingular")]
        public bool ShowSingular { get; set; }

        /// <summary>
        /// These two keys begin with an uppercase letter, unlike every other key here, and they
        /// keep that casing when serialized.
        /// </summary>
        [JsonProperty("MigrateToNewBillPayActivated")]
        public bool MigrateToNewBillPayActivated { get; set; }
        [JsonProperty("MigrateToNewBillPayNeeded")]
        public bool MigrateToNewBillPayNeeded { get; set; }
    }
}
