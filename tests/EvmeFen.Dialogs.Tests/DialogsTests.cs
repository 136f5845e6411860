using System;
using System.IO;
using System.Linq;
using WebHeaderCollection = System.Net.WebHeaderCollection;
using CyroLix.Authentication;
using EvmeFen.CreditScore;
using EvmeFen.Feedback;
using EvmeFen.QuickenNps;
using EvmeFen.QuickenNps.Model;
using EvmeFen.SyncLogViewer.Model;
using EvmeFen.SyncLogViewer.ViewModel;
using EvmeFen.Tests;
using Garmevo.Interface;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Xunit;

namespace EvmeFen.Dialogs.Tests
{
    /// <summary>
    /// The logic under the small dialogs, as the host runs it: the host's IAuth and error report in
    /// IoC, the real web client, and the services on a stand-in at 127.0.0.1.
    /// </summary>
    public class DialogsTests : IDisposable
    {
        private readonly ServiceStandIn service = new ServiceStandIn();

        public DialogsTests()
        {
            IoC.Register("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth", Plain<IAuth>.Of((name, args) =>
                name == "GetUserID" ? "user-1" : name == "GetQCSDatasetID" ? (object)7UL : null));
            IoC.Register(typeof(IErrorReport).ToString(), Plain<IErrorReport>.Of((name, args) => null));
            IoC.Register<IWebResponse>(typeof(IWebResponse).ToString(), new WebResponse());
            IoC.Register("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices", Plain<IAuthenticationServices>.Of((name, args) =>
            {
                if (name == "RequestAuthHeadersManaged")
                {
                    args[0] = new WebHeaderCollection();
                }
                return name == "GetIUSServerBaseURL" ? service.BaseUrl : name == "IsConnectedToInternet" ? (object)true : null;
            }));
            IoC.Register("Intuit.Dalvevik.Services.Authentication.IOAuthServices", Plain<IOAuthServices>.Of((name, args) =>
                name == "IsSessionValid" ? (object)true : name == "GetAuthHeaderToken" ? new WebHeaderCollection { "Authorization: Bearer t" } : null));
        }

        public void Dispose()
        {
            service.Dispose();
        }

        // SyncLogParser.ParseLogFile shows a WPF message box on a parse failure, so under Mono only
        // the search over parsed entries runs; the parser itself is followed through the code.
        [Fact]
        public void SyncLogSearchFindsEntriesByCriteria()
        {
            var entry = new LogData { Url = "https://svc.example/v1/accounts", Method = "PUT/POST", Request = "{\"id\":1}", Response = "{\"errors\":[1]}" };
            entry.CheckErrorStatus();

            Assert.True(entry.Search(SearchCriteria.AllRows, "\"id\""));
            Assert.True(entry.Search(SearchCriteria.Errors, string.Empty));
            Assert.True(entry.Search(SearchCriteria.Url, "https://svc.example/v1/accounts"));
            Assert.False(entry.Search(SearchCriteria.Url, "svc.example"));
            Assert.False(entry.Search(SearchCriteria.None, "id"));
        }

        [Fact]
        public void SyncLogSearchSkipsBlankFields()
        {
            Assert.False(new LogData { Response = "{}" }.Search(SearchCriteria.Request, "{"));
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
            // The feature settings are internal: their base URL is pointed at the stand-in by name.
            var settings = (System.Configuration.SettingsBase)typeof(CreditScoreHelper).Assembly.GetType("EvmeFen.Properties.Features")
                .GetProperty("Default").GetValue(null);
            settings["ServiceBaseURL"] = service.BaseUrl;
            service.Answer("/creditscore/credit-profile-registrations/cpr-1/continue", "{\"status\":\"REGISTRATION_COMPLETED\"}");

            string response = CreditScoreHelper.Instance.RegistrationPollingStatus("cpr-1", "123-45-6789");

            Assert.Equal("{\"status\":\"REGISTRATION_COMPLETED\"}", response);
            Assert.Equal("POST /creditscore/credit-profile-registrations/cpr-1/continue", service.Requests.Single());
        }
    }
}
