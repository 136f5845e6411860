using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using FENVARIO.Authorization;
using Garmevo.Interface.App;
using Garmevo.Interface.Net;
using InsideQuicken;
using NativeHost;
using IAuth = Intuit.Dalvevik.Quicken.Interface.App.IAuth;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;
using Stubs.AuthServer;
using Tests.Shared;
using Xunit;

// The services keep process-wide state (IoC, endpoint singletons, the token store): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Services.Tests
{
    /// <summary>
    /// What the program sets up before the services run, pointed at stand-ins on 127.0.0.1: the
    /// URL settings (GarmevoConfigURL.ini beside the tests, AuthSettings), the host's interfaces in
    /// IoC (the native host stand-in's IAuth; an app manager and error report that answer plainly),
    /// the web client and AuthenticationServices. The servers start once per run; each test starts
    /// signed out, with the stand-ins answering unpaid, and ends without the token store, trace log
    /// and analytics cache it made.
    /// </summary>
    internal sealed class ServicesFixture : IDisposable
    {
        public const string User = "alice";
        private const string AuthKey = "Intuit.Dalvevik.Quicken.Interface.Auth.IAuth";
        private static readonly object sync = new object();
        private static AuthServer authServer;
        private static ServiceStandIn services;
        private readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        private readonly SignInLeftovers leftovers = new SignInLeftovers();
        private readonly MadeFolder cache = new MadeFolder(Environment.SpecialFolder.ApplicationData, "Quicken/Data/UsageSummary/Tracking");

        public ServicesFixture()
        {
            lock (sync)
            {
                if (authServer == null)
                {
                    authServer = new AuthServer();
                    authServer.RegisterClient("test-client", "test-secret");
                    authServer.Start();
                    services = new ServiceStandIn(authServer.BaseUrl);
                    AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
                    {
                        services.Dispose();
                        authServer.Stop();
                    };
                    File.WriteAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GarmevoConfigURL.ini"), new[]
                    {
                        "[GarmevoConfigURL]",
                        "QCS_BaseServerURL=" + services.BaseUrl,
                        "FENVARIO_BaseServerURL=" + authServer.BaseUrl.AbsoluteUri,
                        "SignUrl=" + authServer.BaseUrl.AbsoluteUri,
                        "QCS_DataPlatformURL=" + services.BaseUrl + "/dataplatform",
                        "QCS_DataPlatformInternalURL=" + services.BaseUrl + "/dataplatform",
                        "client_id=test-client",
                        "client_secret=test-secret",
                    });
                }
            }

            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            AuthSettings.Default["KeyAuthServerRedirectURL"] = "redirect";
            AuthSettings.Default["AppToken_US"] = "services-tests";
            AuthSettings.Default["IUS_GarmevoOfferingID_US"] = "test-offering";
            AuthSettings.Default["InternetCheckHost"] = "localhost";
            AuthSettings.Default["IUS_AppTokenURL"] = "/" + AuthServer.AppTokenPath;
            services.Reset();
            ClearRefreshPause();
            NativeHostState.Reset();
            NativeHostState.Set("CAuthInterface.GetAuthUserName", User);
            NativeHostState.Set("CAuthInterface.IsUserSignedup", true);
            NativeHostState.Set("CAuthInterface.GetCountryName", "us");

            IoC.Register<IAuth>(AuthKey, new CAuthInterface());
            IoC.Register("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager", Plain<IQWAppManager>.Of((name, args) => name == "CheckForCanMakeQCSCalls" || name == "IsDataSetValid" ? (object)true : name == "GetSubscriptionInfo" ? new SubscriptionInfoArgs() : null));
            IoC.Register(typeof(IErrorReport).ToString(), Plain<IErrorReport>.Of((name, args) => null));
            IoC.Register<IWebResponse>(typeof(IWebResponse).ToString(), new Garmevo.Interface.Net.WebResponse());
            AuthService = IoC.Register<IAuthenticationServices>("Intuit.Dalvevik.Services.Authentication.IAuthenticationServices", new AuthenticationServices());
            SignOutEverySlot();
        }

        public AuthServer AuthServer { get { return authServer; } }

        public ServiceStandIn Services { get { return services; } }

        public IAuthenticationServices AuthService { get; private set; }

        /// <summary>The OAuth service the last OAuthVersion set registered.</summary>
        public IOAuthServices OAuth
        {
            get { return IoC.Resolve<IOAuthServices>("Intuit.Dalvevik.Services.Authentication.IOAuthServices"); }
        }

        /// <summary>
        /// The sign-in the program runs: the user signs in on the web page the service asked for,
        /// the code is traded for tokens, and the user's details are read.
        /// </summary>
        public SignUpResponse SignIn(string username = User)
        {
            AuthService.OAuthVersion = AuthenticationServices.OAuthAPIVersion.OAuthVersion2;
            Uri page = new Uri(OAuth.CreateWebSignInRequest(new Uri(authServer.BaseUrl, AuthServer.SignInPath).AbsoluteUri));
            SignUpResponse response = OAuth.SignInWithWebAuthorizationResponse(AuthServer.SignInOnPage(page, username), authServer.BaseUrl);
            string name, phone;
            AuthService.GetQCSUserDetails(out name, out phone);
            return response;
        }

        private void SignOutEverySlot()
        {
            for (int slot = 0; slot <= 4; slot++)
            {
                new AuthorizationClient(new QuickenAuthorizationData
                {
                    dataStorageScope = DataStorageScope.User,
                    authorizationServerBaseUrl = authServer.BaseUrl,
                    redirectURL = new Uri(authServer.BaseUrl, "redirect"),
                    IUSRedirectURL = new Uri(services.BaseUrl),
                    appToken = "services-tests",
                    offeringId = "test-offering",
                    authorizedIdentitySlot = slot,
                    ClientId = "test-client",
                    ClientSecret = "test-secret"
                }).DeleteAllData();
            }
        }

        /// <summary>A token call answered 401 or higher pauses the client's token calls for minutes.</summary>
        private static void ClearRefreshPause()
        {
            typeof(AuthorizationClient).GetField("LastOAuthCallStatusCode", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, HttpStatusCode.OK);
        }

        public void Dispose()
        {
            SignOutEverySlot();
            leftovers.Dispose();
            cache.Dispose();
            ClearRefreshPause();
            NativeHostState.Reset();
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}
