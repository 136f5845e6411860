/*
 * Backs the feedback dialog shown after a rating. The constructor picks the prompt for the rating
 * band from the config. Posting copies the typed feedback and the contact choice into the shared
 * survey data and closes the dialog, and the closing handler then sends the completed response to
 * Mixpanel. localTrackingData only marks whether posting happened, so a close without posting also
 * sends a separate close_feedback event.
 */
using EvmeFen.QuickenNps.Model;
using EvmeFen.QuickenNps.Views;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Services.Mixpanel;
using System.Windows;

namespace EvmeFen.QuickenNps.ViewModel
{
    class NpsFeedbackDialogVm : ViewModelBase
    {
        private readonly Window dialog;
        /// <summary>
        /// Private tracking record whose status stays empty until OnPostFeedbackExecuted sets it to
        /// finish.
        /// </summary>
        private readonly NpsTrackingData localTrackingData;


        public NpsFeedbackDialogVm(Window dialog)
        {
            this.dialog = dialog;
            this.localTrackingData = new NpsTrackingData();
            this.Feedback = string.Empty;
            this.PostFeedbackCommand = new DelegateCommand(OnPostFeedbackExecuted);
            this.NpsFeedbackDialogClosing = new DelegateCommand(OnFeedbackDialogClosing);
            this.CloseFeedbackDialogCommand = new DelegateCommand(OnCloseFeedbackDialogExecuted);
            UserNeedsContact = NpsManager.Instance.NpsConfig.ContactMe;
            // Bands: below 7 uses prompt 0, 7 and 8 use prompt 7, and 9 and up use prompt 9; e.g.
            // a rating of 8 gets NpsFeedbackPrompt7.
            if (NpsManager.Instance.NpsSurveyData.NpsRating < 7)
                this.FeedbackSubHeader = NpsManager.Instance.NpsConfig.NpsFeedbackPrompt0;
            else if (NpsManager.Instance.NpsSurveyData.NpsRating < 9)
                this.FeedbackSubHeader = NpsManager.Instance.NpsConfig.NpsFeedbackPrompt7;
            else
                this.FeedbackSubHeader = NpsManager.Instance.NpsConfig.NpsFeedbackPrompt9;
        }
        public string FeedbackSubHeader { get; set; }
        public string Feedback { get; set; }
        public bool UserNeedsContact { get; set; }

        public DelegateCommand PostFeedbackCommand { get; set; }
        public DelegateCommand NpsFeedbackDialogClosing { get; set; }
        public DelegateCommand CloseFeedbackDialogCommand { get; set; }

        private void OnCloseFeedbackDialogExecuted()
        {
            this.dialog?.Close();
        }

        private void OnFeedbackDialogClosing()
        {
            // Sent on every close: the shared record carries status response and the rating.
            // Feedback and email come from the survey data, which posting fills just before it
            // closes the dialog.
            NpsManager.Instance.NpsTrackingData.status = "response";
            NpsManager.Instance.NpsTrackingData.rating = NpsManager.Instance.NpsSurveyData.NpsRating;
            if (string.IsNullOrWhiteSpace(this.localTrackingData.status))
            {
                this.localTrackingData.status = "close_feedback";
                MixpanelHelper.Instance.TrackEvent(localTrackingData.GetMixpanelData());
            }
            NpsManager.Instance.NpsTrackingData.feedback = NpsManager.Instance.NpsSurveyData.Feedback;
            // The email is looked up only when the user agreed to be contacted.
            if (NpsManager.Instance.NpsSurveyData.ContactMe)
            {
                NpsManager.Instance.NpsTrackingData.email = NpsManager.Instance.GetUserEmailId();
            }
            MixpanelHelper.Instance.TrackEvent(NpsManager.Instance.NpsTrackingData.GetMixpanelData());
        }

        private void OnPostFeedbackExecuted()
        {
            this.localTrackingData.status = "finish";
            // Empty or whitespace-only feedback counts as length 0; otherwise the raw length is
            // used, so "  ok " gives 5.
            NpsManager.Instance.NpsTrackingData.feedback_length = string.IsNullOrWhiteSpace(this.Feedback) ? 0 : this.Feedback.Length;
            NpsManager.Instance.NpsTrackingData.allow_contact = UserNeedsContact;
            NpsManager.Instance.NpsSurveyData.Feedback = this.Feedback;
            NpsManager.Instance.NpsSurveyData.ContactMe = UserNeedsContact;
            this.dialog?.Close();
        }
    }
}
