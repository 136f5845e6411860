namespace EvmeFen.GarmevoNps.ViewModel
{
    using System.Windows;
    using Interface.App;
    using Interface.Commanding;
    using Services.Mixpanel;
    using Model;

    /// <summary>
    /// ViewModel class for NPS Feedback Window
    /// </summary>
    internal class NpsFeedbackDialogVm : ViewModelBase
    {
        readonly Window dialog;
        private readonly NpsTrackingData localTrackingData;

        /// <summary>
        /// Initializes a new instance of the <see cref="NpsFeedbackDialogVm"/> class.
        /// </summary>
        public NpsFeedbackDialogVm(Window dialog)
        {
            this.dialog = dialog;
            this.localTrackingData = new NpsTrackingData();
            this.Feedback = string.Empty;
            this.PostFeedbackCommand = new DelegateCommand(this.OnPostFeedbackExecuted);
            this.NpsFeedbackDialogClosing = new DelegateCommand(this.OnFeedbackDialogClosing);
            this.CloseFeedbackDialogCommand = new DelegateCommand(this.OnCloseFeedbackDialogExecuted);
            // The contact box starts from the server default, not from a past answer.
            this.UserNeedsContact = NpsManager.Instance.NpsConfig.ContactMe;
            // Ratings below 7 get prompt 0, 7 and 8 get prompt 7, 9 and above get prompt 9.
            if (NpsManager.Instance.NpsSurveyData.NpsRating < 7)
            {
                this.FeedbackSubHeader = NpsManager.Instance.NpsConfig.NpsFeedbackPrompt0;
            }
            else if (NpsManager.Instance.NpsSurveyData.NpsRating < 9)
            {
                this.FeedbackSubHeader = NpsManager.Instance.NpsConfig.NpsFeedbackPrompt7;
            }
            else
            {
                this.FeedbackSubHeader = NpsManager.Instance.NpsConfig.NpsFeedbackPrompt9;
            }
        }

        /// <summary>
        /// Gets or sets the feedback sub-header
        /// </summary>
        public string FeedbackSubHeader { get; set; }

        /// <summary>
        /// Gets or sets the actual feedback
        /// </summary>
        public string Feedback { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user needs to be contacted
        /// </summary>
        public bool UserNeedsContact { get; set; }

        /// <summary>
        /// Gets or sets the post feedback command
        /// </summary>
        public DelegateCommand PostFeedbackCommand { get; set; }

        /// <summary>
        /// Delegate command to track close of feedback dialog
        /// </summary>
        public DelegateCommand NpsFeedbackDialogClosing { get; set; }

        /// <summary>
        /// Gets or sets the close feedback dialog command
        /// </summary>
        public DelegateCommand CloseFeedbackDialogCommand { get; set; }

        /// <summary>
        /// Closes the NPS feedback dialog manually as a result of pressing the 'X' button
        /// </summary>
        private void OnCloseFeedbackDialogExecuted()
        {
            if (this.dialog != null)
            {
                this.dialog.Close();
            }
        }

        /// <summary>
        /// Callback method which marks the end of NPS flow
        /// </summary>
        private void OnFeedbackDialogClosing()
        {
            NpsManager.Instance.NpsTrackingData.status = "response";
            NpsManager.Instance.NpsTrackingData.rating = NpsManager.Instance.NpsSurveyData.NpsRating;

            // The local status is empty only when Post was never pressed, so an extra
            // "close_feedback" event marks a dismissal without submitting.
            if (string.IsNullOrWhiteSpace(this.localTrackingData.status) == true)
            {
                this.localTrackingData.status = "close_feedback";
                MixpanelHelper.Instance.TrackEvent(this.localTrackingData.GetMixpanelData());
            }

            // Reads what OnPostFeedbackExecuted stored; on a dismissal it holds whatever
            // NpsSurveyData already had.
            NpsManager.Instance.NpsTrackingData.feedback = NpsManager.Instance.NpsSurveyData.Feedback;
            if (NpsManager.Instance.NpsSurveyData.ContactMe == true)
            {
                // The email is attached only when the user chose to be contacted.
                NpsManager.Instance.NpsTrackingData.email = NpsManager.Instance.GetUserEmailId();
            }

            // The final "response" event is always sent here, even when the user dismissed the
            // dialog, and unlike the rating dialog it does not check InstrumentationOn.
            MixpanelHelper.Instance.TrackEvent(NpsManager.Instance.NpsTrackingData.GetMixpanelData());
        }

        /// <summary>
        /// Invoked when the Post Feedback button is pressed
        /// </summary>
        private void OnPostFeedbackExecuted()
        {
            // Setting status before Close stops the closing handler from also logging
            // "close_feedback".
            this.localTrackingData.status = "finish";
            // Whitespace-only feedback counts as length 0; other text counts every character,
            // spaces included.
            NpsManager.Instance.NpsTrackingData.feedback_length = string.IsNullOrWhiteSpace(this.Feedback) ? 0 : this.Feedback.Length;
            NpsManager.Instance.NpsTrackingData.allow_contact = this.UserNeedsContact;

            NpsManager.Instance.NpsSurveyData.Feedback = this.Feedback;
            NpsManager.Instance.NpsSurveyData.ContactMe = this.UserNeedsContact;
            if (this.dialog != null)
            {
                // Closing raises the closing command, which sends the tracking data filled in
                // above.
                this.dialog.Close();
            }
        }
    }
}
