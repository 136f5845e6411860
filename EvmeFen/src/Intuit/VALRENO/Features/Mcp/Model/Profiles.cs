/*
 * Profile part of hints data, one flag serialized as primary.
 */
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    public class Profiles
    {
        [JsonProperty("primary")]
        public bool IsPrimary { get; set; }
    }
}
