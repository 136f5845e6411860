namespace EvmeFen.GarmevoNps
{
    using Newtonsoft.Json;
    using Resources;
    
    /// <summary>
    /// Class defining the configuration options read from the server and stored locally
    /// </summary>
    [JsonObject]
    public class NpsConfig
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NpsConfig"/> class.
        /// </summary>
        public NpsConfig()
        {
            // Survey is off until the server turns it on.
            this.MasterSwitch = false;
            this.ContactMe = true;
            this.DaysBeforeFirstNps = 30;
            // 180 days minimum between prompts; 30 days before the first one.
            this.SurveyInterval = 180;
            // 0.01 gives a 1% chance per day once other conditions allow a survey.
            this.Probability = 0.01;
            this.NpsRatingHeader = GarmevoNps.NpsHeader;
            this.NpsRatingSubHeader = GarmevoNps.NpsSubHeader;
            // The prompt numbers name the lowest rating of each band the feedback dialog picks
            // from: 0 to 6, 7 to 8, 9 and up.
            this.NpsFeedbackPrompt0 = GarmevoNps.NpsFeedbackPrompt0;
            this.NpsFeedbackPrompt7 = GarmevoNps.NpsFeedbackPrompt7;
            this.NpsFeedbackPrompt9 = GarmevoNps.NpsFeedbackPrompt9;
        }

        /// <summary>
        /// Gets or sets a value indicating whether NPS is enabled
        /// </summary>
        [JsonProperty("masterSwitch")]
        public bool MasterSwitch { get; set; }

        /// <summary>
        /// Gets or sets the mandatory interval between two prompts
        /// </summary>
        [JsonProperty("min_days_between_interval")]
        public int SurveyInterval { get; set; }

        /// <summary>
        /// Gets or sets the initial interval before first survey
        /// </summary>
        [JsonProperty("daysBeforeFirstNps")]
        public int DaysBeforeFirstNps { get; set; }

        /// <summary>
        /// Gets or sets the NPS title
        /// </summary>
        [JsonProperty("rating_title")]
        public string NpsRatingHeader { get; set; }

        /// <summary>
        /// Gets or sets the NPS prompt body
        /// </summary>
        [JsonProperty("rating_prompt")]
        public string NpsRatingSubHeader { get; set; }

        /// <summary>
        /// Gets or sets the Feed back prompt based on ratings
        /// </summary>
        [JsonProperty("feedback_prompt_0")]
        public string NpsFeedbackPrompt0 { get; set; }

        /// <summary>
        /// Gets or sets the Feed back prompt based on ratings
        /// </summary>
        [JsonProperty("feedback_prompt_7")]
        public string NpsFeedbackPrompt7 { get; set; }

        /// <summary>
        /// Gets or sets the Feed back prompt based on ratings
        /// </summary>
        [JsonProperty("feedback_prompt_9")]
        public string NpsFeedbackPrompt9 { get; set; }

        /// <summary>
        /// Gets or sets the probability of showing the survey
        /// </summary>
        [JsonProperty("daily_probability")]
        public double Probability { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a user can be contacted
        /// </summary>
        [JsonProperty("contactMe")]
        public bool ContactMe { get; set; }
    }
}
