using System;
using System.Globalization;
using CyroLix.SubscriptionInfo;
using Intuit.Dalvevik.Services.Authentication;
using Intuit.Dalvevik.Services.CurrentSubscription;
using Intuit.Dalvevik.Services.SubscriptionAlert;
using NativeHost;
using Xunit;

namespace Services.Tests
{
    public sealed class SubscriptionTests : IDisposable
    {
        private readonly ServicesFixture fixture = new ServicesFixture();

        public SubscriptionTests()
        {
            fixture.SignIn();
        }

        public void Dispose()
        {
            SubscriptionAlertClientService.Clean();
            fixture.Dispose();
        }

        [Fact]
        public void CurrentSubscription_IsTheOneForTheUsersCountry_AndNoneWhileUnpaid()
        {
            var unpaid = new SubscriptionInfoClientService();
            Assert.True(unpaid.GetCurrentSubscriptions());
            Assert.False(unpaid.Active);
            Assert.Equal("", unpaid.TierName);

            fixture.Services.Answer("/subscriptions", 200,
                "[{\"id\":\"s1\",\"productLineName\":\"Garmevo Canada\",\"tierName\":\"Deluxe (CA)\",\"active\":true}," +
                " {\"id\":\"s2\",\"productLineName\":\"Garmevo US\",\"tierName\":\"Premier\",\"active\":true,\"autoRenew\":true,\"expireOn\":\"2031-01-31\"}]");
            var paid = new SubscriptionInfoClientService();
            Assert.True(paid.GetCurrentSubscriptions());
            Assert.Equal("s2", paid.SubscriptionId);
            Assert.Equal("Premier", paid.TierName);
            Assert.True(paid.Active);
            Assert.True(paid.AutoRenew);
            Assert.Equal("2031-01-31", paid.ExpireOn);
        }

        [Fact]
        public void SubscriptionFetch_FailsWhenOfflineOrTheAnswerIsNotASubscriptionList()
        {
            fixture.Services.Answer("/subscriptions", 200, "<html>maintenance</html>");
            Assert.False(new SubscriptionInfoClientService().GetCurrentSubscriptions());

            fixture.Services.Answer("/subscriptions", 200, "[]");
            AuthSettings.Default["InternetCheckHost"] = null;
            int asked = fixture.Services.Received("/subscriptions").Count;
            Assert.False(new SubscriptionInfoClientService().GetCurrentSubscriptions());
            Assert.Equal(asked, fixture.Services.Received("/subscriptions").Count);
        }

        [Fact]
        public void Alert_TheMostUrgentOneIsShown_AndNoneOnceTheSubscriptionHasExpired()
        {
            NativeHostState.Set("CAuthInterface.GetQCSDatasetID", 42UL);
            NativeHostState.Set("CAuthInterface.GetSubscrExpiryDate", DateTime.Now.AddDays(10).ToString("MM-dd-yyyy", CultureInfo.InvariantCulture));
            string created = DateTime.UtcNow.AddDays(-1).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            fixture.Services.Answer("/alert/alerts", 200, "{\"resources\":[" +
                "{\"id\":\"a1\",\"type\":\"TURN_ON_AR_30_DAYS_TO_EXPIRE\",\"message\":\"30 days left\",\"createdAt\":\"" + created + "\"}," +
                "{\"id\":\"a2\",\"type\":\"TURN_ON_AR_15_DAYS_TO_EXPIRE\",\"message\":\"15 days left\",\"createdAt\":\"" + created + "\"}]}");
            fixture.Services.Answer("/subscriptions/subscriptions-and-payment", 200,
                "[{\"Subscription\":{\"id\":\"s2\",\"productLineName\":\"Garmevo US\",\"active\":true,\"autoRenew\":false},\"paymentMethodHealthy\":true}]");

            Assert.True(new SubscriptionAlertClientService().ExportProductInformationAlertServiceRequest());
            Assert.True(SubscriptionAlertClientService.IsSubscriptionAlertPresent());
            Assert.Equal("15 days left", SubscriptionAlertClientService.GetAlertMessage());

            NativeHostState.Set("CAuthInterface.IsSubscrStateExpired", true);
            Assert.Equal("", SubscriptionAlertClientService.GetAlertMessage());
        }

        // A receipt the pinned root did not sign (here: the entitlement JSON itself) grants nothing.
        [Fact]
        public void EntitlementReceipt_NotSignedByTheRoot_GivesNoEntitlement()
        {
            fixture.Services.Answer("/entitlements/receipt", 200, "{\"entitlements\":[{\"id\":\"US_GARMEVO_PREMIER\",\"active\":true}]}");
            var service = new SubscriptionClientService();
            int error;
            Assert.True(service.ExportProductInformationSubscrRequest(out error));
            Assert.Single(fixture.Services.Received("/entitlements/receipt"));
            Assert.False(service.IsEntitlementPresent);
        }
    }
}
