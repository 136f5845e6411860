using System;
using System.IO;
using System.Windows;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.FeedbackMechanism.Helper;
using EvmeFen.FeedbackMechanism.Model;
using EvmeFen.FeedbackMechanism.View;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using CyroLix.ClientConfig.Model;
using static System.Environment;

namespace EvmeFen.FeedbackMechanism.ViewModel
{
    /// <summary>
    /// ViewModel for FeedbackMechanism
    /// </summary>
    public class FeedbackMechanismViewModel : ViewModelBase
    {
        /// <summary>
        /// rating star count
        /// </summary>
        private int rating;

        /// <summary>
        /// rating index
        /// </summary>
        private int selected;
        
        /// <summary>
        /// The Animation parent window
        /// </summary>
        private readonly FeedbackMechanismWindow parentWindow;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentWindow">Parent Window</param>
        /// <param name="featureData"></param>
        /// <param name="dontAskText"></param>
        public FeedbackMechanismViewModel(FeedbackMechanismWindow parentWindow, FeatureData featureData, string dontAskText)
        {
            // Visibility and pressed state are plain auto-properties that raise no change notice
            // on their own, so later changes must call RaisePropertyChanged explicitly. The values
            // set here are picked up by the first binding.
            this.parentWindow = parentWindow;
            this.FeatureData = featureData ?? new FeatureData();

            // Initial state: only the header and the five rating buttons are shown (HideText
            // true). The text box, Submit, Close/Cancel and the thank-you line all stay hidden
            // until a rating or the close glyph is clicked.
            this.ShowUserFeedback = false;
            this.ShowSubmit = false;
            this.ShowThankYou = false;
            this.HideText = true;
            this.ShowClose = false;
            this.HideCheckbox = true;
            this.DontAsk = false;

            this.FeedbackText = string.Empty;

            this.IsPressed5 = false;
            this.IsPressed4 = false;
            this.IsPressed3 = false;
            this.IsPressed2 = false;
            this.IsPressed1 = false;

            this.HeaderText = FeatureData.HeaderText;
            this.DontAskText = dontAskText;
            this.Rating5Text = FeatureData.Rating5Text;
            this.Rating4Text = FeatureData.Rating4Text;
            this.Rating3Text = FeatureData.Rating3Text;
            this.Rating2Text = FeatureData.Rating2Text;
            this.Rating1Text = FeatureData.Rating1Text;
            this.WaterMarkText5 = FeatureData.WaterMarkText5;
            this.WaterMarkText4 = FeatureData.WaterMarkText4;
            this.WaterMarkText3 = FeatureData.WaterMarkText3;
            this.WaterMarkText2 = FeatureData.WaterMarkText2;
            this.WaterMarkText1 = FeatureData.WaterMarkText1;
            this.CancelCommand = new DelegateCommand(this.OnCancelCommand);
            this.SubmitCommand = new DelegateCommand(this.OnSubmitCommand);
            this.ShowCloseCommand = new DelegateCommand(this.OnShowCloseCommand);
            this.CloseCommand = new DelegateCommand(this.OnCloseCommand);
            this.Rating5Command = new DelegateCommand(this.OnRating5Command);
            this.Rating4Command = new DelegateCommand(this.OnRating4Command);
            this.Rating3Command = new DelegateCommand(this.OnRating3Command);
            this.Rating2Command = new DelegateCommand(this.OnRating2Command);
            this.Rating1Command = new DelegateCommand(this.OnRating1Command);
        }

        public FeatureData FeatureData { get; set; }

        /// <summary>
        /// Cancel command
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// Submit command
        /// </summary>
        public DelegateCommand SubmitCommand { get; set; }

        /// <summary>
        /// ShowClose/ not show close command
        /// </summary>
        public DelegateCommand ShowCloseCommand { get; set; }

        /// <summary>
        /// Close command
        /// </summary>
        public DelegateCommand CloseCommand { get; set; }

        /// <summary>
        /// Rating 5 command
        /// </summary>
        public DelegateCommand Rating5Command { get; set; }

        /// <summary>
        /// Rating 4 command
        /// </summary>
        public DelegateCommand Rating4Command { get; set; }

        /// <summary>
        /// Rating 3 command
        /// </summary>
        public DelegateCommand Rating3Command { get; set; }

        /// <summary>
        /// Rating 2 command
        /// </summary>
        public DelegateCommand Rating2Command { get; set; }

        /// <summary>
        /// Rating 1 command
        /// </summary>
        public DelegateCommand Rating1Command { get; set; }
        /// <summary>
        /// Bool value to show the content for user feedback
        /// </summary>
        public bool ShowUserFeedback { get; set; }

        /// <summary>
        /// Bool value to show Submit button 
        /// </summary>
        public bool ShowSubmit { get; set; }

