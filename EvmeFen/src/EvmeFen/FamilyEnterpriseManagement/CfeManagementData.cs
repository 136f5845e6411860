/*
 * Plain data bag that Newtonsoft.Json fills from a camelCase JSON object; any key missing from the
 * JSON leaves its property at false or zero.
 */
using Newtonsoft.Json;

namespace EvmeFen.FamilyEnterpriseManagement
{
    public class CfeManagementData
    {
        [JsonProperty("syncTurnedOn")]
        public bool SyncTurnedOn { get; set; }

        [JsonProperty("syncedAccounts")]
        public int SyncedAccounts { get; set; }

        [JsonProperty("leftOutAccounts")]
        public int LeftOutAccounts { get; set; }

        [JsonProperty("isLargeFont")]
        public bool IsLargeFont { get; set; }
    }
}
