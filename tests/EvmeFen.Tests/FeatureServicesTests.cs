using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvmeFen.ClientConfig;
using EvmeFen.HotfixPatch;
using EvmeFen.Kms;
using EvmeFen.Logger;
using EvmeFen.MessageQueue;
using EvmeFen.OFXConverter;
using EvmeFen.Tsm.Model;
using EvmeFen.ValidationToolLogging;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Services.Mixpanel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Tests.Shared;
using Xunit;

namespace EvmeFen.Tests
{
    /// <summary>
    /// The feature services as the host runs them: the host's IAuth, app manager, behavior tracker
    /// and error report in IoC, the real web client, the user signed in through the program's
    /// sign-in services, and the data services on a stand-in at 127.0.0.1.
    /// </summary>
    [Collection("CommonAppData")]
    public class FeatureServicesTests : IDisposable
    {
        private readonly ServiceStandIn service = new ServiceStandIn();
        private readonly CommonAppDataFiles files = new CommonAppDataFiles();
        private readonly MadeFolder analyticsCache = new MadeFolder(Environment.SpecialFolder.ApplicationData, "Quicken/Data/UsageSummary/Tracking");
        private readonly List<string> sentToHost = new List<string>();
        private readonly SignedIn signedIn;

        public FeatureServicesTests()
        {
            signedIn = new SignedIn(service.BaseUrl, name => name == "GetUserID" ? "user-1" : name == "GetCloudUserId" ? 42UL
                : name == "GetQCSDatasetID" ? 7UL : name == "GetQWVersion" ? new[] { 27, 1, 50, 8 } : (object)null);
            IoC.Register("Garmevo.Interface.App.ICQWAppManager", Plain<IQWAppManager>.Of((name, args) =>
            {
                sentToHost.Add(name + ":" + string.Join(",", args));
                return null;
            }));
            IoC.Register("Garmevo.Interface.App.IBehaviorTracker", Plain<IBehaviorTracker>.Of((name, args) => null));
        }

        public void Dispose()
        {
            signedIn.Dispose();
            service.Dispose();
            files.Dispose();
            analyticsCache.Dispose();
        }

        [Fact]
        public void OfxDataGathersEveryPageOfTheDownloadedAccounts()
        {
            service.Answer("/positions?limit=500", "{\"resources\":[{\"accountId\":\"A1\"},{\"accountId\":\"other\"}],\"metaData\":{\"nextLink\":\"/positions?page=2\"}}");
            service.Answer("/positions?page=2", "{\"resources\":[{\"accountId\":\"A1\"}],\"metaData\":{}}");
            service.Answer("/transactions", "{\"resources\":[],\"metaData\":{\"asOf\":\"2024-05-01\"}}");
            service.Answer("/balances", "{\"resources\":[{\"accountId\":\"A1\",\"cashBalance\":12.5}],\"metaData\":{}}");

            string asOf;
            string ofx = OFXConverterHelper.GetOFXData("bid-1", "Bank", "A1:1001;", "/positions", "/transactions", "/securities", "/balances", 0, out asOf);

            JObject data = JObject.Parse(ofx);
            Assert.Equal("bid-1", (string)data["bid"]);
            Assert.Equal(2, data["positionsResponses"].Count());
            Assert.Equal(new[] { "A1", "A1" }, data["positionsResponses"].SelectMany(page => page["resources"]).Select(position => (string)position["accountId"]));
            Assert.Equal(12.5, (double)data["balancesResponses"][0]["resources"][0]["cashBalance"]);
            Assert.Equal("2024-05-01", asOf);
            Assert.Contains("GET /positions?page=2", service.Requests);
        }

        [Fact]
        public void CredentialsAreEncryptedWithTheKeyTheServiceHandsOut()
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            AsymmetricCipherKeyPair keys = generator.GenerateKeyPair();
            string publicKey = Convert.ToBase64String(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(keys.Public).GetDerEncoded());
            service.Answer("/key-management/get-kms-public-key/ofxsecureplus", JsonConvert.SerializeObject(new { publicKey }));

            KmsInfo info = KmsHelper.GetEncryptedCredentials("jane", "s3cret");

            Assert.True(info.IsEncrypted);
            var rsa = new Pkcs1Encoding(new RsaEngine());
            rsa.Init(false, keys.Private);
            Func<string, string> decrypt = text => { byte[] data = Convert.FromBase64String(text); return Encoding.UTF8.GetString(rsa.ProcessBlock(data, 0, data.Length)); };
            Assert.Equal("jane", decrypt(info.UserId));
            Assert.Equal("s3cret", decrypt(info.UserPassword));
        }

        [Fact]
        public void CredentialsStayPlainWhenNoKeyComes()
        {
            KmsInfo info = KmsHelper.GetEncryptedCredentials("jane", "s3cret");

            Assert.False(info.IsEncrypted);
            Assert.Equal("jane", info.UserId);

            // a key text that decodes but holds no key leaves them plain too
            service.Answer("/key-management/get-kms-public-key/ofxsecureplus", "{\"publicKey\":\"AAAA\"}");
            info = KmsHelper.GetEncryptedCredentials("jane", "s3cret");
            Assert.False(info.IsEncrypted);
            Assert.Equal("s3cret", info.UserPassword);
        }

