using System;
using System.IO;
using System.Security.AccessControl;
using System.Windows;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.ClientConfig;
using EvmeFen.FeedbackMechanism.Model;
using EvmeFen.FeedbackMechanism.View;
using Garmevo.Interface;
using Garmevo.Interface.App;
using CyroLix.ClientConfig.Model;
using static System.Environment;

namespace EvmeFen.FeedbackMechanism.Helper
{
    /// <summary>
    /// Feature feedback
    /// </summary>
    public class FeatureFeedback
    {
        /// <summary>
        /// FeederId for Dashboard
        /// </summary>
        private const int Dashboard = 1;

        /// <summary>
        /// FeatureFeedbackModel after calling clientconfig API
        /// </summary>
        private FeatureFeedbackModel featureFeedbackModel;

        /// <summary>
        /// featureData that decides if continue show
        /// </summary>
        private FeatureDataLocal featureData;
        /// <summary>
        /// Gets the single instance
        /// </summary>
        public static FeatureFeedback Instance { get; } = new FeatureFeedback();
        /// <summary>
        /// ReadConfig from local or service
        /// </summary>
        private void ReadConfig()
        {
            // The config is loaded once and cached for the life of the singleton; later file
            // changes are not picked up.
            if (this.featureFeedbackModel != null)
            {
                return;
            }

            // A local feedback.settings file, when present, takes precedence over the client
            // config service.
            var path = GetFolderPath(SpecialFolder.CommonApplicationData)
                                           + @"\Quicken\Inet\Common\LocalWeb\FeatureFeedback\feedback.settings";
            if (File.Exists(path))
            {
                var fileContent = File.ReadAllText(path);
                this.featureFeedbackModel = JsonConvert.DeserializeObject<FeatureFeedbackModel>(fileContent);
                return;
            }

            // if settings file is not existed
            this.featureFeedbackModel = ClientConfigHelper.Instance.GetFeatureFeedbackModel();
        }

        /// <summary>
        /// Called from several Features to track usage
        /// </summary>
        /// <param name="featureId">FeatureId</param>
        public void TrackFeatureUsage(string featureId)
        {
            // only start tracking the feature when the feature feedback flag is set
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // A flag value of 0 means tracking is off; the opt-out paths also set it to 0.
            if (appManager.GetFlags(FlagId.QW2024FeatureFeedback) == 0)
            {
                return;
            }

            var localPath = GetFolderPath(SpecialFolder.CommonApplicationData)
                           + @"\Quicken\Inet\Common\LocalWeb\FeatureFeedback\local.settings";

            // The file is created empty and then filled with a default model, so the read below
            // always finds valid JSON.
            if (!File.Exists(localPath))
            {
                var folderPath = GetFolderPath(SpecialFolder.CommonApplicationData)
                            + @"\Quicken\Inet\Common\LocalWeb\FeatureFeedback";
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                // create a local settings file
                using (File.Create(localPath))
                {
                    // empty usage on initialization
                }

                var localSettingModel = new FeatureFeedbackLocalModel
                {
                    Features = new FeatureDataLocalCollection(),
                    Enabled = true,
                };
                var localSettingModelJson = JsonConvert.SerializeObject(localSettingModel);
                File.WriteAllText(localPath, localSettingModelJson);
            }

            var localSettingsFile = File.ReadAllText(localPath);
            FeatureFeedbackLocalModel featureFeedbackLocalModel = JsonConvert.DeserializeObject<FeatureFeedbackLocalModel>(localSettingsFile);

            // enabled is false no more record
            if (featureFeedbackLocalModel.Enabled == false)
            {
                // A local opt-out also clears the app flag, so later calls return at the flag
                // check above.
                appManager.SetFlags(FlagId.QW2024FeatureFeedback, 0);
                return;
            }

            // Only features listed in an enabled config are recorded; a new entry starts with an
            // attempts count of 1 and today's date.
            this.ReadConfig();
            if (this.featureFeedbackModel.Enabled
                && this.featureFeedbackModel.Features != null
                && this.featureFeedbackModel.Features.Contains(featureId))
            {
                if (!featureFeedbackLocalModel.Features.Contains(featureId))
                {
                    // create a new featuredata in the local file
                    FeatureDataLocal featureData = new FeatureDataLocal
                    {
                        FeatureId = featureId,
                        AttemptsCount = 1,
                        StartDate = DateTime.Now,
                        Completed = false
                    };

                    featureFeedbackLocalModel.Features.Add(featureData);
                }

                // save the local settings
                var localUsageModel = JsonConvert.SerializeObject(featureFeedbackLocalModel);
                File.WriteAllText(localPath, localUsageModel);
            }
        }

