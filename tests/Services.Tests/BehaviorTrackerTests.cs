using System;
using System.Collections.Generic;
using System.Reflection;
using EvmeFen.ClientConfig;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Services.Mixpanel;
using Newtonsoft.Json.Linq;
using QWClientUploader;
using Xunit;

namespace Services.Tests
{
    public sealed class BehaviorTrackerTests : IDisposable
    {
        private readonly ServicesFixture f = new ServicesFixture();

        public void Dispose()
        {
            f.Dispose();
        }

        [Fact]
        public void BehaviorEvent_WaitsForUploadEvents_ThenGoesToTheDataPlatform()
        {
            f.Services.Answer("/client-configurations", 200,
                "{\"resources\":[{\"clientType\":\"WINDOWS\",\"propKey\":\"usagedata.data_platform.enabled\",\"propVal\":\"true\"}]}");
            ClientConfigHelper.Instance.GetClientConfig("WINDOWS", false, true);

            // What InitCommonData sets at start-up for a signed-in user (it can't run here: Mono
            // has no screen without a display, and it asks an outside host for the region).
            MixpanelHelper helper = MixpanelHelper.Instance;
            FieldInfo superProperties = typeof(MixpanelHelper).GetField("superProperties", BindingFlags.NonPublic | BindingFlags.Instance);
            helper.QcsId = "qcs-1";
            superProperties.SetValue(helper, new Dictionary<string, string> { { "distinct_id", "qcs-1" } });
            try
            {
                BehaviorTracker.TrackBehavior(this, "Report Opened;report:Spending", enumEventGroup.Features);
                Assert.Empty(f.Services.Received("/dataplatform"));

                BehaviorTracker.UploadEvents();
                JObject sent = (JObject)JArray.Parse(f.Services.Received("/dataplatform")[0])[0];
                Assert.Equal("Report Opened", (string)sent["event"]);
                Assert.Equal("Spending", (string)sent["properties"]["report"]);
                Assert.Equal("qcs-1", (string)sent["properties"]["distinct_id"]);
            }
            finally
            {
                helper.QcsId = null;
                superProperties.SetValue(helper, new Dictionary<string, string>());
            }
        }
    }
}
