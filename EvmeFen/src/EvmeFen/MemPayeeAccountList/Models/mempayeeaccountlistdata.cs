/*
 * JSON payload for the account-list popup: the accounts to list, the screen position and a
 * large-font flag, each bound to the key in its attribute. An account carries only its name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvmeFen.MemPayeeAccountList.Models
{
    public class MemPayeeAccountListData
    {
        [JsonProperty("selectedAccounts")]
        public List<AccountData> SelectedAccountList { get; set; }

        [JsonProperty("xPosition")]
        public int XPosition { get; set; }

        [JsonProperty("yPosition")]
        public int YPosition { get; set; }

        [JsonProperty("largeFontMode")]
        public bool LargeFontMode { get; set; }
    }
    public class AccountData
    {
        [JsonProperty("accname")]
        public string AccountName { get; set; }
    }
}
