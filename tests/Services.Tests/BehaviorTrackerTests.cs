using System;
using System.Diagnostics;
using System.Net;
using EvmeFen.ClientConfig;
using Garmevo.Interface.App;
using NativeHost;
using Newtonsoft.Json.Linq;
using QWClientUploader;
using Xunit;

namespace Services.Tests
{
    public sealed class BehaviorTrackerTests : IDisposable
    {
        private readonly ServicesFixture fixture = new ServicesFixture();

        public void Dispose()
        {
            fixture.Dispose();
        }

        [Fact]
        public void BehaviorEvent_WaitsForUploadEvents_ThenGoesToTheDataPlatform()
        {
            fixture.Services.Answer("/client-configurations", 200,
                "{\"resources\":[{\"clientType\":\"WINDOWS\",\"propKey\":\"usagedata.data_platform.enabled\",\"propVal\":\"true\"}]}");
            ClientConfigHelper.Instance.GetClientConfig("WINDOWS", false, true);
            NativeHostState.Set("CAuthInterface.GetUserID", "qcs-1");

            // The start of tracking measures the screen (under Mono that takes an X display) and
            // asks a host on the internet for the region (a proxy on 127.0.0.1 refuses that here).
            var screen = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -nolisten tcp -terminate") { UseShellExecute = false, RedirectStandardOutput = true });
            Environment.SetEnvironmentVariable("DISPLAY", ":" + screen.StandardOutput.ReadLine());
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy(fixture.Services.BaseUrl, true);
            try
            {
                BehaviorTracker.TrackBehavior(this, "Report Opened;report:Spending", enumEventGroup.Features);
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
            }
            Assert.Empty(fixture.Services.Received("/dataplatform"));

            BehaviorTracker.UploadEvents();
            JObject sent = (JObject)JArray.Parse(fixture.Services.Received("/dataplatform")[0])[0];
            Assert.Equal("Report Opened", (string)sent["event"]);
            Assert.Equal("Spending", (string)sent["properties"]["report"]);
            Assert.Equal("qcs-1", (string)sent["properties"]["distinct_id"]);
        }
    }
}
