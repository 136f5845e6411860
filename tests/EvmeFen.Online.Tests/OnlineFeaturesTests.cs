using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using EvmeFen.Tests;
using EvmeFen.Zillow;
using Tests.Shared;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Xunit;

namespace EvmeFen.Online.Tests
{
    /// <summary>
    /// The online features' service clients as the host runs them: the real web client, the user
    /// signed in through the program's sign-in services, and the feature services on a stand-in at
    /// 127.0.0.1 (the Features settings' base URL and the QCS base URL point at it).
    /// </summary>
    public class OnlineFeaturesTests : IDisposable
    {
        private static readonly Assembly Features = typeof(ZillowAddress).Assembly;
        private readonly ServiceStandIn service = new ServiceStandIn();
        private readonly string file = Path.GetTempFileName();
        private readonly SignedIn signedIn;

        public OnlineFeaturesTests()
        {
            signedIn = new SignedIn(service.BaseUrl, null, "PartnerAuthUrl=" + service.BaseUrl + "/partner-auth/{0}/redirect-uris");
            IoC.Register("Garmevo.Interface.App.IBehaviorTracker", Plain<IBehaviorTracker>.Of((name, args) => null));
        }

        public void Dispose()
        {
            signedIn.Dispose();
            service.Dispose();
            File.Delete(file);
        }

