using Intuit.Dalvevik.Services.Mixpanel;
using System;

namespace EvmeFen.QuickenNps.Model
{
    /// <summary>
    /// Survey answers sent as one analytics event.
    /// </summary>
    [Serializable]
    public class NpsSurveyData
    {
        [NonSerialized]
        private const string NpsSurvey = "NpsSurvey";

        /// <summary>
        /// Gets or sets the nps rating.
        /// </summary>
        /// <value>
        /// The nps rating.
        /// </value>
        public int NpsRating { get; set; }

        /// <summary>
        /// Gets or sets the feedback.
        /// </summary>
        /// <value>
        /// The feedback.
        /// </value>
        public string Feedback { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [contact me].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [contact me]; otherwise, <c>false</c>.
        /// </value>
        public bool ContactMe { get; set; }

        /// <summary>
        /// Sends this instance under event name "NpsSurvey", with its public properties as the
        /// payload.
        /// </summary>
        public MixpanelData GetMixpanelData()
        {
            return new MixpanelData(NpsSurvey, this, false);
        }

        
    }
}
