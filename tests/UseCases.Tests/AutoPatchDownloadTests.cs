using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Garmevo.Interface.App;
using InsideQuicken;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using NativeHost;
using Tests.Shared;
using Xunit;
using IAuth = Intuit.Dalvevik.Quicken.Interface.App.IAuth;

namespace UseCases.Tests
{
    /// <summary>
    /// The host asks for the financial-institution directory; the file comes from a stand-in on
    /// 127.0.0.1 into the Banklist folder under CommonApplicationData (/usr/share under Mono).
    /// </summary>
    [Collection("CommonAppData")]
    public class AutoPatchDownloadTests : IDisposable
    {
        private static readonly string GarmevoData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Garmevo");
        private static readonly string Banklist = Path.Combine(GarmevoData, "Inet", "Common", "Localweb", "Banklist");

        private readonly bool madeGarmevoData = !Directory.Exists(GarmevoData);
        private readonly HttpStandIn server = new HttpStandIn();
        private readonly string download = Path.GetTempFileName();

        public AutoPatchDownloadTests()
        {
            NativeHostState.Reset();
            NativeHostState.Set("CAuthInterface.GetCountryName", "us");
            IoC.Register<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth", new CAuthInterface());
            IoC.Register<IErrorReport>(typeof(IErrorReport).ToString(), new ErrorLog());
            Directory.CreateDirectory(Banklist);
        }

        public void Dispose()
        {
            server.Dispose();
            File.Delete(download);
            IoC.Register<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth", null);
            IoC.Register<IErrorReport>(typeof(IErrorReport).ToString(), null);
            NativeHostState.Reset();
            if (madeGarmevoData)
            {
                Directory.Delete(GarmevoData, true);
            }
            else
            {
                File.Delete(Path.Combine(Banklist, "fidirsettings.ini"));
                foreach (string folder in Directory.GetDirectories(Banklist, "UNZIP*"))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        private static byte[] Zip(string name, string text)
        {
            using (var memory = new MemoryStream())
            {
                using (var archive = new ZipArchive(memory, ZipArchiveMode.Create))
                using (var writer = new StreamWriter(archive.CreateEntry(name).Open()))
                {
                    writer.Write(text);
                }
                return memory.ToArray();
            }
        }

        [Fact]
        public void DirectoryIsDownloadedUnpackedAndFetchedAgainOnlyWhenChanged()
        {
            server.Answer = request =>
            {
                var reply = new HttpStandIn.Reply { Body = Zip("fidir.txt", "1001|First Bank") };
                reply.Headers["ETag"] = "\"v1\"";
                reply.Headers["Last-Modified"] = "Tue, 01 Dec 2026 10:00:00 GMT";
                if (request.Headers["If-None-Match"] == "\"v1\"")
                {
                    reply.Status = 304;
                    reply.Body = new byte[0];
                }
                return reply;
            };
            var args = new AutoPatchFileDownloaderArgs { FileURL = server.BaseUrl + "/fidir/fidir.zip", FileStorePath = download };

            AutoPatchFileDownloader.AutoPatchFileDownloader.DownloadFile(args);

            Assert.True(args.Result);
            Assert.StartsWith("UNZIP", args.UnZipFolder);
            Assert.Equal("1001|First Bank", File.ReadAllText(Path.Combine(Banklist, args.UnZipFolder, "fidir.txt")));
            Assert.Contains("\"v1\"", File.ReadAllText(Path.Combine(Banklist, "fidirsettings.ini")));

            var again = new AutoPatchFileDownloaderArgs { FileURL = args.FileURL, FileStorePath = download };
            AutoPatchFileDownloader.AutoPatchFileDownloader.DownloadFile(again);

            Assert.False(again.Result);
            Assert.Equal("", again.UnZipFolder);
            Assert.Equal("\"v1\"", server.Requests.Last().Headers["If-None-Match"]);
        }

        [Fact]
        public void ShorterDownloadOverALongerOldFileIsUnpacked()
        {
            // An older, longer download is still at the path.
            File.WriteAllBytes(download, Zip("banks.txt", string.Join("\r\n", Enumerable.Range(1000, 200).Select(n => n + "|Bank " + n))));
            server.Answer = request => new HttpStandIn.Reply { Body = Zip("fidir.txt", "1001|First Bank") };
            var args = new AutoPatchFileDownloaderArgs { FileURL = server.BaseUrl + "/fidir/fidir.zip", FileStorePath = download };

            AutoPatchFileDownloader.AutoPatchFileDownloader.DownloadFile(args);

            Assert.True(args.Result);
            Assert.Equal("1001|First Bank", File.ReadAllText(Path.Combine(Banklist, args.UnZipFolder, "fidir.txt")));
        }

        [Fact]
        public void BodyThatIsNoZipSavesNoETag()
        {
            server.Answer = request =>
            {
                var reply = HttpStandIn.Reply.Text(200, "not a zip", "text/plain");
                reply.Headers["ETag"] = "\"v1\"";
                reply.Headers["Last-Modified"] = "Tue, 01 Dec 2026 10:00:00 GMT";
                return reply;
            };
            var args = new AutoPatchFileDownloaderArgs { FileURL = server.BaseUrl + "/fidir/fidir.zip", FileStorePath = download };

            AutoPatchFileDownloader.AutoPatchFileDownloader.DownloadFile(args);
            AutoPatchFileDownloader.AutoPatchFileDownloader.DownloadFile(args);

            Assert.False(args.Result);
            Assert.False(File.Exists(Path.Combine(Banklist, "fidirsettings.ini")));
            Assert.Null(server.Requests.Last().Headers["If-None-Match"]);
        }

        [Fact]
        public void ServerErrorSavesNothing()
        {
            server.Answer = request => new HttpStandIn.Reply { Status = 500, Body = Encoding.UTF8.GetBytes("down") };
            var args = new AutoPatchFileDownloaderArgs { FileURL = server.BaseUrl + "/fidir/fidir.zip", FileStorePath = download };

            AutoPatchFileDownloader.AutoPatchFileDownloader.DownloadFile(args);

            Assert.False(args.Result);
            Assert.False(File.Exists(Path.Combine(Banklist, "fidirsettings.ini")));
        }
    }
}