        /// <summary>
        /// Bool value to show Close button
        /// </summary>
        public bool ShowClose { get; set; }

        /// <summary>
        /// Bool value to show thank you content
        /// </summary>
        public bool ShowThankYou { get; set; }

        /// <summary>
        /// Bool value to hide text box and checkbox
        /// </summary>
        public bool HideText { get; set; }

        /// <summary>
        /// Bool value to check the state of checkbox
        /// </summary>
        public bool CheckboxSelected { get; set; }

        /// <summary>
        /// Bound to textbox 
        /// </summary>
        public string FeedbackText { get; set; }

        /// <summary>
        /// Dynamic reading from QCG
        /// </summary>
        public string DontAskText { get; set; }

        /// <summary>
        /// Bool value to hide checkbox
        /// </summary>
        public bool HideCheckbox { get; set; }

        /// <summary>
        /// Bool value to set button to pressed
        /// </summary>
        public bool IsPressed5 { get; set; }

        /// <summary>
        /// Bool value to set button to pressed
        /// </summary>
        public bool IsPressed4 { get; set; }

        /// <summary>
        /// Bool value to set button to pressed
        /// </summary>
        public bool IsPressed3 { get; set; }

        /// <summary>
        /// Bool value to set button to pressed
        /// </summary>
        public bool IsPressed2 { get; set; }

        /// <summary>
        /// Bool value to set button to pressed
        /// </summary>
        public bool IsPressed1 { get; set; }

        /// <summary>
        /// Bool value to indicate the state of checkbox
        /// </summary>
        public bool DontAsk { get; set; }

        /// <summary>
        /// Dynamic reading from QCG
        /// </summary>
        public string HeaderText { get; set; }

        /// <summary>
        /// Dynamic reading from QCG
        /// </summary>
        public string Rating5Text { get; set; }

        /// <summary>
        /// Dynamic reading from QCG
        /// </summary>
        public string Rating4Text { get; set; }

        /// <summary>
        /// Dynamic reading from QCG
        /// </summary>
        public string Rating3Text { get; set; }

        /// <summary>
        /// Dynamic reading from QCG
        /// </summary>
        public string Rating2Text { get; set; }

        /// <summary>
        /// Dynamic reading from QCG
        /// </summary>
        public string Rating1Text { get; set; }

        /// <summary>
        /// Dynamic reading from QCG
        /// </summary>
        public string WaterMarkText5 { get; set; }

        /// <summary>
        /// Dynamic reading from QCG
        /// </summary>
        public string WaterMarkText4 { get; set; }

        /// <summary>
        /// Dynamic reading from QCG
        /// </summary>
        public string WaterMarkText3 { get; set; }

        /// <summary>
        /// Dynamic reading from QCG
        /// </summary>
        public string WaterMarkText2 { get; set; }

        /// <summary>
        /// Dynamic reading from QCG
        /// </summary>
        public string WaterMarkText1 { get; set; }

        /// <summary>
        /// Closes the window
        /// </summary>
        private void OnCancelCommand()
        {
            this.parentWindow.Close();
        }

        /// <summary>
        /// show thank you message, log feedback and save DontAsk check state to file
        /// </summary>
        private void OnSubmitCommand()
        {
            // After Submit the rating panel is collapsed and only the thank-you text remains. Each
            // changed flag is raised separately because the properties don't notify on their own.
            this.ShowThankYou = true;
            this.ShowUserFeedback = false;
            this.ShowSubmit = false;
            this.HideText = false;
            this.HideCheckbox = false;
            this.RaisePropertyChanged(() => this.ShowUserFeedback);
            this.RaisePropertyChanged(() => this.ShowSubmit);
            this.RaisePropertyChanged(() => this.ShowThankYou);
            this.RaisePropertyChanged(() => this.HideText);
            this.RaisePropertyChanged(() => this.HideCheckbox);

            // log usage
            var usage = "featureFeedback";
            // The event is a semicolon-separated list of key:value pairs, for example
            // "featureFeedback;featureId:X;rating:4;status:response". The user's text is added
            // unescaped, and only when it is not empty.
            usage += ";featureId:" + this.FeatureData.FeatureId;
            usage += ";rating:" + this.rating;
            if (this.FeedbackText != string.Empty)
            {
                usage += ";userFeedback:" + this.FeedbackText;
            }

            // log internal usage
            usage += ";status:response";
            var behaviorTracker = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
            behaviorTracker.TrackFeatureEvent(usage);
            var filePath = GetFolderPath(SpecialFolder.CommonApplicationData)
                                           + @"\Quicken\Inet\Common\LocalWeb\FeatureFeedback\local.settings";
            // The local settings file is read without an existence check here; it is created by
            // TrackFeatureUsage.
            var localSettingsFile = File.ReadAllText(filePath);
            FeatureFeedbackLocalModel featureFeedbackLocalModel = JsonConvert.DeserializeObject<FeatureFeedbackLocalModel>(localSettingsFile);
            // DontAsk is also set when the close glyph switches to the Close/Cancel row, and is
            // reset when a rating hides that row again. A true value turns off the
            // local setting and clears the app flag.
            if (this.DontAsk == true)
            {
                featureFeedbackLocalModel.Enabled = false;
                var app = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                app.SetFlags(FlagId.QW2024FeatureFeedback, 0);
            }


            // mark the feedback for this feature as completed
            featureFeedbackLocalModel.Features[this.FeatureData.FeatureId].Completed = true;
            var json = JsonConvert.SerializeObject(featureFeedbackLocalModel);
            File.WriteAllText(filePath, json);


            // The window stays for two seconds so the thank-you text can be read, and then the
            // closing animation runs.
            var timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
            timer.Start();
            timer.Tick += (sender, args) =>
            {
                timer.Stop();
                this.parentWindow.Close();
            };
        }

