using System;
using Intuit.Dalvevik.Services.Authentication;
using UserProfileManager.RestClient;
using UserProfileManager.RestClient.RequestObjects;
using Xunit;

namespace Services.Tests
{
    public sealed class UserProfileClientTests : IDisposable
    {
        private readonly ServicesFixture fixture = new ServicesFixture();

        public void Dispose()
        {
            fixture.Dispose();
        }

        [Fact]
        public void Profile_IsRefusedWithoutASignIn_AndWrittenAndReadBackWithOne()
        {
            var profile = new UserProfileInformation { FirstName = "Ann", PhoneInfo = new PhoneInformation { Number = "5550100" } };
            // The shell sets the OAuth version (registering the OAuth service) before it asks for headers.
            fixture.AuthService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthV3;
            Assert.Equal(UPSResponseCode.UnAuthourized, new UPSRestClientService().UpdateUserProfileInformationRequest(profile).eUPSResponse);

            fixture.SignIn();
            Assert.Equal(UPSResponseCode.Success, new UPSRestClientService().UpdateUserProfileInformationRequest(profile).eUPSResponse);
            UserProfileInformation read;
            Assert.True(UPSRestClientService.Instance.GetUserProfileInformationRequest(out read));
            Assert.Equal(ServicesFixture.User, read.Username);
            Assert.Equal("Ann", read.FirstName);
            Assert.Equal("5550100", read.PhoneInfo.Number);
        }
    }
}
