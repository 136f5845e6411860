using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CyroLix.Authentication;
using EvmeFen.Common.RestClient;
using Garmevo.Interface;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Services.Authentication;
using Stubs.AuthServer;
using Tests.Shared;

namespace EvmeFen.Tests
{
    /// <summary>
    /// The user signed in as the program signs in: 023's AuthenticationServices and the
    /// OAuth2Service it makes, against the authorization server stand-in (stubs/AuthServer) on
    /// 127.0.0.1. GarmevoConfigURL.ini beside the tests points the sign-in there and the QCS base
    /// URL (and the further lines given) at the test's stand-in, as do the Features settings' base
    /// URL; the host's IAuth answers the signed-up user, else from the test's function. The token
    /// store and trace log the sign-in makes are removed at the end.
    /// </summary>
    internal sealed class SignedIn : IDisposable
    {
        private static readonly AuthServer server = StartServer();
        private readonly SignInLeftovers leftovers = new SignInLeftovers();
        private readonly CultureInfo culture = CultureInfo.CurrentCulture;

        public SignedIn(string baseUrl, Func<string, object> host = null, params string[] config)
        {
            File.WriteAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GarmevoConfigURL.ini"), new[]
            {
                "[GarmevoConfigURL]", "QCS_BaseServerURL=" + baseUrl, "FENVARIO_BaseServerURL=" + server.BaseUrl.AbsoluteUri,
                "client_id=test-client", "client_secret=test-secret"
            }.Concat(config));
            SetFeature("ServiceBaseURL", baseUrl);
            // The sign-in client names the user's region, which the invariant culture has not.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            AuthSettings.Default["KeyAuthServerRedirectURL"] = "redirect";
            AuthSettings.Default["AppToken_US"] = "feature-tests";
            AuthSettings.Default["IUS_GarmevoOfferingID_US"] = "test-offering";
            AuthSettings.Default["InternetCheckHost"] = "localhost";
            IoC.Register("Garmevo.Interface.Auth.IAuth", Plain<IAuth>.Of((name, args) =>
                name == "GetAuthUserName" ? "alice" : name == "IsUserSignedup" ? (object)true : host?.Invoke(name)));
            IoC.Register("Garmevo.Interface.App.ICQWAppManager", Plain<IQWAppManager>.Of((name, args) => null));
            IoC.Register(typeof(IErrorReport).ToString(), Plain<IErrorReport>.Of((name, args) => null));
            IoC.Register<IWebResponse>(typeof(IWebResponse).ToString(), new WebResponse());
            IoC.Register<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices", new AuthenticationServices())
                .OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthVersion2;
            var oAuth = IoC.Resolve<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
            Uri page = new Uri(oAuth.CreateWebSignInRequest(new Uri(server.BaseUrl, AuthServer.SignInPath).AbsoluteUri));
            oAuth.SignInWithWebAuthorizationResponse(AuthServer.SignInOnPage(page, "alice"), server.BaseUrl);
        }

        public static void SetFeature(string name, string value)
        {
            object settings = typeof(RestClientServiceHelper).Assembly.GetType("EvmeFen.Properties.Features").GetProperty("Default").GetValue(null);
            settings.GetType().GetProperty("Item", new[] { typeof(string) }).SetValue(settings, value, new object[] { name });
        }

        private static AuthServer StartServer()
        {
            var started = new AuthServer();
            started.RegisterClient("test-client", "test-secret");
            started.Start();
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => started.Stop();
            return started;
        }

        public void Dispose()
        {
            leftovers.Dispose();
            CultureInfo.CurrentCulture = culture;
        }
    }
}
