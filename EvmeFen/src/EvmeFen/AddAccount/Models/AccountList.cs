/*
 * Account entry serialized with Json.NET, each property mapped to its JSON key by JsonProperty;
 * the constructor starts both names as empty strings rather than null.
 */
using Newtonsoft.Json;

namespace EvmeFen.AddAccount.Models
{
    public class AccountList
    {
        public AccountList()
        {
            AccountName = string.Empty;
            BankName = string.Empty;
        }

        [JsonProperty(PropertyName = "handle")]
        public uint Handle { get; set; }

        [JsonProperty(PropertyName = "FIBid")]
        public int FIBid { get; set; }

        [JsonProperty(PropertyName = "accountName")]
        public string AccountName { get; set; }

        [JsonProperty(PropertyName = "bankName")]
        public string BankName { get; set; }
    }
}
