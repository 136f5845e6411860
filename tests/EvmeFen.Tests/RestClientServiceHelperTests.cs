using System;
using System.Linq;
using System.Reflection;
using CyroLix.Authentication;
using EvmeFen.Common.RestClient;
using Garmevo.Interface;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Tests.Shared;
using Xunit;
using WebHeaderCollection = System.Net.WebHeaderCollection;

namespace EvmeFen.Tests
{
    /// <summary>
    /// The host's retail order calls against the feature service on a stand-in at 127.0.0.1 (the
    /// Features settings point at it), signed in and connected.
    /// </summary>
    public class RestClientServiceHelperTests : IDisposable
    {
        private readonly ServiceStandIn service = new ServiceStandIn();

        public RestClientServiceHelperTests()
        {
            IoC.Register(typeof(IErrorReport).ToString(), Plain<IErrorReport>.Of((name, args) => null));
            IoC.Register<IWebResponse>(typeof(IWebResponse).ToString(), new WebResponse());
            IoC.Register("CyroLix.Authentication.IAuthenticationServices", Plain<IAuthenticationServices>.Of((name, args) =>
            {
                if (name == "RequestAuthHeadersManaged")
                {
                    args[0] = new WebHeaderCollection { { "Authorization", "Bearer t" } };
                }
                return name == "IsConnectedToInternet" ? (object)true : null;
            }));
            IoC.Register("CyroLix.Authentication.IOAuthServices", Plain<IOAuthServices>.Of((name, args) => name == "IsSessionValid" ? (object)true : null));
            Set("ServiceBaseURL", service.BaseUrl);
            Set("ROCLastScrapeDateEndPoint", "/roc/scrape");
            Set("ROCBrowserEndPoint", "/roc/browser");
            Set("ROCCategoryFeedbackEndPoint", "/roc/feedback");
            Set("CompanionActivityEndPoint", "/companion/activity");
        }

        public void Dispose()
        {
            service.Dispose();
        }

        private static void Set(string name, string value)
        {
            object settings = typeof(RestClientServiceHelper).Assembly.GetType("EvmeFen.Properties.Features").GetProperty("Default").GetValue(null);
            settings.GetType().GetProperty("Item", new[] { typeof(string) }).SetValue(settings, value, new object[] { name });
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
