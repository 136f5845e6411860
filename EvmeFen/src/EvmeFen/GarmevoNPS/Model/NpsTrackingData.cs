/*
 * Carries NPS tracking fields (status, timing, an optional rating, feedback length and text,
 * contact permission, email) and passes the whole object to MixpanelData under the name "nps".
 * Every new instance starts with when set to "at_quit" because the constructor calls
 * InitializeData.
 */
using System;
using Newtonsoft.Json;
using Intuit.Dalvevik.Services.Mixpanel;

namespace EvmeFen.GarmevoNps.Model
{
    [Serializable]
    public class NpsTrackingData
    {
        public NpsTrackingData()
        {
            InitializeData();
        }

        [NonSerialized]
        private const string NpsTracking = "nps";

        public string status { get; set; }
        public string when { get; set; }
        /// <summary>
        /// Nullable, so "no rating" can be told apart from a rating of 0.
        /// </summary>
        public int? rating { get; set; }
        public int feedback_length { get; set; }
        public bool allow_contact { get; set; }

        public string feedback { get; set; }
        public string email { get; set; }

        public MixpanelData GetMixpanelData()
        {
            return new MixpanelData(NpsTracking, this, false);
        }

        public void InitializeData()
        {
            when = "at_quit";
        }
    }
}
