/*
 * Holds the NPS survey settings that NpsConfigHelper parses from the cached file with Json.NET,
 * mapping the file's keys to properties, e.g. min_days_between_interval to SurveyInterval and
 * daily_probability to Probability. The constructor sets fallback values. These stay in place for
 * any key the file lacks, and the whole default set is used when there is no file or it fails to
 * parse.
 */
using Newtonsoft.Json;

namespace EvmeFen.QuickenNps
{
    [JsonObject]
    public class NpsConfig
    {
        /// <summary>
        /// Defaults: survey switched off, contact offered, and the texts taken from resources.
        /// </summary>
        public NpsConfig()
        {
            MasterSwitch = false;
            ContactMe = true;
            DaysBeforeFirstNps = 30;
            SurveyInterval = 180;
            Probability = 0.01;
            NpsRatingHeader = QuickenNps.Resources.QuickenNps.NpsHeader;
            NpsRatingSubHeader = QuickenNps.Resources.QuickenNps.NpsSubHeader;
            NpsFeedbackPrompt0 = QuickenNps.Resources.QuickenNps.NpsFeedbackPrompt0;
            NpsFeedbackPrompt7 = QuickenNps.Resources.QuickenNps.NpsFeedbackPrompt7;
            NpsFeedbackPrompt9 = QuickenNps.Resources.QuickenNps.NpsFeedbackPrompt9;
        }

        [JsonProperty("masterSwitch")]
        public bool MasterSwitch { get; set; }

        [JsonProperty("min_days_between_interval")]
        public int SurveyInterval { get; set; }

        [JsonProperty("daysBeforeFirstNps")]
        public int DaysBeforeFirstNps { get; set; }

        [JsonProperty("rating_title")]
        public string NpsRatingHeader { get; set; }
        [JsonProperty("rating_prompt")]
        public string NpsRatingSubHeader { get; set; }
        [JsonProperty("feedback_prompt_0")]
        public string NpsFeedbackPrompt0 { get; set; }
        [JsonProperty("feedback_prompt_7")]
        public string NpsFeedbackPrompt7 { get; set; }
        [JsonProperty("feedback_prompt_9")]
        public string NpsFeedbackPrompt9 { get; set; }

        [JsonProperty("daily_probability")]
        public double Probability { get; set; }

        [JsonProperty("contactMe")]
        public bool ContactMe { get; set; }



    }
}
