using Intuit.Dalvevik.Services.Mixpanel;
using System;

namespace EvmeFen.QuickenNps.Model
{
    /// <summary>
    /// Payload of "nps" tracking events. NpsManager keeps one shared instance, and
    /// IsUserEligibleForSurveyToday builds its own for roll results.
    /// </summary>
    [Serializable]
    public class NpsTrackingData
    {
        [NonSerialized]
        private const string NpsTracking = "nps";

        /// <summary>
        /// Initializes a new instance of the <see cref="NpsTrackingData"/> class.
        /// </summary>
        public NpsTrackingData()
        {
            // Every new instance starts with when set to "at_quit".
            InitializeData();
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public string status { get; set; }

        /// <summary>
        /// Gets or sets the when.
        /// </summary>
        /// <value>
        /// The when.
        /// </value>
        public string when { get; set; }

        /// <summary>
        /// Gets or sets the rating.
        /// </summary>
        /// <value>
        /// The rating.
        /// </value>
        public int? rating { get; set; }

        /// <summary>
        /// Gets or sets the length of the feedback.
        /// </summary>
        /// <value>
        /// The length of the feedback.
        /// </value>
        public int feedback_length { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [allow contact].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [allow contact]; otherwise, <c>false</c>.
        /// </value>
        public bool allow_contact { get; set; }

        /// <summary>
        /// Gets or sets the feedback.
        /// </summary>
        /// <value>
        /// The feedback.
        /// </value>
        public string feedback { get; set; }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>
        /// The email.
        /// </value>
        public string email { get; set; }

        /// <summary>
        /// Gets the mixpanel data.
        /// </summary>
        /// <returns>The mix panel event data</returns>
        public MixpanelData GetMixpanelData()
        {
            // Sends this instance under event name "nps". Fields left unset go out with their
            // defaults.
            return new MixpanelData(NpsTracking, this, false);
        }

        /// <summary>
        /// Initializes the data.
        /// </summary>
        public void InitializeData()
        {
            // Resets only "when". Status, rating and the other fields keep their current values.
            when = "at_quit";
        }
    }
}
