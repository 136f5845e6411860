/*
 * Holds six string values bound to same-named JSON keys through Newtonsoft.Json's JsonProperty.
 * Flags, times and sizes all stay as text, so callers must parse them.
 */
using Newtonsoft.Json;

namespace UseCases.Registration.Model
{
    public class LastOnlineBackupData
    {
        [JsonProperty("IsSubscribed")]
        public string IsSubscribed { get; set; }

        [JsonProperty("BackupID")]
        public string BackupID { get; set; }

        [JsonProperty("VersionID")]
        public string VersionID { get; set; }

        [JsonProperty("BackupFileName")]
        public string BackupFileName { get; set; }

        [JsonProperty("LastBackupTime")]
        public string LastBackupTime { get; set; }

        [JsonProperty("Size")]
        public string Size { get; set; }
    }
}
