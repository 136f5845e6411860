/*
 * Per-user NPS scheduling state, serialized by Json.NET under the names given in its attributes: a
 * day counter, a flag for the initial survey, and several dates.
 */
using System;
using Newtonsoft.Json;

namespace EvmeFen.GarmevoNps.Model
{
    public class NpsUserData
    {
        /// <summary>
        /// Every date except StartedOn starts at DateTime.MinValue, so any real date compares later
        /// than it. StartedOn takes today's local date at midnight.
        /// </summary>
        public NpsUserData()
        {
            DaysCount = 0;
            LastTrackedOn = DateTime.MinValue;
            InitialSurveyCompleted = false;
            ConfigLastCheckedOn = DateTime.MinValue;
            LastRolledOn = DateTime.MinValue;
            StartedOn = DateTime.Today;
            NextNpsCheckOn = DateTime.MinValue;
        }

        [JsonProperty("daysCount")]
        public int DaysCount { get; set; }

        [JsonProperty("lastTrackedOn")]
        public DateTime LastTrackedOn { get; set; }

        [JsonProperty("startedOn")]
        public DateTime StartedOn { get; set; }

        [JsonProperty("initialSurveyCompleted")]
        public bool InitialSurveyCompleted { get; set; }

        [JsonProperty("configLastCheckedOn")]
        public DateTime ConfigLastCheckedOn { get; set; }

        [JsonProperty("lastRolledOn")]
        public DateTime LastRolledOn { get; set; }

        /// <summary>
        /// Unlike the camelCase keys above, this key is written as "NextNpsCheckOn" with a capital
        /// N.
        /// </summary>
        [JsonProperty("NextNpsCheckOn")]
        public DateTime NextNpsCheckOn { get; set; }
    }
}
