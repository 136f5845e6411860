using Newtonsoft.Json;

namespace EvmeFen.NormalizeBalance.Model
{
    /// <summary>
    /// A pending transaction of an account
    /// </summary>
    public class PendingTransaction
    {
        [JsonProperty("date")]
        public string Date { get; set; }

        /// <summary>
        /// Amounts are added with no sign check, so the sign given here decides whether pending
        /// lowers or raises a balance.
        /// </summary>
        [JsonProperty("amount")]
        public double Amount { get; set; }
    }
}
