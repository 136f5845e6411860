using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Services.Mixpanel;
using EvmeFen.QuickenNPS.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using UserProfileManager.RestClient;
using UserProfileManager.RestClient.RequestObjects;
using EvmeFen.QuickenNps.Views;
using System.Threading.Tasks;
using System.Threading;

namespace EvmeFen.QuickenNps.Model
{
    /// <summary>
    /// Singleton holding survey eligibility state for the current Windows user, persisted as JSON
    /// in nps18.usersettings under the roaming AppData folder.
    /// </summary>
    public class NpsManager
    {
        #region Private Members
        /// <summary>
        /// Created on first access of the type, so that access also reads the settings file from
        /// disk.
        /// </summary>
        private static readonly NpsManager npsManager = new NpsManager();

        /// <summary>
        /// Path details
        /// </summary>
        private readonly string userSettingsFilePath;

        /// <summary>
        /// User Details
        /// </summary>
        private UserProfileInformation userDetails;
        #endregion

        #region Public Members
        /// <summary>
        /// Singleton class instance
        /// </summary>
        public static NpsManager Instance { get { return npsManager; } }

        /// <summary>
        /// NPS config
        /// </summary>
        public NpsConfig NpsConfig { get; set; }

        /// <summary>
        /// Flag to track whether to show NPS dialog or not
        /// </summary>
        public bool ShowSurvey { get; set; }

        /// <summary>
        /// User data for calculating NPS eligiblity
        /// </summary>
        public NpsUserData UserData { get; set; }

        /// <summary>
        /// NPS Tracking data
        /// </summary>
        public NpsTrackingData NpsTrackingData { get; set; }

        /// <summary>
        /// NPS survey data
        /// </summary>
        public NpsSurveyData NpsSurveyData { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Private constructor for singleton class.
        /// </summary>
        private NpsManager()
        {
            ShowSurvey = false;
            try
            {
                userSettingsFilePath = $"{Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)}\\Quicken\\Config\\nps18.usersettings";

                // The folder is created here so that SaveUserSettings can write the file later. A
                // failure is only logged, and saving will then fail and be logged too.
                DirectoryInfo directory = Directory.GetParent(userSettingsFilePath);
                if (!directory.Exists)
                {
                    directory.Create();
                }
            }
            catch (Exception npserr)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(@"Exception while creating Nps directory: " + npserr, logType.FILE);
            }

            try
            {
                if (File.Exists(userSettingsFilePath))
                {
                    // A file containing only the JSON "null" deserializes to null, which the next
                    // line catches.
                    UserData = JsonConvert.DeserializeObject<NpsUserData>(File.ReadAllText(userSettingsFilePath));
                }
                if (UserData == null) { UserData = new NpsUserData(); }
            }
            catch (Exception npserr)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(@"Exception while reading Nps config: " + npserr, logType.FILE);
                // A missing or unreadable file starts from fresh data, so the day count and start
                // date begin again.
                UserData = new NpsUserData();
            }

            NpsTrackingData = new NpsTrackingData();
            NpsSurveyData = new NpsSurveyData();
        }
        #endregion

