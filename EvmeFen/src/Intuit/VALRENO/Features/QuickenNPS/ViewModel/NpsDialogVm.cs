/*
 * Backs the rating dialog: it starts fresh tracking data, shows the configured heading texts and
 * handles the two ways the dialog ends. Submitting stores the rating, restarts the survey
 * counters, closes the window and opens the feedback step. Closing without submitting also
 * restarts the counters, sends a close_rating event to Mixpanel when instrumentation is on and
 * dismisses the survey.
 */
using System;
using System.Windows;
using EvmeFen.QuickenNps.Model;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Services.Mixpanel;
using EvmeFen.QuickenNps.Views;

namespace EvmeFen.QuickenNPS.ViewModel
{
    internal class NpsDialogVm : ViewModelBase
    {
        private readonly Window window;
        /// <summary>
        /// Cleared by submit before the window closes, so OnNpsWindowClosing skips the dismissal
        /// path for a rated survey.
        /// </summary>
        private bool trackClosing = true;
        public NpsDialogVm(Window window)
        {
            this.window = window;
            NpsManager.Instance.NpsTrackingData.InitializeData();
            SubmitCommand = new DelegateCommand<object>(OnSubmitExecuted);
            NpsDialogClosing = new DelegateCommand(OnNpsWindowClosing);
            NpsHeader = NpsManager.Instance.NpsConfig.NpsRatingHeader;
            NpsSubHeader = NpsManager.Instance.NpsConfig.NpsRatingSubHeader;
        }
        public DelegateCommand NpsDialogClosing { get; set; }
        public DelegateCommand<object> SubmitCommand { get; set; }

        public string NpsHeader { get; set; }
        public string NpsSubHeader { get; set; }

        /// <summary>
        /// Restarts the waiting period after either outcome: day count set to zero, first survey
        /// marked done, roll date cleared to DateTime.MinValue and start time set to now, then
        /// everything is saved.
        /// </summary>
        private static void ResetCounts()
        {
            NpsManager.Instance.UserData.DaysCount = 0;
            NpsManager.Instance.UserData.InitialSurveyCompleted = true;
            NpsManager.Instance.UserData.LastRolledOn = DateTime.MinValue;
            NpsManager.Instance.UserData.StartedOn = DateTime.Now;
            NpsManager.Instance.SaveUserSettings();
        }

        private void OnNpsWindowClosing()
        {
            if (trackClosing)
            {
                ResetCounts();
                NpsManager.Instance.NpsTrackingData.status = "close_rating";
                if (MixpanelHelper.Instance.InstrumentationOn)
                {
                    MixpanelHelper.Instance.TrackEvent(NpsManager.Instance.NpsTrackingData.GetMixpanelData());
                }
                NpsManager.Instance.DismissSurvey();
            }
        }

        private void OnSubmitExecuted(object commandParameter)
        {
            trackClosing = false;
            // The command parameter must be a boxed int, or the cast throws.
            NpsManager.Instance.NpsSurveyData.NpsRating = (int)commandParameter;
            ResetCounts();
            window?.Close();
            NpsManager.Instance.ShowFeedback();
        }
    }
}
