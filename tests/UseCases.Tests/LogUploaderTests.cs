using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using InsideQuicken;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using EvmeFen.Feedback;
using NativeHost;
using QInformationSender;
using Tests.Shared;
using Xunit;

namespace UseCases.Tests
{
    [Collection("CommonAppData")]
    public class LogUploaderTests : IDisposable
    {
        private static readonly string QuickenData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Quicken");
        private static readonly string ManagedLog = Path.Combine(QuickenData, "SendError", "DotNetLoger.log");

        private readonly bool madeQuickenData = !Directory.Exists(QuickenData);
        private readonly string errorFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly HttpStandIn server = new HttpStandIn();

        public LogUploaderTests()
        {
            IoC.Register<IErrorReport>(typeof(IErrorReport).ToString(), new ErrorLog());
            IoC.Register<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth", new CAuthInterface());
        }

        public void Dispose()
        {
            server.Dispose();
            NativeHostState.Reset();
            if (Directory.Exists(errorFolder))
            {
                Directory.Delete(errorFolder, true);
            }
            IoC.Register<object>(typeof(IErrorReport).ToString(), null);
            if (madeQuickenData && Directory.Exists(QuickenData))
            {
                Directory.Delete(QuickenData, true);
            }
            else
            {
                File.Delete(ManagedLog);
            }
        }

        [Fact]
        public void EachOnlineErrorIsCountedInTheErrorFileWhichStartsAgainAtTen()
        {
            Directory.CreateDirectory(errorFolder);
            string toolXml = Path.Combine(errorFolder, "CCLogToolXML.xml");
            string errorFile = Path.Combine(errorFolder, "CustomerCentralError.txt");
            File.WriteAllText(toolXml, "<FIINFO><FI TP_INSTITUTION_ID=\"1001\"><REFRESH_STATUS_CODE><code>105</code></REFRESH_STATUS_CODE></FI></FIINFO>");
            var parser = new FIInfoXMLParser();

            parser.UpdateCCErrorFile(toolXml);
            parser.UpdateCCErrorFile(toolXml);

            string text = File.ReadAllText(errorFile);
            Assert.StartsWith("Number of OSU errors =2\r\n", text);
            Assert.Equal(2, text.Split(new[] { "************** OSU at " }, StringSplitOptions.None).Length - 1);

            File.WriteAllText(errorFile, text.Replace("Number of OSU errors =2", "Number of OSU errors =10"));
            parser.UpdateCCErrorFile(toolXml);

            text = File.ReadAllText(errorFile);
            Assert.StartsWith("Number of OSU errors =1\r\n", text);
            Assert.Equal(1, text.Split(new[] { "************** OSU at " }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void LogsAreSentZippedUnderTheIncidentId()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ManagedLog));
            File.WriteAllText(ManagedLog, "managed log line");
            var collector = new QWInformationCollector { IncidentID = "123456-654321" };

            Assert.False(collector.ZipAndSend());
            Assert.Empty(server.Requests);

            NativeHostState.Set("CAuthInterface.GetINIValue.bullseyeURL.LogUploadTool.LogUploadAPIStagingURL", server.BaseUrl + "/logs");
            Assert.True(collector.ZipAndSend());

            HttpStandIn.Request sent = server.Requests.Single();
            Assert.Equal("/logs?incidentId=123456-654321", sent.PathAndQuery);
            using (var archive = new ZipArchive(new MemoryStream(sent.Body)))
            {
                Assert.Equal("managed log line", new StreamReader(archive.GetEntry("DotNetLoger.log").Open()).ReadToEnd());
            }
        }
    }
}
