using System;
using System.Linq;
using System.Runtime.InteropServices;
using EvmeFen.Common.RestClient;
using EvmeFen.Tests;
using Xunit;

namespace Bridge.Tests
{
    /// <summary>
    /// The host's retail order calls through the bridge, with the feature service on a stand-in at
    /// 127.0.0.1 (the Features settings point at it), signed in and connected.
    /// </summary>
    public class Module1RocTests : IDisposable
    {
        private readonly ServiceStandIn service = new ServiceStandIn();

        public Module1RocTests()
        {
            SignedInFeatureServices.PointAt(service,
                "ROCLastScrapeDateEndPoint", "/roc/scrape",
                "ROCCategoryFeedbackEndPoint", "/roc/feedback");
        }

        public void Dispose()
        {
            service.Dispose();
        }

        [Fact]
        public void IsRocScrapeRecent_ComparesTheLastScrapesAgeWithTheHoursGiven()
        {
            Assert.False(Module1.IsRocScrapeRecent(24));

            service.Answer("/roc/scrape", "{\"lastScrapeDate\":" + DateTimeOffset.UtcNow.AddHours(-3).ToUnixTimeSeconds() + "}");

            Assert.True(Module1.IsRocScrapeRecent(4));
            Assert.False(Module1.IsRocScrapeRecent(2));
        }

        [Fact]
        public unsafe void SendRocCategoryFeedback_PostsOnlyANonEmptyBody()
        {
            service.Answer("/roc/feedback", "{}");
            IntPtr body = Marshal.StringToHGlobalAnsi("{\"category\":\"Food\"}");
            sbyte empty = 0;
            try
            {
                Assert.False(Module1.SendRocCategoryFeedback(null));
                Assert.False(Module1.SendRocCategoryFeedback(&empty));
                Assert.Empty(service.Requests);

                Assert.True(Module1.SendRocCategoryFeedback((sbyte*)body));
                Assert.Equal(new[] { "POST /roc/feedback" }, service.Requests);
            }
            finally
            {
                Marshal.FreeHGlobal(body);
            }
        }
    }
}
