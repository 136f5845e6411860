using System;
using System.Collections;
using System.IO;
using System.Linq;
using WebHeaderCollection = System.Net.WebHeaderCollection;
using System.Reflection;
using CyroLix.Authentication;
using EvmeFen.Tests;
using EvmeFen.Zillow;
using Garmevo.Interface;
using Garmevo.Interface.Net;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Xunit;

namespace EvmeFen.Online.Tests
{
    /// <summary>
    /// The online features' service clients as the host runs them: the real web client, the sign-in
    /// services answering "connected, session valid", and the feature services on a stand-in at
    /// 127.0.0.1 (the Features settings' base URL and the sign-in base URL point at it).
    /// </summary>
    public class OnlineFeaturesTests : IDisposable
    {
        private static readonly Assembly Features = typeof(ZillowAddress).Assembly;
        private readonly ServiceStandIn service = new ServiceStandIn();
        private readonly string file = Path.GetTempFileName();

        public OnlineFeaturesTests()
        {
            IoC.Register("Garmevo.Interface.App.IBehaviorTracker", Plain<IBehaviorTracker>.Of((name, args) => null));
            IoC.Register(typeof(IErrorReport).ToString(), Plain<IErrorReport>.Of((name, args) => null));
            IoC.Register<IWebResponse>(typeof(IWebResponse).ToString(), new WebResponse());
            IoC.Register("CyroLix.Authentication.IAuthenticationServices", Plain<IAuthenticationServices>.Of((name, args) =>
            {
                if (name == "RequestAuthHeadersManaged")
                {
                    args[0] = new WebHeaderCollection { { "Authorization", "Bearer t" } };
                }
                return name == "GetIUSServerBaseURL" ? service.BaseUrl : name == "IsConnectedToInternet" ? (object)true : null;
            }));
            IoC.Register("CyroLix.Authentication.IOAuthServices", Plain<IOAuthServices>.Of((name, args) =>
                name == "IsSessionValid" ? true : name == "GetAllHeaderTokens" ? (object)new[] { "Authorization: Bearer t" } : null));
            object settings = Features.GetType("EvmeFen.Properties.Features").GetProperty("Default").GetValue(null);
            settings.GetType().GetProperty("Item", new[] { typeof(string) }).SetValue(settings, service.BaseUrl, new object[] { "ServiceBaseURL" });
        }

        public void Dispose()
        {
            service.Dispose();
            File.Delete(file);
        }

        private static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method).Invoke(target, args);
        }

        [Fact]
        public void DocumentUploadReturnsTheStoredAddressAndKeepsItsIdAndFailsEmpty()
        {
            object upload = Activator.CreateInstance(Features.GetType("EvmeFen.DocumentUploadHandler.DocumentUploadRestClientService"), true);
            object logo = Enum.Parse(Features.GetType("EvmeFen.DocumentUploadHandler.RequestObjects.eDocumentType"), "LOGO");
            Call(upload, "SetFileName", "sign.jpeg");
            service.Answer("/documents?documentType=LOGO&description=Rent%20Receipt%20Signature&fileName=sign.jpeg",
                "{\"documentId\":\"doc-7\",\"url\":\"https://files.example/doc-7\"}");

            Assert.Equal("https://files.example/doc-7", Call(upload, "UploadDocument", file, logo, "Rent Receipt Signature"));
            Assert.Equal("doc-7", Call(upload, "GetDocumentID"));
            Assert.Equal("POST /documents?documentType=LOGO&description=Rent%20Receipt%20Signature&fileName=sign.jpeg", service.Requests.Single());

            Assert.Equal(string.Empty, Call(upload, "UploadDocument", file, logo, "other"));
        }

        [Fact]
        public void AddressLookupAsksForTheStreetAndReadsTheMatchesOrNoneOnFailure()
        {
            var address = new ZillowAddress { Street = "1 Main St", City = "Springfield", State = "IL", Zipcode = "62701" };
            string query = "/realestate/assets/search?query=(line1==%20%221%2bMain%2bSt%22,%20city==%20%22Springfield%22,%20state==%22IL%22,%20zipCode==%20%2262701%22)&limit=5";
            service.Answer(query, "{\"resources\":[{\"line1\":\"1 Main St\",\"city\":\"Springfield\",\"state\":\"IL\",\"zipCode\":\"62701\"}]}");
            object client = Activator.CreateInstance(Features.GetType("EvmeFen.Zillow.RestClient.ZillowRestClient"), true);

            var found = ((IEnumerable)Call(client, "QueryZillow", address)).Cast<ZillowAddress>().ToList();

            Assert.Equal("Springfield", found.Single().City);
            Assert.Equal("1 Main St", found.Single().Street);
            address.Street = "2 Side St";
            Assert.Empty((IEnumerable)Call(client, "QueryZillow", address));
        }
    }
}