        private static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method).Invoke(target, args);
        }

        private static object Make(string type, params object[] properties)
        {
            object made = Activator.CreateInstance(Features.GetType(type), true);
            for (int i = 0; i < properties.Length; i += 2)
            {
                made.GetType().GetProperty((string)properties[i]).SetValue(made, properties[i + 1]);
            }
            return made;
        }

        [Fact]
        public void DocumentUploadReturnsTheStoredAddressAndKeepsItsIdAndFailsEmpty()
        {
            object upload = Activator.CreateInstance(Features.GetType("EvmeFen.DocumentUploadHandler.DocumentUploadRestClientService"), true);
            object logo = Enum.Parse(Features.GetType("EvmeFen.DocumentUploadHandler.RequestObjects.eDocumentType"), "LOGO");
            Call(upload, "SetFileName", "sign.jpeg");
            service.Answer("/documents?documentType=LOGO&description=Rent%20Receipt%20Signature&fileName=sign.jpeg",
                "{\"documentId\":\"doc-7\",\"url\":\"https://files.example/doc-7\"}");

            Assert.Equal("https://files.example/doc-7", Call(upload, "UploadDocument", file, logo, "Rent Receipt Signature"));
            Assert.Equal("doc-7", Call(upload, "GetDocumentID"));
            Assert.Equal("POST /documents?documentType=LOGO&description=Rent%20Receipt%20Signature&fileName=sign.jpeg", service.Requests.Single());

            Assert.Equal(string.Empty, Call(upload, "UploadDocument", file, logo, "other"));
        }

        [Fact]
        public void AddressLookupAsksForTheStreetAndReadsTheMatchesOrNoneOnFailure()
        {
            var address = new ZillowAddress { Street = "1 Main St", City = "Springfield", State = "IL", Zipcode = "62701" };
            string query = "/realestate/assets/search?query=(line1==%20%221%20Main%20St%22,%20city==%20%22Springfield%22,%20state==%22IL%22,%20zipCode==%20%2262701%22)&limit=5";
            service.Answer(query, "{\"resources\":[{\"line1\":\"1 Main St\",\"city\":\"Springfield\",\"state\":\"IL\",\"zipCode\":\"62701\"}]}");
            object client = Activator.CreateInstance(Features.GetType("EvmeFen.Zillow.RestClient.ZillowRestClient"), true);

            var found = ((IEnumerable)Call(client, "QueryZillow", address)).Cast<ZillowAddress>().ToList();

            Assert.Equal("Springfield", found.Single().City);
            Assert.Equal("1 Main St", found.Single().Street);
            address.Street = "2 Side St";
            Assert.Empty((IEnumerable)Call(client, "QueryZillow", address));
        }

        [Fact]
        public void OneTimeCodeCountsAsSentOnlyWhenAcceptedAndAsVerifiedOnlyOnNoContent()
        {
            using (var otpService = new HttpStandIn())
            {
                var status = new Dictionary<string, int> { { "/oauth/send-code", 202 }, { "/oauth/verify-code", 204 } };
                otpService.Answer = request => new HttpStandIn.Reply { Status = status[request.PathAndQuery] };
                SignedIn.SetFeature("ServiceBaseURL", otpService.BaseUrl);
                object otp = Activator.CreateInstance(Features.GetType("EvmeFen.PasswordResetHandler.Helper.OTP.OTPRestClientService"), new object[] { false });
                object send = Make("EvmeFen.PasswordResetHandler.Helper.OTP.RequestObject.OTPRequest", "Channel", "SMS");
                object verify = Make("EvmeFen.PasswordResetHandler.Helper.OTP.RequestObject.VerifyOTPRequest", "MfaCode", "482913");

                Assert.True((bool)Call(otp, "SendOTP", send));
                Assert.True((bool)Call(otp, "VerifyOTP", verify));
                Assert.Equal("POST /oauth/send-code", otpService.Requests[0].Method + " " + otpService.Requests[0].PathAndQuery);
                Assert.Contains("482913", System.Text.Encoding.UTF8.GetString(otpService.Requests[1].Body));

                status["/oauth/send-code"] = 200;
                status["/oauth/verify-code"] = 400;
                Assert.False((bool)Call(otp, "SendOTP", send));
                Assert.False((bool)Call(otp, "VerifyOTP", verify));
            }
        }

        [Fact]
        public void PasswordResetMasksTheEmailKeepingItsLengthAndItsAt()
        {
            Assert.Equal("jo******@***l.com", EvmeFen.PasswordResetHandler.Helper.PasswordResetHelper.Instance.MaskEmailAddress("john.doe@mail.com"));
        }

        [Fact]
        public void MobileSummaryShowsTheHostsSyncCountsAndAsksTheHostForAlertSettings()
        {
            var hostCalls = new List<string>();
            IoC.Register("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager", Plain<IQWAppManager>.Of((name, args) => { hostCalls.Add(name); return null; }));
            var mobile = EvmeFen.MobileandAlerts.MobileandAlertsHelper.Instance;
            mobile.SetMobileSyncedAccountInfo(5, 3, "today");
            mobile.PopulateSyncAccountInfo("[{\"AccountName\":\"Checking\"},{\"AccountName\":\"Savings\"}]");
            object summary = Make("EvmeFen.MobileandAlerts.ViewModel.DashBoard.MobileSummaryDashboardVm");

            Assert.Equal("2 eligible accounts", summary.GetType().GetProperty("GetAccountsNotSynced").GetValue(summary));
            Assert.Equal("(3)", summary.GetType().GetProperty("GetActualSyncedAccounts").GetValue(summary));
            Assert.Equal(new[] { "Checking", "Savings" }, (List<string>)summary.GetType().GetProperty("SyncAccountsNames").GetValue(summary));
            ((DelegateCommand)summary.GetType().GetProperty("MobileAlertSettingsCommand").GetValue(summary)).Execute(null);
            Assert.Equal(new[] { "GetMobileAlertSettings" }, hostCalls);
        }

        [Fact]
        public void EmailNotificationPostsTheMessageWithoutLocalFieldsAndCountsOnlyOk()
        {
            using (var notifications = new HttpStandIn())
            {
                int status = 200;
                notifications.Answer = request => new HttpStandIn.Reply { Status = status };
                SignedIn.SetFeature("ServiceBaseURL", notifications.BaseUrl);
                object sender = Activator.CreateInstance(Features.GetType("EvmeFen.NotificationManager.RestClientService.NotificationRestClientService"), true);
                object email = Make("EvmeFen.NotificationManager.RestClientService.RequestObjects.EmailRequest",
                    "ToEmail", "tenant@example.com", "Subject", "Rent receipt", "FilePathName", "/tmp/receipt.pdf", "DocumentType", "Invoice");

                Assert.True((bool)Call(sender, "SendEmail", email));
                string body = System.Text.Encoding.UTF8.GetString(notifications.Requests.Single().Body);
                Assert.Equal("POST /notifications/email/send", notifications.Requests.Single().Method + " " + notifications.Requests.Single().PathAndQuery);
                Assert.Contains("\"toemail\":\"tenant@example.com\"", body);
                Assert.DoesNotContain("receipt.pdf", body);
                Assert.DoesNotContain("Invoice", body);

                status = 202;
                Assert.False((bool)Call(sender, "SendEmail", email));
            }
        }

        [Fact]
        public void MessageRuleGroupsAndOptOutsComeFromTheServiceOrNothingOnFailure()
        {
            service.Answer("/mc-rule-groups", "{\"resources\":[{\"id\":\"g1\"}]}");
            service.Answer("/preferences/user/item?key=mcRuleGroupOptOuts", "{\"value\":\"g1\"}");

            Assert.Equal("{\"resources\":[{\"id\":\"g1\"}]}", EvmeFen.Mcp.McpHelper.GetRuleGroups());
            Assert.Equal("{\"value\":\"g1\"}", EvmeFen.Mcp.McpHelper.GetUserPreferences());
            Assert.Equal(new[] { "GET /mc-rule-groups", "GET /preferences/user/item?key=mcRuleGroupOptOuts" }, service.Requests);

            service.Answer("/mc-rule-groups", null);
            Assert.Equal(string.Empty, EvmeFen.Mcp.McpHelper.GetRuleGroups());
        }

        // The web links' bank sign-in opens the first redirect the partner-auth service gives for
        // the partner (the endpoint setting formatted with its id); none on a failure.
        [Fact]
        public void PartnerSignInUrlIsTheFirstRedirectTheServiceGivesOrNone()
        {
            service.Answer("/partner-auth/P-9/redirect-uris", "{\"uris\":[\"https://bank.example/signin?p=9\",\"https://bank.example/other\"]}");
            var bankLogin = EvmeFen.WebLinks.Helper.BankLoginHelper.Instance;

            Assert.Equal("https://bank.example/signin?p=9", bankLogin.GetPartnerAuthRedirectURL("P-9"));
            Assert.Equal(new[] { "GET /partner-auth/P-9/redirect-uris" }, service.Requests);
            Assert.Equal(string.Empty, bankLogin.GetPartnerAuthRedirectURL("P-10"));
        }
    }
}
