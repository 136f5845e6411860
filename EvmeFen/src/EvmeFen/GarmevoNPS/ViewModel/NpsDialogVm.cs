namespace EvmeFen.GarmevoNPS.ViewModel
{
    using System;
    using System.Windows;
    using Interface.App;
    using Interface.Commanding;
    using EvmeFen.GarmevoNps.Model;
    using Services.Mixpanel;

    /// <summary>
    /// View model for NPS dialog
    /// </summary>
    internal class NpsDialogVm : ViewModelBase
    {
        readonly Window window;
        /// <summary>
        /// Cleared on submit so closing the window after a rating is not tracked as a dismissal.
        /// </summary>
        private bool trackClosing = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="NpsDialogVm"/> class.
        /// </summary>
        public NpsDialogVm(Window window)
        {
            this.window = window;
            NpsManager.Instance.NpsTrackingData.InitializeData();
            this.SubmitCommand = new DelegateCommand<object>(this.OnSubmitExecuted);
            this.NpsDialogClosing = new DelegateCommand(this.OnNpsWindowClosing);
            this.NpsHeader = NpsManager.Instance.NpsConfig.NpsRatingHeader;
            this.NpsSubHeader = NpsManager.Instance.NpsConfig.NpsRatingSubHeader;
        }

        /// <summary>
        /// Gets or sets the dialog closing command
        /// </summary>
        public DelegateCommand NpsDialogClosing { get; set; }

        /// <summary>
        /// Gets or sets the submit command
        /// </summary>
        public DelegateCommand<object> SubmitCommand { get; set; }

        /// <summary>
        /// Garmevo NPS Rating Header
        /// </summary>
        public string NpsHeader { get; set; }

        /// <summary>
        /// Garmevo NPS Rating Sub Header
        /// </summary>
        public string NpsSubHeader { get; set; }

        /// <summary>
        /// Resets counts(login count, days count) which will help in NPS decision making
        /// </summary>
        private static void ResetCounts()
        {
            // Reset None of NPS Survey was complete - none of the counts are required to show the initial NPS survey
            NpsManager.Instance.UserData.DaysCount = 0;
            // After any answer or dismissal the initial survey counts as done, and StartedOn
            // restarts the interval from now.
            NpsManager.Instance.UserData.InitialSurveyCompleted = true;
            NpsManager.Instance.UserData.LastRolledOn = DateTime.MinValue;
            NpsManager.Instance.UserData.StartedOn = DateTime.Now;
            NpsManager.Instance.SaveUserSettings();
        }

        /// <summary>
        /// Event handler for NPS rating screen closing
        /// </summary>
        private void OnNpsWindowClosing()
        {
            // A close caused by submit returns here, so it does not log "close_rating" or dismiss
            // the survey.
            if (!this.trackClosing)
            {
                return;
            }

            ResetCounts();
            NpsManager.Instance.NpsTrackingData.status = "close_rating";
            // The event is sent only when instrumentation is on.
            if (MixpanelHelper.Instance.InstrumentationOn)
            {
                MixpanelHelper.Instance.TrackEvent(NpsManager.Instance.NpsTrackingData.GetMixpanelData());
            }

            NpsManager.Instance.DismissSurvey();
        }

        /// <summary>
        /// Attached as an event handler to submit button to handle rating
        /// </summary>
        /// <param name="commandParameter">command parameter</param>
        private void OnSubmitExecuted(object commandParameter)
        {
            // Set before window.Close(), because Close raises the closing command at once and must
            // see it false.
            this.trackClosing = false;
            // The command parameter must be a boxed int; any other type throws here.
            NpsManager.Instance.NpsSurveyData.NpsRating = (int)commandParameter;
            ResetCounts();
            if (this.window != null)
            {
                this.window.Close();
            }

            // The feedback dialog opens only after the rating window has closed.
            NpsManager.Instance.ShowFeedback();
        }
    }
}