        #region Functions
        /// <summary>
        /// Read the config and make the decision of surveying current user
        /// </summary>
        private void ReadConfigTask()
        {
            // Runs on a worker thread started by AnotherStartOperation, after that method has
            // already set LastTrackedOn for today.
            NpsConfig = NpsConfigHelper.GetNpsConfig();

            //Config refreshed, check for Master switch
            if (!NpsConfig.MasterSwitch)
            {
                return;
            }

            //Config has refreshed, Now check the user is eligible to see survey or not

            //this indicates it is the users nps survey first startup
            if (UserData.LastTrackedOn == DateTime.MinValue)
            {
                // MinValue means no session has ever been recorded.
                return;
            }

            // Set four days ahead after a check that did not pick the user, so checks are skipped
            // until then.
            if (UserData.NextNpsCheckOn != DateTime.MinValue && UserData.NextNpsCheckOn > DateTime.Now)
            {
                return;
            }

            //check for user in-product-days
            int inProductTills = (DateTime.Now - UserData.StartedOn).Days;

            //if survey not completed
            if (UserData.InitialSurveyCompleted == false && inProductTills >= NpsConfig.DaysBeforeFirstNps)
            {
                // LastTrackedOn must fall within the last DaysBeforeFirstNps days. With 30, it
                // must be no earlier than 30 days before now.
                if (DateTime.Now - TimeSpan.FromDays(NpsConfig.DaysBeforeFirstNps) <= UserData.LastTrackedOn)
                {
                    CheckIfUserIsEligible(); //ready for survey
                }
                // Returns even when the recency check fails, so the interval rule below never
                // applies in this branch.
                return;
            }

            //is the user first survey has done long time ago and before SurveyInterval
            //Is the User qualifies for interval survey
            if (inProductTills >= NpsConfig.SurveyInterval && DateTime.Now - TimeSpan.FromDays(NpsConfig.SurveyInterval) <= UserData.LastTrackedOn)
            {
                CheckIfUserIsEligible();
            }
        }

        /// <summary>
        /// Check if the user in line is eglibile
        /// </summary>
        private void CheckIfUserIsEligible()
        {
            //Wait till the user signs in iF not signed in already
            int iterator = 0;
            // Polls for tracking readiness 11 times at 500 ms, about 5.5 s in all. On timeout it
            // returns without setting NextNpsCheckOn, so the next start checks again.
            while (!MixpanelHelper.Instance.IsReadyForTracking)
            {
                if (iterator > 10)
                {
                    return;
                }
                Thread.Sleep(500);
                iterator++;
            }

            // The short-circuit means the roll, with its save and tracking event, runs only when
            // tracking is ready.
            ShowSurvey = MixpanelHelper.Instance.IsReadyForTracking && IsUserEligibleForSurveyToday();

            if (!ShowSurvey)
            {
                UserData.NextNpsCheckOn = DateTime.Now + TimeSpan.FromDays(4);
                SaveUserSettings();
            }
            else
            {
                UPSRestClientService restClient = new UPSRestClientService();
                // The profile is fetched only for picked users. StartNpsSurvey needs its email
                // address, and it stays null if the request fails.
                if (!restClient.GetUserProfileInformationRequest(out userDetails))
                {
                    userDetails = null;
                }
            }
        }

        /// <summary>
        /// Should be called during User Login Start
        /// </summary>
        /// <returns></returns>
        public bool IsUserEligibleForNps()
        {
            // Needs NpsConfig already loaded by ReadConfigTask. DaysCount counts distinct days of
            // use, not calendar days since StartedOn.
            var targetDays = UserData.InitialSurveyCompleted ? NpsConfig.SurveyInterval : NpsConfig.DaysBeforeFirstNps;

            return UserData.DaysCount >= targetDays;
        }

        /// <summary>
        /// Rolls the survey probability once for every day since the last roll
        /// </summary>
        /// <returns>true if the user is picked for the survey</returns>
        private bool IsUserEligibleForSurveyToday()
        {
            // The first roll counts as one day. Rolled 3 days ago gives three draws, and rolled
            // earlier today gives zero draws and a "noteligible" result.
            var delta = 1;
            if(UserData.LastRolledOn != DateTime.MinValue)
            {
                delta = (DateTime.Now - UserData.LastRolledOn).Days;
            }

            // Saved before drawing, so the same elapsed days are not rolled again on a later start
            // even if the loop is interrupted.
            UserData.LastRolledOn = DateTime.Now;    //update last rolled on
            SaveUserSettings();

            // The empty "when" replaces the constructor's "at_quit" for these roll events.
            var status = new NpsTrackingData { when = string.Empty };

            for (int i = 0; i < delta; i++)
            {
                // Probability is the chance per draw. For example, 0.1 over 3 draws picks the user
                // about 27% of the time (1 - 0.9^3).
                if (GetRandomNumber() < NpsConfig.Probability)
                {
                    status.status = "eligible";
                    MixpanelHelper.Instance.TrackEvent(status.GetMixpanelData());
                    return true;
                }

                // Two seconds per missed draw on the worker thread. Thirty elapsed days can take
                // about a minute.
                Thread.Sleep(2000);
            }

            status.status = "noteligible";
            MixpanelHelper.Instance.TrackEvent(status.GetMixpanelData());
            return false;
        }

