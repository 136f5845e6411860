/*
 * Category entry read from JSON: a display name and a flag marking account categories.
 */
using Newtonsoft.Json;
using Garmevo.Capabilities.Collection;

namespace EvmeFen.Dashboard.Models
{
    public class Category : KeyedObservableItemBase
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("isaccountcategory")]
        public bool IsAccountCategory { get; set; }
    }
}
