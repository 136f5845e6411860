using System;
using System.IO;
using System.Net;
using System.Threading;
using FENVARIO.Authorization;
using OIIQAMTokens;
using Tests.Shared;
using Xunit;

namespace Authorization.Tests
{
    /// <summary>
    /// One test per job of the authorization client, each through the stand-in server.
    /// </summary>
    public sealed class AuthorizationClientTests : IDisposable
    {
        private readonly SignInFixture fixture = new SignInFixture();

        public void Dispose()
        {
            fixture.Dispose();
        }

        [Fact]
        public void CodeExchange_SignsInWithTheTokensTheServerIssuedForTheCode()
        {
            var client = fixture.NewClient();
            Uri redirect = fixture.SignInPage(client, "alice");
            Assert.StartsWith(client.RedirectUrl.AbsoluteUri + "?code=", redirect.AbsoluteUri);

            client.SignInWithWebAuthorizationResponse(redirect, client.IUSRedirectURL);

            Assert.Equal(AuthorizationState.SignedIn, client.AuthorizationState);
            Assert.NotEqual("", client.GetAccessToken());
            Assert.NotEqual("", client.GetRefreshToken());
        }

        [Fact]
        public void Headers_CarryTheAccessTokenTheIdentityServiceAccepts()
        {
            var client = fixture.NewClient();
            fixture.SignIn(client, "alice");

            WebHeaderCollection headers;
            Assert.Equal(AuthorizationState.SignedIn, client.CheckAuthorization(out headers));
            Assert.Equal("Bearer " + client.GetAccessToken(), headers["Authorization"]);
            Assert.Equal("alice", fixture.Profile(headers));
        }

        [Fact]
        public void CheckAuthorization_RefreshesAnExpiringAccessToken()
        {
            // An access token within 30 seconds of its end needs a refresh.
            fixture.Server.AccessTokenLifetime = TimeSpan.FromSeconds(20);
            var client = fixture.NewClient();
            fixture.SignIn(client, "alice");
            string oldToken = client.WebRequestAuthorizationHeaders["Authorization"];
            Assert.Equal(AuthorizationState.RefreshAccessTokenRequired, client.AuthorizationState);

            fixture.Server.AccessTokenLifetime = TimeSpan.FromHours(1);
            WebHeaderCollection headers;
            Assert.Equal(AuthorizationState.SignedIn, client.CheckAuthorization(out headers));

            Assert.Equal(2, fixture.Server.TokenRequestCount);
            Assert.NotEqual(oldToken, headers["Authorization"]);
            Assert.Equal("alice", fixture.Profile(headers));
        }

        [Fact]
        public void SignOut_RevokesTheTokensAtTheServerAndDropsThemHere()
        {
            var client = fixture.NewClient();
            fixture.SignIn(client, "alice");
            WebHeaderCollection headers = client.WebRequestAuthorizationHeaders;

            client.SignOut();

            Assert.Equal(AuthorizationState.SignedOut, client.AuthorizationState);
            Assert.Equal("", client.GetRefreshToken());
            Assert.Equal("401", fixture.Profile(headers));
        }

        [Fact]
        public void DeleteAccessToken_LeavesTheRefresh_DeleteAllData_LeavesNothing()
        {
            var client = fixture.NewClient();
            fixture.SignIn(client, "alice");
            client.SetUserName("alice");

            client.DeleteAccessToken();
            Assert.Equal(AuthorizationState.RefreshAccessTokenRequired, client.AuthorizationState);

            client.DeleteAllData();
            Assert.Equal(AuthorizationState.SignedOut, client.AuthorizationState);
            Assert.False(client.HasUsername);
        }

        [Fact]
        public void StoredTokens_AreFoundByANewClientForTheSameSlot()
        {
            var first = fixture.NewClient(1);
            fixture.SignIn(first, "alice");
            first.SetUserName("alice");

            var second = fixture.NewClient(1);

            Assert.Equal(AuthorizationState.SignedIn, second.AuthorizationState);
            Assert.Equal(first.GetAccessToken(), second.GetAccessToken());
            Assert.Equal("alice", second.Username);
            Assert.Equal(AuthorizationState.SignedOut, fixture.NewClient(0).AuthorizationState);
        }

        [Fact]
        public void OIIQAMTokens_FindsTheUsersSlotAndItsAccessToken()
        {
            var client = fixture.NewClient(2);
            fixture.SignIn(client, "carol");
            client.SetUserName("carol");

            var tokens = new RetriveQAMOIITokens(fixture.Server.BaseUrl, client.RedirectUrl, fixture.Server.BaseUrl, fixture.AppToken,
                SignInFixture.ClientId, SignInFixture.ClientSecret, "test-offering");

            Assert.Equal(2, tokens.GetTheFENVARIOUserSlot("carol"));
            Assert.Equal(-1, tokens.GetTheFENVARIOUserSlot("dave"));
            Assert.Equal("Bearer " + client.GetAccessToken(), tokens.GetAccessToken(2));
        }

        [Fact]
        public void TraceLog_KeepsTheRecordsOfAnotherThreadAfterThisOnesRecord()
        {
            var client = fixture.NewClient();
            Assert.NotNull(client.RedirectUrl);
            int otherThread = 0;
            var thread = new Thread(() =>
            {
                otherThread = Thread.CurrentThread.ManagedThreadId;
                _ = client.RedirectUrl;
            });
            thread.Start();
            thread.Join();

            string log = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                SignInLeftovers.LogFolder, "QuickenAuthorizationLog.txt"));
            Assert.Contains("TID(" + otherThread + ")", log);
        }
    }
}
