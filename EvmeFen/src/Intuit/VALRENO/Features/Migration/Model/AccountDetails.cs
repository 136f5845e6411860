/*
 * Holds one entry of the account JSON list, mapping the AccountName key to AccountListElement.
 */
using Newtonsoft.Json;

namespace EvmeFen.Migration.Model
{
    public class AccountDetails
    {
        [JsonProperty("AccountName")]
        public string AccountListElement { get; set; }
    }

    
}
