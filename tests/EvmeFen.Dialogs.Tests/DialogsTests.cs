using System;
using System.IO;
using System.Linq;
using EvmeFen.AddAccount.Models;
using EvmeFen.CreditScore;
using EvmeFen.Feedback;
using EvmeFen.FeedbackMechanism.Helper;
using EvmeFen.FeedbackMechanism.Model;
using EvmeFen.Migration.Model;
using EvmeFen.WhatsNewInQuicken;
using EvmeFen.QuickenNps;
using EvmeFen.QuickenNps.Model;
using EvmeFen.SyncLogViewer.Model;
using EvmeFen.SyncLogViewer.ViewModel;
using EvmeFen.Tests;
using Garmevo.Interface;
using Newtonsoft.Json;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.Datasets;
using Intuit.Dalvevik.Quicken.Interface.App;
using QuickenInteropNS;
using Tests.Shared;
using Xunit;

namespace EvmeFen.Dialogs.Tests
{
    /// <summary>
    /// The logic under the small dialogs, as the host runs it: the host's IAuth and error report in
    /// IoC, the real web client, the user signed in through the program's sign-in services, and the
    /// services on a stand-in at 127.0.0.1.
    /// </summary>
    public class DialogsTests : IDisposable
    {
        private readonly ServiceStandIn service = new ServiceStandIn();
        private readonly MadeFolder npsSettings = new MadeFolder(Environment.SpecialFolder.ApplicationData, "Quicken/Config");
        private readonly SignedIn signedIn;

        public DialogsTests()
        {
            signedIn = new SignedIn(service.BaseUrl, name => name == "GetUserID" ? "user-1" : name == "GetQCSDatasetID" ? (object)7UL : null);
        }

        public void Dispose()
        {
            signedIn.Dispose();
            service.Dispose();
            npsSettings.Dispose();
        }

        // The viewer window hands its search to this view model (the parser, which shows a WPF
        // message box on a failure, does not load under Mono; its entries are given here).
        [Fact]
        public void SyncLogViewerKeepsTheEntriesOfTheSearchedUrl()
        {
            var viewer = new SyncLogParserViewModel(null);
            viewer.SuperSetLogData.AddRange(new[] { new LogData { Url = "https://svc/a" }, new LogData { Url = "https://svc/b" } });

            viewer.ApplyFilter(SearchCriteria.Url, "https://svc/b");

            Assert.Equal("https://svc/b", viewer.LogData.Single().Url);
        }

        [Fact]
        public void FeedbackIsPostedToTheFeedbackService()
        {
            service.Answer("/feedback", "{\"ticket\":\"T-1\"}");

            string response;
            bool sent = new FeedbackClientService().FeedbackServiceRequest("{\"subject\":\"s\"}", out response);

            Assert.True(sent);
            Assert.Equal("{\"ticket\":\"T-1\"}", response);
            Assert.Equal("POST /feedback", service.Requests.Single());
        }

        [Fact]
        public void FeedbackThatTheServiceRefusesIsNotSent()
        {
            string response;
            bool sent = new FeedbackClientService().FeedbackServiceRequest("{}", out response);

            Assert.False(sent);
            Assert.Equal(string.Empty, response);
        }

        // The Feedback dialog lists, as FeedbackLogs, the files the host collected into its folder
        // (FeedbackHelper and FeedbackVm name WPF types, so Mono runs neither: the folder is read here
        // as FeedbackVm reads it, screenshot left out).
        [Fact]
        public void FeedbackListsTheLogTheHostCollected()
        {
            using (new MadeFolder(Environment.SpecialFolder.ApplicationData, "Quicken/Log/Feedback"))
            {
                IoC.Register("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager", Plain<IQWAppManager>.Of((name, args) =>
                    name == "CollectLogs" ? typeof(CQWAppManager).GetMethod(name).Invoke(CQWAppManager.Instance(), args) : null));

                IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").CollectLogs();
                var folder = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Quicken\Log\Feedback\");

                Assert.Equal("conn.log", folder.GetFiles().Select(f => new FeedbackLogs(f)).Single().LogFileName);
            }
        }

