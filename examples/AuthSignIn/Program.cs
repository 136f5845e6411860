// Example: signs in through the stand-in authorization server with an authorization code, gets the
// auth headers, refreshes and revokes, driving FENVARIO.Authorization the way the services layer
// (023's OAuth2Service) does. The client's server URLs and credentials come from its configuration
// (ConfigInfo, read from GarmevoConfigURL.ini beside this program), pointed here at the stand-in.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using FENVARIO.Authorization;
using Garmevo.Capabilities.GarmevoConfig;
using Garmevo.Interface.GarmevoConfig;
using Garmevo.Interface.IniReader;
using Stubs.AuthServer;

namespace AuthSignIn
{
    internal static class Program
    {
        private static void Main()
        {
            // Each request names the user's country, so the culture needs a region (Mono under LANG=C has none).
            if (CultureInfo.CurrentCulture.Name.Length == 0)
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            using (var server = new AuthServer())
            {
                server.Start();
                const string clientId = "example-client";
                string clientSecret = Guid.NewGuid().ToString("N");
                server.RegisterClient(clientId, clientSecret);
                Console.WriteLine("Stand-in authorization server: " + server.BaseUrl);

                var config = new IniParser(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GarmevoConfigURL.FileName));
                config.Write("FENVARIO_BaseServerURL", server.BaseUrl.AbsoluteUri, "GarmevoConfigURL");
                config.Write("QCS_BaseServerURL", server.BaseUrl.AbsoluteUri, "GarmevoConfigURL");
                config.Write("client_id", clientId, "GarmevoConfigURL");
                config.Write("client_secret", clientSecret, "GarmevoConfigURL");

                Uri authorizationServer = new Uri(ConfigInfo.Instance.GetFENVARIOBaseURL());
                Uri identityService = new Uri(ConfigInfo.Instance.GetQCSBaseURL());
                var client = new AuthorizationClient(new QuickenAuthorizationData
                {
                    dataStorageScope = DataStorageScope.User,
                    authorizationServerBaseUrl = authorizationServer,
                    redirectURL = new Uri(authorizationServer, "oauth2/redirect"),
                    IUSRedirectURL = identityService,
                    appToken = "AuthSignIn-example",
                    offeringId = "AuthSignIn-example",
                    authorizedIdentitySlot = 0,
                    ClientId = ConfigInfo.Instance.GetClientID(),
                    ClientSecret = ConfigInfo.Instance.GetClientSecret()
                });
                client.DeleteAllData();
                Console.WriteLine("State: " + client.AuthorizationState);

                // The user signs in on the web page, which redirects back with a code.
                Uri signInPage = client.CreateWebSignInRequest(new Uri(authorizationServer, AuthServer.SignInPath), client.RedirectUrl, null, null);
                Console.WriteLine("Sign-in page: " + signInPage);
                Uri redirect = AuthServer.SignInOnPage(signInPage, "example.user");
                Console.WriteLine("Redirected to: " + redirect);
                client.SignInWithWebAuthorizationResponse(redirect, identityService);

                WebHeaderCollection headers;
                Console.WriteLine("CheckAuthorization: " + client.CheckAuthorization(out headers));
                Console.WriteLine("  Authorization: " + headers["Authorization"]);
                string username = AuthServer.ReadUserProfile(identityService, headers);
                client.SetUserName(username);
                Console.WriteLine("  identity service: " + username);

                Console.WriteLine("RefreshAccessToken: " + client.RefreshAccessToken());
                headers = client.WebRequestAuthorizationHeaders;
                Console.WriteLine("  Authorization: " + headers["Authorization"]);
                Console.WriteLine("  identity service: " + AuthServer.ReadUserProfile(identityService, headers));

                client.SignOut();
                Console.WriteLine("SignOut: state " + client.AuthorizationState + ", user " + client.Username);
                Console.WriteLine("  identity service with the revoked header: " + AuthServer.ReadUserProfile(identityService, headers));
                client.DeleteAllData();
            }
        }
    }
}
