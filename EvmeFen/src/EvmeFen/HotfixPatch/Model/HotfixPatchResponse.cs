/*
 * Shape of the hotfix JSON document: the release numbers to match, the cloud user ids to match,
 * and the patch URL returned on a match.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvmeFen.HotfixPatch.Model
{
    public class HotfixPatchResponse
    {
        [JsonProperty("releasenumber")]
        public List<string> Releasenumber { get; set; }
        [JsonProperty("qcsid")]
        public List<ulong> Qcsid { get; set; }
        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
