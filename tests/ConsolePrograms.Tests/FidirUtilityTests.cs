using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace ConsolePrograms.Tests
{
    [Collection("CommonAppData")]
    public class FidirUtilityTests
    {
        [Theory]
        [InlineData(false, "/qw2800/data/xmlonline.zip", "", "us list")]
        [InlineData(true, "/qw2800-can/data/xmlonline.zip", "Can/", "ca list")]   // [Country] CA=1
        public async Task DownloadsTheFiDirectoryZipAndInstallsItsFilesInBanklist(bool canada, string urlPath, string edition, string fidir)
        {
            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            bool madeLocal = !Directory.Exists(local);
            Directory.CreateDirectory(local);
            var server = new TcpListener(IPAddress.Loopback, 80);
            server.Start();
            try
            {
                using (var program = new Installed("FidirUtility.exe"))
                using (var data = new AppDataScope("Quicken"))
                {
                    string banklist = edition + "Inet/Common/Localweb/Banklist/";
                    data.Write(banklist + "fidirsettings.ini", "[Settings]");
                    Directory.CreateDirectory(data[banklist + "2019"]);
                    if (canada) data.Write("Config/QUICKEN.INI", "[Country]\r\nCA=1\r\n");
                    Task<string> served = Task.Run(() => ServeOnce(server, Zip()));

                    program.RunWithHostAtLoopback("download.fidir.example");

                    Assert.Same(served, await Task.WhenAny(served, Task.Delay(5000)));
                    Assert.Equal(urlPath, await served);
                    Assert.Equal("<blueprint/>", File.ReadAllText(data[banklist + "fiblueprint.xml"]));
                    Assert.Equal(fidir, File.ReadAllText(data[banklist + "2019/fidir.txt"]));
                    Assert.False(File.Exists(data[banklist + "fidirsettings.ini"]));
                    Assert.False(File.Exists(Path.Combine(local, "fidir.zip")) || Directory.Exists(Path.Combine(local, "Fidir")));
                }
            }
            finally
            {
                server.Stop();
                if (madeLocal) Directory.Delete(local, true);
            }
        }

        private static byte[] Zip()
        {
            var bytes = new MemoryStream();
            using (var zip = new ZipArchive(bytes, ZipArchiveMode.Create))
                foreach (var file in new[] { ("fiblueprint.xml", "<blueprint/>"), ("fidir.txt", "us list"), ("fidir-c.txt", "ca list") })
                    using (var writer = new StreamWriter(zip.CreateEntry(file.Item1).Open()))
                        writer.Write(file.Item2);
            return bytes.ToArray();
        }

        /// <summary>The stand-in download server: answers one GET with the zip and returns the path asked for.</summary>
        private static string ServeOnce(TcpListener server, byte[] zip)
        {
            using (TcpClient client = server.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string path = reader.ReadLine().Split(' ')[1];
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/zip\r\nContent-Length: "
                    + zip.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(zip, 0, zip.Length);
                return path;
            }
        }
    }
}