        [Fact]
        public void NpsSurveyIsDueAfterTheFirstWaitThenAfterTheInterval()
        {
            NpsManager nps = NpsManager.Instance;
            nps.NpsConfig = new NpsConfig { DaysBeforeFirstNps = 5, SurveyInterval = 30 };
            nps.UserData = new NpsUserData { DaysCount = 5, InitialSurveyCompleted = false };
            Assert.True(nps.IsUserEligibleForNps());

            nps.UserData.InitialSurveyCompleted = true;
            Assert.False(nps.IsUserEligibleForNps());
        }

        [Fact]
        public void CreditScoreRegistrationPollsUntilTheServiceLeavesInProgress()
        {
            service.Answer("/creditscore/credit-profile-registrations/cpr-1/continue", "{\"status\":\"REGISTRATION_COMPLETED\"}");

            string response = CreditScoreHelper.Instance.RegistrationPollingStatus("cpr-1", "123-45-6789");

            Assert.Equal("{\"status\":\"REGISTRATION_COMPLETED\"}", response);
            Assert.Equal("POST /creditscore/credit-profile-registrations/cpr-1/continue", service.Requests.Single());
        }

        // The rename dialog's Save follows this validator (its view model holds the WPF window, so it
        // does not load under Mono); when another live dataset holds the name, the message it shows
        // names that name.
        [Fact]
        public void DatasetRenameAcceptsANameNoOtherLiveDatasetHolds()
        {
            IoC.Register("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager", Plain<IQWAppManager>.Of((name, args) =>
                name == "GetDatasetsForManagement" ? "[{\"id\":1,\"name\":\"Home\"},{\"id\":2,\"name\":\"Work\"},{\"id\":3,\"name\":\"Old books\",\"isDeleted\":true}]" : null));

            var validator = new DatasetNameValidator(1);

            Assert.Equal(string.Empty, validator.ValidateDatasetName("Home"));
            Assert.Equal(string.Empty, validator.ValidateDatasetName("Old books"));
            Assert.Equal(string.Empty, validator.ValidateDatasetName("work"));
            Assert.NotEqual(string.Empty, validator.ValidateDatasetName("Hom"));
            Assert.Contains("Work", validator.ValidateDatasetName("Work"));
        }

        // UpdateCredentialsVm (it holds the WPF window) takes its form from this institution.
        [Fact]
        public void UpdateCredentialsFindsTheInstitutionOfTheLoginWithItsChannels()
        {
            service.Answer("/institution-logins/77", "{\"id\":\"77\",\"institutionId\":\"5\"}");
            service.Answer("/institutions/5", "{\"id\":5,\"name\":\"Made Bank\",\"fdp\":{\"name\":\"Made Online\",\"ewcServices\":[\"BANKING\"]," +
                "\"channels\":[{\"channelType\":\"FDP_WSI_OAUTH\",\"authType\":\"PARTNER_AUTH\"}],\"form\":{\"fields\":[{\"name\":\"user\"},{\"name\":\"pw\"}]}}}");

            var institution = new InstitutionModel().GetInstitutionFromLogin(77);

            Assert.Equal("Made Bank", institution.Name);
            Assert.Equal(2, institution.Fdp.Form.Fields.Count);
            Assert.Equal("PARTNER_AUTH", institution.Fdp.Channels.Single(c => c.ChannelType == "FDP_WSI_OAUTH").AuthType);
            Assert.Null(new InstitutionModel().GetInstitutionFromLogin(78));
        }