        /// <summary>
        /// show feedback window is attempts count and first time greater than threshold
        /// </summary>
        /// <param name="featureId">string featureId</param>
        public void ShowFeatureFeedback(string featureId)
        {
            this.ReadConfig();

            // no feature in usage model
            if (this.featureFeedbackModel.Features == null || !this.featureFeedbackModel.Features.Contains(featureId))
            {
                return;
            }

            // The config is loaded by ReadConfig above; only ids listed in the config reach the
            // indexer.
            var currentFeature = this.featureFeedbackModel.Features[featureId];

            var usagePath = GetFolderPath(SpecialFolder.CommonApplicationData)
                            + @"\Quicken\Inet\Common\LocalWeb\FeatureFeedback\local.settings";

            if (!File.Exists(usagePath))
            {
                return;
            }

            var localSettingsFile = File.ReadAllText(usagePath);
            FeatureFeedbackLocalModel featureFeedbackLocalModel = JsonConvert.DeserializeObject<FeatureFeedbackLocalModel>(localSettingsFile);

            // enabled
            if (featureFeedbackLocalModel.Enabled && featureFeedbackLocalModel.Features.Contains(featureId))
            {
                var data = featureFeedbackLocalModel.Features[featureId];

                // feedback is completed no need to continue showing feedback
                if (data.Completed == true)
                {
                    return;
                }

                // Every call counts as an attempt and is saved below, even when no window is
                // shown.
                data.AttemptsCount++;

                // when first time is eligible for showing, only shows once
                if (data.AttemptsCount >= currentFeature.AfterXAttempts && this.featureData == null)
                {
                    // The attempts threshold and the days threshold each open the window, but a
                    // non-null featureData means at most one window per session. For example, with
                    // AfterXAttempts 3, the third counted use is the one that can show it.
                    this.ShowFeedbackWindow(data);
                    this.featureData = data;
                }

                DateTime today = DateTime.Now;
                TimeSpan timeSpan = today.Subtract(data.StartDate);
                if (timeSpan.Days >= currentFeature.AfterXDays && this.featureData == null)
                {
                    this.ShowFeedbackWindow(data);
                    this.featureData = data;
                }
            }

            var json = JsonConvert.SerializeObject(featureFeedbackLocalModel);
            File.WriteAllText(usagePath, json);
        }

        /// <summary>
        /// Opens the feedback window when eligible
        /// </summary>
        /// <param name="featureData">featureData</param>
        public void ShowFeedbackWindow(FeatureDataLocal featureData)
        {
            // featureData is null when developer feature is selected
            if (featureData == null)
            {
                featureData = new FeatureDataLocal();
                if (this.featureFeedbackModel.Features.Count == 0)
                {
                    this.featureFeedbackModel.Features.Add(new FeatureData());
                }
            }

            // The window opens only when a uniform draw in [0,1) is below the feature's
            // Probability; Eligible or Ineligible is logged either way.
            var rand = new Random();
            var x = rand.NextDouble();

            // check if probability is greater so that feedback window opens and update userengagement model to send
            var featureStatus = "featureFeedback";
            if (this.featureFeedbackModel.Features.Contains(featureData.FeatureId))
            {
                featureStatus += ";featureId:" + featureData.FeatureId;
                var probabilityStatus = x < this.featureFeedbackModel.Features[featureData.FeatureId].Probability;
                if (probabilityStatus == true)
                {
                    int right;
                    int bottom;
                    // Its slide-in animation starts at the right edge and moves left.
                    ModalDialogHelper.GetRightBottom(out right, out bottom);
                    var window = new FeedbackMechanismWindow(this.featureFeedbackModel.Features[featureData.FeatureId], this.featureFeedbackModel.DontAskText, right, bottom);
                    ModalDialogHelper.SetParent(window, true);
                    window.WindowStartupLocation = WindowStartupLocation.Manual;
                    window.Top = window.ActualHeight;
                    window.Left = window.ActualWidth;
                    window.Show();
                }

                featureStatus += probabilityStatus ? ";status:Eligible" : ";status:Ineligible";
                var behaviorTracker = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                behaviorTracker.TrackFeatureEvent(featureStatus);
            }
        }
    }
}
