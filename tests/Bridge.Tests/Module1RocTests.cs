using System;
using System.Linq;
using System.Runtime.InteropServices;
using CyroLix.Authentication;
using EvmeFen.Common.RestClient;
using EvmeFen.Tests;
using Garmevo.Interface;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Tests.Shared;
using Xunit;
using WebHeaderCollection = System.Net.WebHeaderCollection;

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
            IoC.Register(typeof(IErrorReport).ToString(), Plain<IErrorReport>.Of((name, args) => null));
            IoC.Register<IWebResponse>(typeof(IWebResponse).ToString(), new WebResponse());
            IoC.Register("CyroLix.Authentication.IAuthenticationServices", Plain<IAuthenticationServices>.Of((name, args) =>
            {
                if (name == "RequestAuthHeadersManaged")
                {
                    args[0] = new WebHeaderCollection();
                }
                return name == "IsConnectedToInternet" ? (object)true : null;
            }));
            IoC.Register("CyroLix.Authentication.IOAuthServices", Plain<IOAuthServices>.Of((name, args) => name == "IsSessionValid" ? (object)true : null));
            object settings = typeof(RestClientServiceHelper).Assembly.GetType("EvmeFen.Properties.Features").GetProperty("Default").GetValue(null);
            Action<string, string> set = (name, value) => settings.GetType().GetProperty("Item", new[] { typeof(string) }).SetValue(settings, value, new object[] { name });
            set("ServiceBaseURL", service.BaseUrl);
            set("ROCLastScrapeDateEndPoint", "/roc/scrape");
            set("ROCCategoryFeedbackEndPoint", "/roc/feedback");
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