        // The migration dialog offers the host's synced accounts and, last, "All Synced Accounts",
        // which it selects by default; a host answer it cannot read leaves only that entry.
        [Fact]
        public void MigrationOffersTheHostsSyncedAccountsThenAllOfThem()
        {
            string accounts = "[{\"AccountName\":\"Checking\"},{\"AccountName\":\"Savings\"}]";
            IoC.Register("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager", Plain<IQWAppManager>.Of((name, args) =>
                name == "GetAccountSyncInfo" ? accounts : null));

            Assert.Equal(new[] { "Checking", "Savings", "All Synced Accounts" }, MigrationInfo.Instance.GetAccountSyncInfo());
            accounts = "not json";
            Assert.Equal(new[] { "All Synced Accounts" }, MigrationInfo.Instance.GetAccountSyncInfo());
        }
    }

    /// <summary>
    /// A feature folder under CommonApplicationData\Quicken\Inet\Common\LocalWeb for a test to
    /// fill: the outermost folder of its path that is not there yet is what the test makes, and
    /// it is removed afterwards.
    /// </summary>
    public abstract class LocalWebFolder : IDisposable
    {
        protected readonly string Folder;
        private readonly MadeFolder made;

        protected LocalWebFolder(string feature)
        {
            string path = Path.Combine("Quicken", "Inet", "Common", "LocalWeb", feature);
            Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), path);
            made = new MadeFolder(Environment.SpecialFolder.CommonApplicationData, path);
        }

        public void Dispose()
        {
            made.Dispose();
        }
    }

    /// <summary>
    /// What's New: the host is told to show the feature's own pages only when the offline pages
    /// are in their folder under CommonApplicationData, and they are shown in name order.
    /// </summary>
    [Collection("CommonAppData")]
    public class WhatsNewTests : LocalWebFolder
    {
        public WhatsNewTests() : base("WhatsNew")
        {
        }

        [Fact]
        public void WhatsNewShowsTheFolderPagesInNameOrderOnlyWhenThereAreAny()
        {
            Assert.False(UtilityWhatsNew.SwitchToFeatureWhatsNew());

            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "B.png"), string.Empty);
            File.WriteAllText(Path.Combine(Folder, "a.png"), string.Empty);

            Assert.True(UtilityWhatsNew.SwitchToFeatureWhatsNew());
            Assert.Equal(new[] { "a.png", "B.png" }, UtilityWhatsNew.PageLocations.Select(Path.GetFileName));
        }
    }

    /// <summary>
    /// Feature feedback as the features call it: uses are recorded under CommonApplicationData
    /// for the features that the local feedback.settings lists.
    /// </summary>
    [Collection("CommonAppData")]
    public class FeatureFeedbackTests : LocalWebFolder
    {
        public FeatureFeedbackTests() : base("FeatureFeedback")
        {
        }

        [Fact]
        public void FeatureUseIsRecordedOnlyForTheFeaturesTheSettingsList()
        {
            IoC.Register("Garmevo.Interface.App.ICQWAppManager", Plain<IQWAppManager>.Of((name, args) => name == "GetFlags" ? (object)1 : null));
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "feedback.settings"), "{\"enabled\":true,\"features\":[{\"featureId\":\"Bills\",\"afterXAttempts\":3}]}");

            FeatureFeedback.Instance.TrackFeatureUsage("Bills");
            FeatureFeedback.Instance.TrackFeatureUsage("Reports");

            var usage = JsonConvert.DeserializeObject<FeatureFeedbackLocalModel>(File.ReadAllText(Path.Combine(Folder, "local.settings")));
            Assert.Equal(new[] { "Bills" }, usage.Features.Select(feature => feature.FeatureId));
            Assert.Equal(1, usage.Features["Bills"].AttemptsCount);

            // showing feedback for an unlisted feature, or with no usage file, does nothing
            FeatureFeedback.Instance.ShowFeatureFeedback("Reports");
            File.Delete(Path.Combine(Folder, "local.settings"));
            FeatureFeedback.Instance.ShowFeatureFeedback("Bills");
            Assert.False(File.Exists(Path.Combine(Folder, "local.settings")));
        }
    }
}
