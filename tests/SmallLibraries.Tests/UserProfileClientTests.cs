using System;
using UserProfileManager.RestClient;
using UserProfileManager.RestClient.RequestObjects;
using Xunit;

namespace SmallLibraries.Tests
{
    public class UserProfileClientTests : IDisposable
    {
        private readonly UserProfileServiceStandIn service = new UserProfileServiceStandIn();

        public UserProfileClientTests()
        {
            UPSSettings.Default["UPS_BaseServerURL"] = service.BaseUrl;
        }

        public void Dispose()
        {
            service.Dispose();
        }

        [Fact]
        public void UpdatedProfileIsReadBackFromTheService()
        {
            var profile = new UserProfileInformation
            {
                UserID = "1001",
                Username = "ann@example.com",
                FirstName = "Ann",
                LastName = "Lee",
                EmailInfo = new EmailInformation { Address = "ann@example.com", Primary = true },
                PhoneInfo = new PhoneInformation { Number = "5550100", Type = "MOBILE" },
                AddressInfo = new AddressInformation { Line1 = "1 Main St", City = "Springfield", ZipCode = "12345", DefaultForBilling = true }
            };

            UPSResponse response = new UPSRestClientService().UpdateUserProfileInformationRequest(profile);
            Assert.Equal(UPSResponseCode.Success, response.eUPSResponse);

            UserProfileInformation read;
            Assert.True(UPSRestClientService.Instance.GetUserProfileInformationRequest(out read));
            Assert.Equal("1001", read.UserID);
            Assert.Equal("Lee", read.LastName);
            Assert.Equal("ann@example.com", read.EmailInfo.Address);
            Assert.True(read.EmailInfo.Primary);
            Assert.Equal("5550100", read.PhoneInfo.Number);
            Assert.Equal("12345", read.AddressInfo.ZipCode);
            Assert.True(read.AddressInfo.DefaultForBilling);
            Assert.False(read.AddressInfo.DefaultForShipping);
        }

        [Fact]
        public void AddedEmailIdIsListedWithTheUsersEmailIds()
        {
            Assert.True(new UPSRestClientService().AddSecondaryEmailId("bob@example.com"));

            UserEmailInformation emails = UPSRestClientService.Instance.GetAllEmailIdsOfUser();
            Assert.Equal("bob@example.com", Assert.Single(emails.EmailList).Address);
        }

        [Fact]
        public void MissingProfileAndUnreachableServiceAreFailures()
        {
            UserProfileInformation read;
            Assert.False(new UPSRestClientService().GetUserProfileInformationRequest(out read));
            Assert.Null(read);

            service.Dispose();
            UPSResponse response = new UPSRestClientService().UpdateUserProfileInformationRequest(new UserProfileInformation());
            Assert.Equal(UPSResponseCode.NoResponse, response.eUPSResponse);
        }
    }
}
