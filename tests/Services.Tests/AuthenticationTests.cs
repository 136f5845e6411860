using System.Net;
using CyroLix.Authentication;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Services.Authentication;
using NativeHost;
using Stubs.AuthServer;
using Xunit;

namespace Services.Tests
{
    public sealed class AuthenticationTests : System.IDisposable
    {
        private readonly ServicesFixture fixture = new ServicesFixture();

        public void Dispose()
        {
            fixture.Dispose();
        }

        [Fact]
        public void SignedInUser_GetsAuthHeadersTheIdentityServiceAccepts()
        {
            Assert.Equal(SignUpReturnCode.SUCCESS, fixture.SignIn().ResponseCodeEnum);

            WebHeaderCollection headers;
            Assert.True(fixture.AuthService.RequestAuthHeadersManaged(out headers));

            Assert.Equal(ServicesFixture.User, AuthServer.ReadUserProfile(fixture.AuthServer.BaseUrl, headers));
            string signedIn;
            Assert.True(fixture.OAuth.GetRecentUserName(out signedIn));
            Assert.Equal(ServicesFixture.User, signedIn);
        }

        [Fact]
        public void ProductToken_RenewsTheSession_AndSingleSignOnGivesTheTaxOptimizerUrlAndTheIQCToken()
        {
            fixture.SignIn();
            WebHeaderCollection before, after;
            fixture.AuthService.RequestAuthHeadersManaged(out before);

            fixture.AuthService.setRefreshToken(fixture.AuthService.GetProductAppToken(ProductPlatform.Lifehub));
            Assert.True(fixture.AuthService.RequestAuthHeadersManaged(out after));
            Assert.NotEqual(before["Authorization"], after["Authorization"]);
            Assert.Equal(ServicesFixture.User, AuthServer.ReadUserProfile(fixture.AuthServer.BaseUrl, after));

            NativeHostState.Set("CAuthInterface.GetINIValue.bullseyeURL.FENVARIO-SSO.SeoProvider2", "tax");
            Assert.StartsWith(fixture.AuthServer.BaseUrl + "sso/tax?assertion=", fixture.AuthService.SingleSignOnForTaxOptimizer());
            Assert.NotEmpty(fixture.AuthService.SingleSignOnForIQC());
        }

        [Fact]
        public void SignOutUser_RevokesTheSessionAtTheServer()
        {
            fixture.SignIn();
            WebHeaderCollection headers;
            fixture.AuthService.RequestAuthHeadersManaged(out headers);

            // As the shell's sign-out handler does.
            fixture.AuthService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthV3;
            Assert.Equal(SignUpReturnCode.SUCCESS, fixture.AuthService.SignOutUser());
            Assert.Equal("401", AuthServer.ReadUserProfile(fixture.AuthServer.BaseUrl, headers));
        }

        [Fact]
        public void LockedAccount_IsReportedAsLocked_AndGivesNoHeaders()
        {
            fixture.AuthServer.LockAccount("bob");
            Assert.Equal(SignUpReturnCode.OAUTH2_USER_ACCOUNT_LOCKED, fixture.SignIn("bob").ResponseCodeEnum);

            WebHeaderCollection headers;
            Assert.False(fixture.AuthService.RequestAuthHeadersManaged(out headers));
            Assert.Null(headers);
        }
    }
}
