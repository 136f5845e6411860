using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;

namespace EvmeFen.ClientConfig
{
    /// <summary>
    /// Server-sent hotfix targeting. The lists default to empty and the url to an empty string, so
    /// a missing "hotfixPatchModel" block still deserializes to a usable object.
    /// </summary>
    public class HotfixPatchModel
    {
        /// <summary>
        /// The list of applicable release numbers for the hotfix patch
        /// </summary>
        [JsonProperty("releaseNumber")]
        public List<string> ReleaseNumber { get; set; } = new List<string>();
        /// <summary>
        /// The list of applicable fixed qcsid against the ReleaseNumber list
        /// </summary>
        [JsonProperty("qcsId")]
        public List<ulong> QcsId { get; set; } = new List<ulong>();
        /// <summary>
        /// The download url for the hotfix patch dll
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; set; } = string.Empty;       
    }
}
