using System;
using EvmeFen.ClientConfig;
using Intuit.Dalvevik.Services.Mixpanel;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Services.Tests
{
    public sealed class ClientConfigAndAnalyticsTests : IDisposable
    {
        private readonly ServicesFixture fixture = new ServicesFixture();

        public void Dispose()
        {
            fixture.Dispose();
        }

        private void ServeConfig(string key, string value)
        {
            fixture.Services.Answer("/client-configurations", 200,
                "{\"resources\":[{\"clientType\":\"WINDOWS\",\"propKey\":\"" + key + "\",\"propVal\":\"" + value + "\"}]}");
        }

        [Fact]
        public void ClientConfig_IsFetchedOnce_AndReadByKey()
        {
            ServeConfig("EnableLogging", "true");
            var config = ClientConfigHelper.Instance.GetClientConfig("WINDOWS", false, true);
            Assert.Equal("true", config.GetClientConfigModel("EnableLogging").ConfigValue);
            Assert.Null(config.GetClientConfigModel("LoggingConfig"));
            Assert.True(ClientConfigHelper.Instance.IsClientConfigDownloaded("WINDOWS"));

            ServeConfig("EnableLogging", "false");
            Assert.Same(config, ClientConfigHelper.Instance.GetClientConfig("WINDOWS"));
            Assert.Single(fixture.Services.Received("/client-configurations"));
        }

        [Fact]
        public void ClientConfig_IsNullWhenTheServiceFails()
        {
            fixture.Services.Answer("/client-configurations", 500, "");
            Assert.Null(ClientConfigHelper.Instance.GetClientConfig("WINDOWS", false, true));
            Assert.False(ClientConfigHelper.Instance.IsClientConfigDownloaded("WINDOWS"));
        }

        [Fact]
        public void ConfigFlag_IsReadFromItsKey_AndOffWhenAbsent()
        {
            ServeConfig("ofx.redirect.enabled", "true");
            ClientConfigHelper.Instance.ReloadClientConfigData();
            Assert.True(ClientConfigHelper.Instance.IsOfxRedirectEnabled());

            ServeConfig("EnableLogging", "true");
            ClientConfigHelper.Instance.ReloadClientConfigData();
            Assert.False(ClientConfigHelper.Instance.IsOfxRedirectEnabled());
        }

        [Fact]
        public void AnalyticsEvent_IsSentToTheDataPlatform_WhenTheClientConfigTurnsItOn()
        {
            ServeConfig("usagedata.data_platform.enabled", "true");
            ClientConfigHelper.Instance.GetClientConfig("WINDOWS", false, true);

            var data = new MixpanelData("Report Opened", "2024-05-01T10:00:00");
            data.AddProperty("report", "Spending");
            Assert.True(MixpanelHelper.Instance.TrackAlwaysEvent(data));

            JObject sent = (JObject)JArray.Parse(fixture.Services.Received("/dataplatform")[0])[0];
            Assert.Equal("Report Opened", (string)sent["event"]);
            Assert.Equal("Spending", (string)sent["properties"]["report"]);
            Assert.Equal(1714557600L, (long)sent["properties"]["time"]);
        }
    }
}
