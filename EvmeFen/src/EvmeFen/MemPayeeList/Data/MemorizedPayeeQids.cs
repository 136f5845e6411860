using Newtonsoft.Json;
using Garmevo.Interface.App;

namespace EvmeFen.MemPayeeList.Data
{
    /// <summary>
    /// Payee id wrapper used when it is serialized to JSON.
    /// </summary>
    public class MemorizedPayeeQids : ViewModelBase
    {
        /// <summary>
        /// Gets or sets qid.
        /// </summary>
        [JsonProperty("qid")]
        public uint Qid { get; set; }
    }
}
