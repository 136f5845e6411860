using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvmeFen.LifeHub.Models;
using EvmeFen.LifeHub.Providers;
using EvmeFen.Tests;
using Newtonsoft.Json;
using Xunit;

namespace EvmeFen.Dashboards.Tests
{
    public class LifeHubTests
    {
        [Fact]
        public void ItemFromServerResourceListsDocumentsFieldsAndLinksAndIsSearchable()
        {
            var contact = JsonConvert.DeserializeObject<QcsItemResource>(@"{ ""id"": ""c1"", ""type"": ""CONTACT"",
                ""firstName"": ""Ann"", ""lastName"": ""Lee"", ""phones"": [ { ""phoneNumber"": ""555-0100"" } ] }");
            var resource = JsonConvert.DeserializeObject<QcsItemResource>(@"{ ""id"": ""i1"", ""name"": ""House deed"", ""type"": ""PROPERTY"",
                ""avatar"": ""d9"", ""documents"": [ ""d1"", ""d9"", ""d2"", "" "" ], ""parcelNumber"": ""77-A"",
                ""items"": { ""owner"": [ ""c1"", { ""id"": ""gone"" } ] } }");
            var itemsById = new Dictionary<string, QcsItemResource> { { "c1", contact } };

            var item = new LifeHubItem(resource, new List<string> { "t1" }, null, null, itemsById);

            Assert.Equal(new[] { "d9", "d1", "d2" }, item.DocumentIds.ToArray());
            Assert.Equal("d9", item.AvatarDocumentId);
            Assert.True(item.HasDocuments);
            Assert.Empty(item.Reminders);
            Assert.Equal("77-A", item.DetailFields.Single(f => f.Label == "parcelNumber").Value);
            LinkedContactGroup owners = item.LinkedContactGroups.Single();
            Assert.Equal("owner", owners.Label);
            Assert.Equal("Ann Lee", owners.Contacts.Single().DisplayName);
            // No web app address is set, so there is no page to open.
            Assert.Null(item.LifeHubUrl);

            Assert.True(item.MatchesSearch(" "));
            Assert.True(item.MatchesSearch("deed"));
            Assert.True(item.MatchesSearch("77-a"));
            Assert.False(item.MatchesSearch("boat"));
            Assert.Equal("Ann Lee", new LifeHubItem(contact, null, null, null, null).Name);
        }

        // The sidebar's folders, read as its provider reads them (the provider itself keeps WPF
        // images, which do not load under Mono).
        [Fact]
        public void FoldersComeFromTheLifeHubService()
        {
            using (var service = new ServiceStandIn())
            using (new SignedIn(service.BaseUrl))
            {
                SignedIn.SetFeature("LifeHubServiceURL", service.BaseUrl);
                service.Answer("/tags", "{\"resources\":[{\"id\":\"f1\",\"name\":\"Taxes\",\"type\":\"FOLDER\"}]}");

                QcsTagResource folder = new LifeHubApiService().GetFoldersAsync(CancellationToken.None).Result.Single();

                Assert.Equal("Taxes", folder.Name);
                Assert.Equal("GET /tags", service.Requests.Single());
            }
        }
    }
}
