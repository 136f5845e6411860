using Newtonsoft.Json;
using System;

namespace EvmeFen.QuickenNps.Model
{
    /// <summary>
    /// Stored as JSON in the NPS settings file. The JsonProperty names are the file keys, so
    /// renaming one stops existing files from loading that value.
    /// </summary>
    public class NpsUserData
    {
        /// <summary>
        /// Constructor , user is eligible but does not see until days specified in config
        /// </summary>
        public NpsUserData()
        {
            // Counts distinct calendar days on which the app started.
            DaysCount = 0;
            // DateTime.MinValue means "never", and NpsManager tests several of these dates against
            // it.
            LastTrackedOn = DateTime.MinValue;
            InitialSurveyCompleted = false;
            ConfigLastCheckedOn = DateTime.MinValue;
            LastRolledOn = DateTime.MinValue;
            // Taken when this object is created, that is, on first run or after an unreadable
            // settings file.
            StartedOn = DateTime.Today; //Session starts on 00:00: 00 AM, previous day will always be lesser than today
            NextNpsCheckOn = DateTime.MinValue;
        }

        /// <summary>
        /// DaysCount , number of days, user has used the product.
        /// </summary>
        /// <value>
        /// The days count.
        /// </value>
        [JsonProperty("daysCount")]
        public int DaysCount { get; set; }

        /// <summary>
        /// Gets or sets the last tracked on.
        /// </summary>
        /// <value>
        /// The last tracked on.
        /// </value>
        [JsonProperty("lastTrackedOn")]
        public DateTime LastTrackedOn { get; set; }

        /// <summary>
        /// Gets or sets the in product user since.
        /// </summary>
        /// <value>
        /// The in product user since.
        /// </value>
        [JsonProperty("startedOn")]
        public DateTime StartedOn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [welcome survey completed].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [welcome survey completed]; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty("initialSurveyCompleted")]
        public bool InitialSurveyCompleted { get; set; }

        /// <summary>
        /// Gets or sets the config last on.
        /// </summary>
        /// <value>
        /// The config last on.
        /// </value>
        [JsonProperty("configLastCheckedOn")]
        public DateTime ConfigLastCheckedOn { get; set; }

        /// <summary>
        /// Gets or sets last rolled on
        /// </summary>
        /// <value>
        /// The last rolled on.
        /// </value>
        [JsonProperty("lastRolledOn")]
        public DateTime LastRolledOn { get; set; }

        /// <summary>
        /// The earliest time the user is evaluated again for nps survey
        /// </summary>
        [JsonProperty("NextNpsCheckOn")]
        public DateTime NextNpsCheckOn { get; set; }
    }
}
