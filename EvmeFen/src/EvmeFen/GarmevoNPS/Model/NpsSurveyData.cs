/*
 * Holds one NPS survey answer: a rating, free-text feedback and a contact opt-in. GetMixpanelData
 * passes the whole object to MixpanelData under the fixed name "NpsSurvey".
 */
using System;
using Newtonsoft.Json;
using Intuit.Dalvevik.Services.Mixpanel;

namespace EvmeFen.GarmevoNps.Model
{
    [Serializable]
    public class NpsSurveyData
    {
        [NonSerialized]
        private const string NpsSurvey = "NpsSurvey";

        public int NpsRating { get; set; }
        public string Feedback { get; set; }
        public bool ContactMe { get; set; }

        public MixpanelData GetMixpanelData()
        {
            return new MixpanelData(NpsSurvey, this, false);
        }
    }
}
