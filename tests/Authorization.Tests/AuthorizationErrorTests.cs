using System;
using System.Net;
using FENVARIO.Authorization;
using Xunit;

namespace Authorization.Tests
{
    /// <summary>
    /// The error paths the jobs rest on: server errors mapped to exceptions and states, and an
    /// expired refresh token.
    /// </summary>
    public sealed class AuthorizationErrorTests : IDisposable
    {
        private readonly SignInFixture fixture = new SignInFixture();

        public void Dispose()
        {
            fixture.Dispose();
        }

        [Fact]
        public void CodeExchange_ServerErrorsReachTheCallerWithStatusAndError()
        {
            var client = fixture.NewClient();
            Uri redirect = fixture.SignInPage(client, "alice");
            client.SignInWithWebAuthorizationResponse(redirect, client.IUSRedirectURL);
            client.DeleteAllData();

            // A code is good once.
            var reused = Assert.Throws<AuthorizationException>(() => client.SignInWithWebAuthorizationResponse(redirect, client.IUSRedirectURL));
            Assert.Equal(AuthorizationServerError.InvalidGrant, reused.ServerError);
            Assert.Equal(HttpStatusCode.BadRequest, reused.HttpStatusCode);
            Assert.Equal(AuthorizationState.SignedOut, client.AuthorizationState);

            fixture.Server.LockAccount("bob");
            var locked = Assert.Throws<AuthorizationException>(() => fixture.SignIn(client, "bob"));
            Assert.Equal(AuthorizationServerError.AccountLocked, locked.ServerError);

            // A rejected client loses everything stored for the slot.
            var wrongSecret = new AuthorizationClient(fixture.Data(0, "wrong-secret"));
            wrongSecret.SetUserName("alice");
            var rejected = Assert.Throws<AuthorizationException>(() => fixture.SignIn(wrongSecret, "alice"));
            Assert.Equal(AuthorizationServerError.InvalidClient, rejected.ServerError);
            Assert.Equal(HttpStatusCode.Unauthorized, rejected.HttpStatusCode);
            Assert.False(wrongSecret.HasUsername);
        }

        [Fact]
        public void CheckAuthorization_RefreshRefusedByTheServer_SignsOutAndDeletesTheData()
        {
            fixture.Server.AccessTokenLifetime = TimeSpan.FromSeconds(20);
            var client = fixture.NewClient();
            fixture.SignIn(client, "bob");
            client.SetUserName("bob");
            fixture.Server.LockAccount("bob");

            WebHeaderCollection headers;
            Assert.Equal(AuthorizationState.SignedOut, client.CheckAuthorization(out headers));

            Assert.Null(headers);
            Assert.Equal("", client.GetRefreshToken());
            Assert.False(client.HasUsername);
        }

        [Fact]
        public void CheckAuthorization_ServerUnavailable_PausesTokenCalls()
        {
            fixture.Server.AccessTokenLifetime = TimeSpan.FromSeconds(20);
            fixture.SignIn(fixture.NewClient(), "alice");
            fixture.Server.Unavailable = true;
            WebHeaderCollection headers;
            fixture.NewClient().CheckAuthorization(out headers);
            Assert.Equal(2, fixture.Server.TokenRequestCount);

            // Signed in again within the pause, the next check makes no call to the server.
            fixture.Server.Unavailable = false;
            var client = fixture.NewClient();
            fixture.SignIn(client, "alice");
            Assert.Equal(AuthorizationState.RefreshAccessTokenRequired, client.CheckAuthorization(out headers));
            Assert.Equal(3, fixture.Server.TokenRequestCount);
        }

        [Fact]
        public void CheckAuthorization_ConnectionRefused_KeepsTheRefreshToken()
        {
            fixture.Server.AccessTokenLifetime = TimeSpan.FromSeconds(20);
            var client = fixture.NewClient();
            fixture.SignIn(client, "alice");
            string refreshToken = client.GetRefreshToken();
            fixture.Server.Stop();

            WebHeaderCollection headers;
            Assert.Equal(AuthorizationState.RefreshAccessTokenRequired, client.CheckAuthorization(out headers));
            Assert.Null(headers);
            Assert.Equal(refreshToken, client.GetRefreshToken());
        }

        [Fact]
        public void ExpiredRefreshToken_SignsOutWithoutCallingTheServer()
        {
            fixture.Server.AccessTokenLifetime = TimeSpan.FromSeconds(20);
            fixture.Server.RefreshTokenLifetime = TimeSpan.Zero;
            var client = fixture.NewClient();
            fixture.SignIn(client, "alice");

            WebHeaderCollection headers;
            Assert.Equal(AuthorizationState.SignedOut, client.CheckAuthorization(out headers));
            Assert.Equal(1, fixture.Server.TokenRequestCount);
        }
    }
}
