using System;
using System.Linq;
using EvmeFen.Common.RestClient;
using Xunit;

namespace EvmeFen.Tests
{
    /// <summary>
    /// The host's retail order calls against the feature service on a stand-in at 127.0.0.1 (the
    /// Features settings point at it), signed in through the program's own sign-in services.
    /// </summary>
    public class RestClientServiceHelperTests : IDisposable
    {
        private readonly ServiceStandIn service = new ServiceStandIn();
        private readonly SignedIn signedIn;

        public RestClientServiceHelperTests()
        {
            signedIn = new SignedIn(service.BaseUrl);
            SignedIn.SetFeature("ROCLastScrapeDateEndPoint", "/roc/scrape");
            SignedIn.SetFeature("ROCBrowserEndPoint", "/roc/browser");
            SignedIn.SetFeature("ROCCategoryFeedbackEndPoint", "/roc/feedback");
            SignedIn.SetFeature("CompanionActivityEndPoint", "/companion/activity");
        }

        public void Dispose()
        {
            signedIn.Dispose();
            service.Dispose();
        }

        [Fact]
        public void ReadsTheServiceAnswersAndAnswersNoneWhenItHasNone()
        {
            Assert.Equal(0, RestClientServiceHelper.GetROCLastScrapeDate());
            Assert.False(RestClientServiceHelper.HasLastScrapeDate());
            Assert.Null(RestClientServiceHelper.GetROCBrowser());
            Assert.False(RestClientServiceHelper.SendROCCategoryFeedback("{}"));

            service.Answer("/roc/scrape", "{\"lastScrapeDate\":1700000000}");
            service.Answer("/roc/browser", "{\"browser\":\"EDGE\"}");
            service.Answer("/roc/feedback", "{}");
            long daysAgo = DateTimeOffset.UtcNow.AddDays(-40).ToUnixTimeSeconds();
            service.Answer("/companion/activity", "{\"lastActiveDate\":" + daysAgo + "}");

            Assert.Equal(1700000000, RestClientServiceHelper.GetROCLastScrapeDate());
            Assert.True(RestClientServiceHelper.HasLastScrapeDate());
            Assert.Equal("EDGE", RestClientServiceHelper.GetROCBrowser());
            Assert.True(RestClientServiceHelper.SendROCCategoryFeedback("{\"category\":\"Food\"}"));
            Assert.Equal("POST /roc/feedback", service.Requests.Last());
            Assert.True(RestClientServiceHelper.WasUserActiveOnCompanion(2));
            Assert.False(RestClientServiceHelper.WasUserActiveOnCompanion(1));
        }
    }
}