        private double GetRandomNumber()
        {
            // Each call seeds a new Random from the system clock. The roll loop waits two seconds
            // between calls.
            Random random = new Random();
            return random.NextDouble();
        }

        /// <summary>
        /// Show a model dialog proper to the quicken.
        /// </summary>
        /// <param name="windowToShow"> Window to show</param>
        private static void ShowDialog(Window windowToShow)
        {
            // The child-window registration and dimming are undone in reverse order after the
            // modal loop returns.
            IQWAppManager qwApp = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");

            qwApp.SetManagedChildWindow(new WindowInteropHelper(windowToShow).EnsureHandle());

            qwApp.DimWindow(false);

            ModalDialogHelper.SetParent(windowToShow);

            windowToShow.ShowDialog();

            qwApp.DimWindow(true);

            qwApp.SetManagedChildWindow(IntPtr.Zero);
        }

        /// <summary>
        /// This was called during startup sequence.
        /// Counts at most one session per day.
        /// </summary>
        public void AnotherStartOperation()
        {
            if (UserData == null)
            {
                return;
            }
            // LastTrackedOn holds a date only, so each calendar day is counted once however many
            // times the app starts.
            if (UserData.LastTrackedOn != DateTime.Today)
            {
                UserData.LastTrackedOn = DateTime.Today;
                UserData.DaysCount++;
                SaveUserSettings();
            }

            //Add delay task to check for survey eligibility
            Task.Factory.StartNew(ReadConfigTask);
        }


        public void StartNpsSurvey()
        {
            // Every condition must hold: the user was picked, has signed up, and a non-blank email
            // address is known.
            if (!ShowSurvey || !MixpanelHelper.Instance.UserSignedUp ||
                userDetails == null ||
                userDetails.EmailInfo == null ||
                  string.IsNullOrWhiteSpace(userDetails.EmailInfo.Address))
            {
                return;
            }

            Instance.NpsTrackingData.status = "start";
            // The event data is taken before the task starts, from the shared NpsTrackingData just
            // updated.
            var startTrackingData = Instance.NpsTrackingData.GetMixpanelData();
            Task.Factory.StartNew(() => MixpanelHelper.Instance.TrackEvent(startTrackingData));

            // Blocks until the survey dialog closes.
            ShowDialog(new NpsType1Dialog());
        }

        public void DismissSurvey()
        {

        }

        public string GetUserEmailId()
        {
            // Only valid after StartNpsSurvey's checks passed. userDetails or EmailInfo may be
            // null otherwise.
            return userDetails.EmailInfo.Address;
        }

        /// <summary>
        /// Show nps feedback dialog
        /// </summary>
        public void ShowFeedback()
        {
            ShowDialog(new NpsFeedbackDialog());
        }

        /// <summary>
        /// Used to write and save NpsUserData in json format
        /// </summary>
        public void SaveUserSettings()
        {
            try
            {
                if (File.Exists(userSettingsFilePath))
                {
                    // Deleted before writing. If the write then fails, no file is left and the
                    // next start uses fresh data.
                    File.Delete(userSettingsFilePath);
                }

                // The yyyy-MM-dd format drops the time of day, so NextNpsCheckOn and LastRolledOn
                // reload as midnight of their day.
                var json = JsonConvert.SerializeObject(UserData,
                    Formatting.Indented,
                    new IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-dd" });

                // Write the file.
                using (StreamWriter streamWriter = new StreamWriter(userSettingsFilePath))
                {
                    streamWriter.WriteLine(json);
                }
            }
            catch (Exception npserr)
            {
                // Save failures are only logged, and the in-memory data stays as it is.
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(@"Exception while Saving Nps setting to nps.usersettings: " + npserr, logType.FILE);
            }
        }
        #endregion
    }
}
