using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using CyroLix.Authentication.Resources.Strings;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace QInformationSender
{
    /// <summary>
    /// Gathers the program's log files for a support agent: the host collects them, the window
    /// shows each one on request, and ZipAndSend packs them into one zip and uploads it under the
    /// agent's incident ID.
    /// </summary>
    public class QWInformationCollector
    {
        /// <summary>
        /// The logs in the order the window lists them; the host collects them into the log
        /// folder, except the managed log, which the shell writes itself.
        /// </summary>
        private static readonly string[] LogFileNames =
        {
            "FiInfo.txt", "conn.log", "oldconn.log", "ofx.log", "oldofx.log", "CloudSyncLogs", "oldCloudSyncLogs", "DotNetLoger.log"
        };

        private const int DotNetLogIndex = 7;

        private readonly string[] contents = new string[LogFileNames.Length];

        public string IncidentID { get; set; }

        public string FiInfo { get { return contents[0]; } }
        public string ConnLog { get { return contents[1]; } }
        public string OldConnLog { get { return contents[2]; } }
        public string OfxLog { get { return contents[3]; } }
        public string OldOfxLog { get { return contents[4]; } }
        public string CloudSyncLog { get { return contents[5]; } }
        public string OldCloudSyncLog { get { return contents[6]; } }
        public string DotNetLoger { get { return contents[DotNetLogIndex]; } }

        /// <summary>
        /// Where the host puts the logs it collects.
        /// </summary>
        public static string CollectedLogFolder
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Quicken\\Log\\Feedback\\"; }
        }

        /// <summary>
        /// Where the shell writes its managed log (DotNetLoger.log).
        /// </summary>
        public static string ManagedLogFolder
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Quicken\\SendError\\"; }
        }

        /// <summary>
        /// Asks the host to collect its current logs into the log folder.
        /// </summary>
        public void StartProcessing()
        {
            try
            {
                IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager").CollectLogs();
            }
            catch (Exception ex)
            {
                LogError("QWInformationCollector::StartProcessing - " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the log at index (the window's order) into its property; a missing log reads as
        /// an empty string, and a log that is a folder reads as its files one after another.
        /// </summary>
        public void GetLogFileContents(int index)
        {
            if (index < 0 || index >= LogFileNames.Length)
            {
                return;
            }
            var text = new StringBuilder();
            try
            {
                string path = GetLogPath(index);
                if (Directory.Exists(path))
                {
                    foreach (string file in Directory.GetFiles(path))
                    {
                        text.AppendLine(File.ReadAllText(file));
                    }
                }
                else if (File.Exists(path))
                {
                    text.Append(File.ReadAllText(path));
                }
            }
            catch (Exception ex)
            {
                LogError("QWInformationCollector::GetLogFileContents - " + ex.Message);
            }
            contents[index] = text.ToString();
        }

        /// <summary>
        /// Packs every log that exists into one zip and uploads it to the log upload address (the
        /// log upload tool's INI key) with IncidentID. True only when the server accepted the
        /// package; false as well when no upload address or incident ID is set.
        /// </summary>
        public bool ZipAndSend()
        {
            string uploadUrl = IoC.Resolve<IAuth>("Intuit.Dalvevik.Quicken.Interface.Auth.IAuth").GetINIValue(AuthenticationResources.INI_File_BullseyeURL,
                                                    AuthenticationResources.INI_SectionLogUploadTool,
                                                    AuthenticationResources.INI_KeyMintLogUploadAPIStagingURL);
            if (string.IsNullOrEmpty(uploadUrl) || string.IsNullOrEmpty(IncidentID))
            {
                return false;
            }

            string zipPath = Path.Combine(Path.GetTempPath(), IncidentID + ".zip");
            try
            {
                if (File.Exists(zipPath))
                {
                    File.Delete(zipPath);
                }
                using (ZipArchive archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
                {
                    for (int i = 0; i < LogFileNames.Length; i++)
                    {
                        string path = GetLogPath(i);
                        if (Directory.Exists(path))
                        {
                            foreach (string file in Directory.GetFiles(path))
                            {
                                archive.CreateEntryFromFile(file, LogFileNames[i] + "/" + Path.GetFileName(file));
                            }
                        }
                        else if (File.Exists(path))
                        {
                            archive.CreateEntryFromFile(path, LogFileNames[i]);
                        }
                    }
                }

                var request = (HttpWebRequest)WebRequest.Create(uploadUrl + "?incidentId=" + Uri.EscapeDataString(IncidentID));
                request.Method = "POST";
                request.ContentType = "application/zip";
                byte[] package = File.ReadAllBytes(zipPath);
                request.ContentLength = package.Length;
                using (Stream body = request.GetRequestStream())
                {
                    body.Write(package, 0, package.Length);
                }
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    return (int)response.StatusCode >= 200 && (int)response.StatusCode < 300;
                }
            }
            catch (Exception ex)
            {
                LogError("QWInformationCollector::ZipAndSend - " + ex.Message);
                return false;
            }
            finally
            {
                if (File.Exists(zipPath))
                {
                    File.Delete(zipPath);
                }
            }
        }

        private static string GetLogPath(int index)
        {
            return (index == DotNetLogIndex ? ManagedLogFolder : CollectedLogFolder) + LogFileNames[index];
        }

        private static void LogError(string message)
        {
            IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString()).LogData(message, logType.Error);
        }
    }
}
