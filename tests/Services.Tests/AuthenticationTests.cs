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
        private readonly ServicesFixture f = new ServicesFixture();

        public void Dispose()
        {
            f.Dispose();
        }

        [Fact]
        public void SignedInUser_GetsAuthHeadersTheIdentityServiceAccepts()
        {
            Assert.Equal(SignUpReturnCode.SUCCESS, f.SignIn().ResponseCodeEnum);

            WebHeaderCollection headers;
            Assert.True(f.AuthService.RequestAuthHeadersManaged(out headers));

            Assert.Equal(ServicesFixture.User, AuthServer.ReadUserProfile(f.AuthServer.BaseUrl, headers));
            string signedIn;
            Assert.True(f.OAuth.GetRecentUserName(out signedIn));
            Assert.Equal(ServicesFixture.User, signedIn);
        }

        [Fact]
        public void ProductToken_RenewsTheSession_AndSingleSignOnGivesTheTaxOptimizerUrlAndTheIQCToken()
        {
            f.SignIn();
            WebHeaderCollection before, after;
            f.AuthService.RequestAuthHeadersManaged(out before);

            f.AuthService.setRefreshToken(f.AuthService.GetProductAppToken(ProductPlatform.Lifehub));
            Assert.True(f.AuthService.RequestAuthHeadersManaged(out after));
            Assert.NotEqual(before["Authorization"], after["Authorization"]);
            Assert.Equal(ServicesFixture.User, AuthServer.ReadUserProfile(f.AuthServer.BaseUrl, after));

            NativeHostState.Set("CAuthInterface.GetINIValue.bullseyeURL.FENVARIO-SSO.SeoProvider2", "tax");
            Assert.StartsWith(f.AuthServer.BaseUrl + "sso/tax?assertion=", f.AuthService.SingleSignOnForTaxOptimizer());
            Assert.NotEmpty(f.AuthService.SingleSignOnForIQC());
        }

        [Fact]
        public void SignOutUser_RevokesTheSessionAtTheServer()
        {
            f.SignIn();
            WebHeaderCollection headers;
            f.AuthService.RequestAuthHeadersManaged(out headers);

            // As the shell's sign-out handler does.
            f.AuthService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthV3;
            Assert.Equal(SignUpReturnCode.SUCCESS, f.AuthService.SignOutUser());
            Assert.Equal("401", AuthServer.ReadUserProfile(f.AuthServer.BaseUrl, headers));
        }

        [Fact]
        public void LockedAccount_IsReportedAsLocked_AndGivesNoHeaders()
        {
            f.AuthServer.LockAccount("bob");
            Assert.Equal(SignUpReturnCode.OAUTH2_USER_ACCOUNT_LOCKED, f.SignIn("bob").ResponseCodeEnum);

            WebHeaderCollection headers;
            Assert.False(f.AuthService.RequestAuthHeadersManaged(out headers));
            Assert.Null(headers);
        }
    }
}