        [Fact]
        public void MessageBatchIsSentToTheHostAndDoneOnlyWhenEveryReplyCame()
        {
            var batch = new MessageQueueData(new List<int> { 3, 1, 2 });
            int id = MessageQueue.MessageQueue.Instance.InsertMessage(batch);

            Assert.Contains(sentToHost, call => call.StartsWith("GetMcpMessageData:") && call.Contains("\"messageIds\":[3,1,2]"));
            MessageQueue.MessageQueue.Instance.AddMessageData(id, 1, "one");
            MessageQueue.MessageQueue.Instance.AddMessageData(id, 9, "not in the batch");
            MessageQueue.MessageQueue.Instance.AddMessageData(id, 3, "three");
            Assert.False(MessageQueue.MessageQueue.Instance.AreWeThereYet(id));
            MessageQueue.MessageQueue.Instance.AddMessageData(id, 2, "two");
            Assert.True(MessageQueue.MessageQueue.Instance.AreWeThereYet(id));
            Assert.Equal(new[] { "three", "one", "two" }, batch.MessagesId.Select(m => batch.MessagesResult[m]));
        }

        [Fact]
        public void LoggingConfigOfTheSignedInUserComesFromTheLocalSettingsFile()
        {
            files.Write(@"Inet\Common\Localweb\Logs\Logs.settings",
                "{\"enabled\":true,\"logUploadInterval\":60,\"maxLogFilesCount\":5,\"features\":[{\"name\":\"Sync\",\"logLevel\":\"DEBUG\"}],",
                " \"userIds\":[{\"id\":42,\"datasetIds\":[7],\"features\":[],\"maxLogFilesCount\":9,\"logEnableTime\":\"1970-01-01T00:00:10Z\"}]}");

            JObject config = JObject.Parse(LoggerHelper.GetLoggingConfig(false));

            Assert.Equal(60, (int)config["logUploadInterval"]);
            Assert.Equal(9, (int)config["maxLogFilesCount"]);
            Assert.Equal(10, (int)config["logEnableTime"]);
            Assert.Equal("All", (string)config["features"][0]["name"]);
        }

        [Fact]
        public void LoggingConfigIsEmptyForAnotherUser()
        {
            files.Write(@"Inet\Common\Localweb\Logs\Logs.settings", "{\"enabled\":true,\"userIds\":[{\"id\":5,\"datasetIds\":[],\"features\":[],\"logEnableTime\":\"\"}]}");

            Assert.Equal(string.Empty, LoggerHelper.GetLoggingConfig(false));
        }

        [Fact]
        public void TsmMessageShowsOnlyInItsModeAndUntilItsRepushCountWasSeen()
        {
            MixpanelHelper.Instance.QuickenYear = "2024";
            MixpanelHelper.Instance.ProductKey = "PRM";
            Func<string, string, TsmData> tsm = (status, repush) => new TsmData { ProductYear = "any", Country = "any", Sku = "any", Status = status, RepushCount = repush, ConfigId = "tsm-7", Url = "http://127.0.0.1/tsm" };
            files.Write(@"Config\Garmevo.ini", "[TSM]", "TestMode=1", "tsm-7=2");

            Assert.False(tsm("Active", "3").ShouldShowTsm(4));
            Assert.False(tsm("Test", "2").ShouldShowTsm(4));
            TsmData shown = tsm("Test", "3");
            Assert.True(shown.ShouldShowTsm(4));
            Assert.Contains("sku=4", shown.Url);

            files.Write(@"Config\Garmevo.ini", "[TSM]", "TestMode=0");
            Assert.True(tsm("Active", "3").ShouldShowTsm(4));

            // a version the filter cannot read hides the message
            MixpanelHelper.Instance.AppBuildNumber = "27.1.50.8";
            foreach (string version in new[] { "27", "<=1..2" })
            {
                TsmData unreadable = tsm("Active", "3");
                unreadable.Version = version;
                Assert.False(unreadable.ShouldShowTsm(4));
            }
        }

        [Fact]
        public void TsmBrowserKeepsItsDefaultSizeWhenTheMessageGivesNoNumbers()
        {
            var tsm = new TsmData { ContentHeight = "tall" };

            Assert.Equal(500, tsm.BrowserWidth);
            Assert.Equal(400, tsm.BrowserHeight);
        }

        [Theory]
        [InlineData("27.1.50", "http://127.0.0.1/hotfix.dll")]
        [InlineData("7.1.50", "")]
        public void HotfixIsAllowedForTheReleaseThePatchConfigNames(string release, string expectedUrl)
        {
            string patchConfig = "{\"hotfixPatchModel\":{\"releaseNumber\":[\"" + release + "\"],\"url\":\"http://127.0.0.1/hotfix.dll\"}}";
            service.Answer("/client-configurations?query=(clientType==WINDOWS)",
                "{\"resources\":[{\"clientType\":\"WINDOWS\",\"propKey\":\"PatchConfig\",\"propVal\":" + JsonConvert.ToString(patchConfig) + "}]}");
            ClientConfigHelper.Instance.ReloadClientConfigData();

            string url;
            Assert.Equal(expectedUrl != "", HotfixPatchHelper.IsHotfixPatchAllow(out url));
            Assert.Equal(expectedUrl, url);
        }

        [Fact]
        public void ValidationToolLoggingIsTurnedOnByTheLocalSettingsFile()
        {
            files.Write(@"Inet\Common\Localweb\Logs\ValidationLogging.settings", "{\"enabled\":true}");

            Assert.True(ValidationLoggingHelper.IsValidationToolLoggingEnabled());
        }
    }
}
