using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace EvmeFen.LaunchPad.Model
{
    /// <summary>
    /// Represents launchpad data collection class
    /// </summary>
    public class LaunchPadDataCollection
    {
        #region Properties
        /// <summary>
        /// Collection of launchpad datas
        /// </summary>
        [JsonProperty("launchPadData")]
        public ObservableCollection<LaunchPadData> LaunchPadData { get; set; }
        #endregion Properties
    }
}
