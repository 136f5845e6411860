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
        private readonly SignInFixture f = new SignInFixture();

        public void Dispose()
        {
            f.Dispose();
        }

        [Fact]
        public void CodeExchange_ServerErrorsReachTheCallerWithStatusAndError()
        {
            var client = f.NewClient();
            Uri redirect = f.SignInPage(client, "alice");
            client.SignInWithWebAuthorizationResponse(redirect, client.IUSRedirectURL);
            client.DeleteAllData();

            // A code is good once.
            var reused = Assert.Throws<AuthorizationException>(() => client.SignInWithWebAuthorizationResponse(redirect, client.IUSRedirectURL));
            Assert.Equal(AuthorizationServerError.InvalidGrant, reused.ServerError);
            Assert.Equal(HttpStatusCode.BadRequest, reused.HttpStatusCode);
            Assert.Equal(AuthorizationState.SignedOut, client.AuthorizationState);

            f.Server.LockAccount("bob");
            var locked = Assert.Throws<AuthorizationException>(() => f.SignIn(client, "bob"));
            Assert.Equal(AuthorizationServerError.AccountLocked, locked.ServerError);

            // A rejected client loses everything stored for the slot.
            var wrongSecret = new AuthorizationClient(f.Data(0, "wrong-secret"));
            wrongSecret.SetUserName("alice");
            var rejected = Assert.Throws<AuthorizationException>(() => f.SignIn(wrongSecret, "alice"));
            Assert.Equal(AuthorizationServerError.InvalidClient, rejected.ServerError);
            Assert.Equal(HttpStatusCode.Unauthorized, rejected.HttpStatusCode);
            Assert.False(wrongSecret.HasUsername);
        }

        [Fact]
        public void CheckAuthorization_RefreshRefusedByTheServer_SignsOutAndDeletesTheData()
        {
            f.Server.AccessTokenLifetime = TimeSpan.FromSeconds(20);
            var client = f.NewClient();
            f.SignIn(client, "bob");
            client.SetUserName("bob");
            f.Server.LockAccount("bob");

            WebHeaderCollection headers;
            Assert.Equal(AuthorizationState.SignedOut, client.CheckAuthorization(out headers));

            Assert.Null(headers);
            Assert.Equal("", client.GetRefreshToken());
            Assert.False(client.HasUsername);
        }

        [Fact]
        public void CheckAuthorization_ServerUnavailable_PausesTokenCalls()
        {
            f.Server.AccessTokenLifetime = TimeSpan.FromSeconds(20);
            f.SignIn(f.NewClient(), "alice");
            f.Server.Unavailable = true;
            WebHeaderCollection headers;
            f.NewClient().CheckAuthorization(out headers);
            Assert.Equal(2, f.Server.TokenRequestCount);

            // Signed in again within the pause, the next check makes no call to the server.
            f.Server.Unavailable = false;
            var client = f.NewClient();
            f.SignIn(client, "alice");
            Assert.Equal(AuthorizationState.RefreshAccessTokenRequired, client.CheckAuthorization(out headers));
            Assert.Equal(3, f.Server.TokenRequestCount);
        }

        [Fact]
        public void CheckAuthorization_ConnectionRefused_KeepsTheRefreshToken()
        {
            f.Server.AccessTokenLifetime = TimeSpan.FromSeconds(20);
            var client = f.NewClient();
            f.SignIn(client, "alice");
            string refreshToken = client.GetRefreshToken();
            f.Server.Stop();

            WebHeaderCollection headers;
            Assert.Equal(AuthorizationState.RefreshAccessTokenRequired, client.CheckAuthorization(out headers));
            Assert.Null(headers);
            Assert.Equal(refreshToken, client.GetRefreshToken());
        }

        [Fact]
        public void ExpiredRefreshToken_SignsOutWithoutCallingTheServer()
        {
            f.Server.AccessTokenLifetime = TimeSpan.FromSeconds(20);
            f.Server.RefreshTokenLifetime = TimeSpan.Zero;
            var client = f.NewClient();
            f.SignIn(client, "alice");

            WebHeaderCollection headers;
            Assert.Equal(AuthorizationState.SignedOut, client.CheckAuthorization(out headers));
            Assert.Equal(1, f.Server.TokenRequestCount);
        }
    }
}
