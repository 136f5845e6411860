/*
 * Holds window bounds, a large-font flag and the account list, mapped to lowercase JSON keys by
 * Json.NET attributes; the account list view model deserializes its input string into this shape.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvmeFen.AccountsList.Model
{
    public class AccountsData
    {
        [JsonProperty("left")]
        public int Left { get; set; }
        [JsonProperty("top")]
        public int Top { get; set; }
        [JsonProperty("right")]
        public int Right { get; set; }
        [JsonProperty("bottom")]
        public int Bottom { get; set; }
        [JsonProperty("largeFont")]
        public bool IsLargeFont { get; set; }
        [JsonProperty("accountsList")]
        public List<Account> AccountsList { get; set; }

        public AccountsData()
        {

        }
    }
}
