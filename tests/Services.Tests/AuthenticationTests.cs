using System.Net;
using Garmevo.Interface.App;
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