        /// <summary>
        /// Show close button
        /// </summary>
        private void OnShowCloseCommand()
        {
            // The close glyph toggles the Close/Cancel row only while Submit is hidden, that is,
            // before any rating is picked. Showing the row presets DontAsk to true, and hiding it
            // resets DontAsk.
            if (this.ShowSubmit == false && this.ShowClose == false)
            {
                this.ShowClose = true;
                this.DontAsk = true;
                this.RaisePropertyChanged(() => this.ShowClose);
                this.RaisePropertyChanged(() => this.DontAsk);
            }
            else if (this.ShowClose == true)
            {
                this.ShowClose = false;
                this.DontAsk = false;
                this.RaisePropertyChanged(() => this.ShowClose);
                this.RaisePropertyChanged(() => this.DontAsk);
            }
        }

        /// <summary>
        /// Disable feature feedback so that it is not shown in the future
        /// </summary>
        private void OnCloseCommand()
        {
            // Close means opt out: it disables feedback in the local file, if that file exists,
            // and always clears the app flag, so TrackFeatureUsage stops recording.
            var filePath = GetFolderPath(SpecialFolder.CommonApplicationData)
                                           + @"\Quicken\Inet\Common\LocalWeb\FeatureFeedback\local.settings";
            if (File.Exists(filePath))
            {
                var localSettingsFile = File.ReadAllText(filePath);
                FeatureFeedbackLocalModel featureFeedbackLocalModel = JsonConvert.DeserializeObject<FeatureFeedbackLocalModel>(localSettingsFile);
                featureFeedbackLocalModel.Enabled = false;

                var json = JsonConvert.SerializeObject(featureFeedbackLocalModel);
                File.WriteAllText(filePath, json);
            }

            var app = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            app.SetFlags(FlagId.QW2024FeatureFeedback, 0);
            this.parentWindow.Close();
        }

        /// <summary>
        /// Rating 5 is selected.Show user feedback box, submit and water mark text
        /// </summary>
        private void OnRating5Command()
        {
            // The five rating handlers differ only in the rating value and the watermark text. The
            // previous button is unpressed first, because the buttons are bound OneWay and don't
            // clear each other.
            this.ShowUserFeedback = true;
            this.ShowSubmit = true;
            this.rating = 5;
            // A selected value of 0 means nothing has been picked yet, so there is no button to
            // release.
            if (this.selected != 0)
            {
                this.UpdateSelect(this.selected);
            }

            this.selected = this.rating;
            this.SetSelect(this.selected);
            // Choosing a rating hides the Close/Cancel row and resets DontAsk.
            if (this.ShowClose)
            {
                this.ShowClose = false;
                this.DontAsk = false;
                this.RaisePropertyChanged(() => this.ShowClose);
                this.RaisePropertyChanged(() => this.DontAsk);
            }

            this.RaisePropertyChanged(() => this.ShowUserFeedback);
            this.RaisePropertyChanged(() => this.ShowSubmit);
            this.parentWindow.SetWaterMarkerText(this.WaterMarkText5);
        }

        /// <summary>
        /// Rating 4 is selected.Show user feedback box, submit and water mark text
        /// </summary>
        private void OnRating4Command()
        {
            this.ShowUserFeedback = true;
            this.ShowSubmit = true;
            this.rating = 4;
            if (this.selected != 0)
            {
                this.UpdateSelect(this.selected);
            }

            this.selected = this.rating;
            this.SetSelect(this.selected);
            if (this.ShowClose)
            {
                this.ShowClose = false;
                this.DontAsk = false;
                this.RaisePropertyChanged(() => this.ShowClose);
                this.RaisePropertyChanged(() => this.DontAsk);
            }

            this.RaisePropertyChanged(() => this.ShowUserFeedback);
            this.RaisePropertyChanged(() => this.ShowSubmit);
            this.parentWindow.SetWaterMarkerText(this.WaterMarkText4);
        }

