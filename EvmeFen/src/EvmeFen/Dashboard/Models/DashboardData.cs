/*
 * Root object of the dashboard JSON. It wraps the collection found under "dashboard" together with
 * a refresh flag and a dataset id, and works out from the accounts whether any investment account
 * exists.
 */
using Newtonsoft.Json;

namespace EvmeFen.Dashboard.Models
{
    public class DashboardData
    {
        public DashboardData()
        {
            Collection = new DashboardCollection();
            ForceRefresh = false;
        }

        [JsonProperty("dashboard")]
        public DashboardCollection Collection { get; set; }

        [JsonProperty("forceRefresh")]
        public bool ForceRefresh { get; set; }

        [JsonProperty("datasetId")]
        public ulong DatasetId { get; set; }

        [JsonIgnore]
        public bool HasInvestmentAccount
        {
            get
            {
                // The scan stops at the first investing account, and an empty Accounts list yields
                // false.
                bool foundInvestmentAccount = false;
                foreach (Account account in this.Collection.Accounts)
                {
                    if (true == account.IsInvestingAccount)
                    {
                        foundInvestmentAccount = true;
                        break;
                    }
                }
                return foundInvestmentAccount;
            }
        }
    }
}
