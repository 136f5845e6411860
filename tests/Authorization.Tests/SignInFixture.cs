using System;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Threading;
using FENVARIO.Authorization;
using Stubs.AuthServer;
using Tests.Shared;
using Xunit;

// The client keeps a process-wide pause after a failed token call; tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Authorization.Tests
{
    /// <summary>
    /// One stand-in server and one token store (a fresh app token) per test; the store's slots
    /// are emptied and the user store removed afterwards, with the client's trace log if the test made it.
    /// </summary>
    internal sealed class SignInFixture : IDisposable
    {
        public const string ClientId = "test-client";
        public const string ClientSecret = "test-secret";

        public readonly AuthServer Server = new AuthServer();
        public readonly string AppToken = "test-" + Guid.NewGuid().ToString("N");
        private readonly CultureInfo mCulture = Thread.CurrentThread.CurrentCulture;
        private readonly SignInLeftovers mLeftovers = new SignInLeftovers();

        public SignInFixture()
        {
            // Requests name the user's country, so the culture must have a region (as on a desktop).
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            ClearRefreshPause();
            Server.RegisterClient(ClientId, ClientSecret);
            Server.Start();
        }

        public QuickenAuthorizationData Data(int slot = 0, string clientSecret = ClientSecret)
        {
            return new QuickenAuthorizationData
            {
                dataStorageScope = DataStorageScope.User,
                authorizationServerBaseUrl = Server.BaseUrl,
                redirectURL = new Uri(Server.BaseUrl, "redirect"),
                IUSRedirectURL = Server.BaseUrl,
                appToken = AppToken,
                offeringId = "test-offering",
                authorizedIdentitySlot = slot,
                ClientId = ClientId,
                ClientSecret = clientSecret
            };
        }

        public AuthorizationClient NewClient(int slot = 0)
        {
            return new AuthorizationClient(Data(slot));
        }

        /// <summary>The user signs in on the web page; the client trades the code for tokens.</summary>
        public void SignIn(AuthorizationClient client, string username)
        {
            client.SignInWithWebAuthorizationResponse(SignInPage(client, username), client.IUSRedirectURL);
        }

        public Uri SignInPage(AuthorizationClient client, string username)
        {
            Uri page = client.CreateWebSignInRequest(new Uri(Server.BaseUrl, AuthServer.SignInPath), client.RedirectUrl, null, null);
            return AuthServer.SignInOnPage(page, username);
        }

        /// <summary>The username the identity service gives for these headers, or the HTTP status it refused them with.</summary>
        public string Profile(WebHeaderCollection headers)
        {
            return AuthServer.ReadUserProfile(Server.BaseUrl, headers);
        }

        /// <summary>
        /// A token call answered 401 or higher pauses token calls in every client of the process
        /// for minutes; each test starts without that pause.
        /// </summary>
        private static void ClearRefreshPause()
        {
            typeof(AuthorizationClient).GetField("LastOAuthCallStatusCode", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, HttpStatusCode.OK);
        }

        public void Dispose()
        {
            Server.Stop();
            for (int slot = 0; slot <= 4; slot++)
            {
                NewClient(slot).DeleteAllData();
            }
            mLeftovers.Dispose();
            ClearRefreshPause();
            Thread.CurrentThread.CurrentCulture = mCulture;
        }
    }
}