        /// <summary>
        /// Rating 3 is selected.Show user feedback box, submit and water mark text
        /// </summary>
        private void OnRating3Command()
        {
            this.ShowUserFeedback = true;
            this.ShowSubmit = true;
            this.rating = 3;
            if (this.selected != 0)
            {
                this.UpdateSelect(this.selected);
            }

            this.selected = this.rating;
            this.SetSelect(this.selected);
            if (this.ShowClose)
            {
                this.ShowClose = false;
                this.DontAsk = false;
                this.RaisePropertyChanged(() => this.ShowClose);
                this.RaisePropertyChanged(() => this.DontAsk);
            }

            this.RaisePropertyChanged(() => this.ShowUserFeedback);
            this.RaisePropertyChanged(() => this.ShowSubmit);
            this.parentWindow.SetWaterMarkerText(this.WaterMarkText3);
        }

        /// <summary>
        /// Rating 2 is selected.Show user feedback box, submit and water mark text
        /// </summary>
        private void OnRating2Command()
        {
            this.ShowUserFeedback = true;
            this.ShowSubmit = true;
            this.rating = 2;
            if (this.selected != 0)
            {
                this.UpdateSelect(this.selected);
            }

            this.selected = this.rating;
            this.SetSelect(this.selected);
            if (this.ShowClose)
            {
                this.ShowClose = false;
                this.DontAsk = false;
                this.RaisePropertyChanged(() => this.ShowClose);
                this.RaisePropertyChanged(() => this.DontAsk);
            }

            this.RaisePropertyChanged(() => this.ShowUserFeedback);
            this.RaisePropertyChanged(() => this.ShowSubmit);
            this.parentWindow.SetWaterMarkerText(this.WaterMarkText2);
        }

        /// <summary>
        /// Rating 1 is selected.Show user feedback box, submit and water mark text
        /// </summary>
        private void OnRating1Command()
        {
            this.ShowUserFeedback = true;
            this.ShowSubmit = true;
            this.rating = 1;
            if (this.selected != 0)
            {
                this.UpdateSelect(this.selected);
            }

            this.selected = this.rating;
            this.SetSelect(this.selected);
            if (this.ShowClose)
            {
                this.ShowClose = false;
                this.DontAsk = false;
                this.RaisePropertyChanged(() => this.ShowClose);
                this.RaisePropertyChanged(() => this.DontAsk);
            }

            this.RaisePropertyChanged(() => this.ShowUserFeedback);
            this.RaisePropertyChanged(() => this.ShowSubmit);
            this.parentWindow.SetWaterMarkerText(this.WaterMarkText1);
        }

        /// <summary>
        /// sets the currently selected rating to unselected
        /// </summary>
        /// <param name="selectedIndex"></param>
        private void UpdateSelect(int selectedIndex)
        {
            // Values outside 1 to 5 do nothing.
            switch (selectedIndex)
            {
                case 1:
                    this.IsPressed1 = false;
                    this.RaisePropertyChanged(() => this.IsPressed1);
                    break;
                case 2:
                    this.IsPressed2 = false;
                    this.RaisePropertyChanged(() => this.IsPressed2);
                    break;
                case 3:
                    this.IsPressed3 = false;
                    this.RaisePropertyChanged(() => this.IsPressed3);
                    break;
                case 4:
                    this.IsPressed4 = false;
                    this.RaisePropertyChanged(() => this.IsPressed4);
                    break;
                case 5:
                    this.IsPressed5 = false;
                    this.RaisePropertyChanged(() => this.IsPressed5);
                    break;
            }
        }

        /// <summary>
        /// sets newly selected rating
        /// </summary>
        /// <param name="selectedIndex"></param>
        private void SetSelect(int selectedIndex)
        {
            switch (selectedIndex)
            {
                case 1:
                    this.IsPressed1 = true;
                    this.RaisePropertyChanged(() => this.IsPressed1);
                    break;
                case 2:
                    this.IsPressed2 = true;
                    this.RaisePropertyChanged(() => this.IsPressed2);
                    break;
                case 3:
                    this.IsPressed3 = true;
                    this.RaisePropertyChanged(() => this.IsPressed3);
                    break;
                case 4:
                    this.IsPressed4 = true;
                    this.RaisePropertyChanged(() => this.IsPressed4);
                    break;
                case 5:
                    this.IsPressed5 = true;
                    this.RaisePropertyChanged(() => this.IsPressed5);
                    break;
            }
        }
    }
}
