/*
 * Downloads two kinds of files over HTTP. The bank-list archive is fetched with a conditional GET
 * that uses ETag and Last-Modified values kept in a settings INI under the common application data
 * folder. A 200 response is saved to the caller's path, extracted into a new uniquely named
 * folder, and its validators are written back for the next call. The contact INI is fetched from a
 * URL built from the patch version, release channel and subscription mode, cut down to one section
 * and saved. RuntimeConfigHelper downloads that contact file once per process and caches the
 * support-message settings parsed from it.
 */
using Garmevo;
using Garmevo.Interface;
using System;
using System.IO;
using System.Net;
using System.IO.Compression;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.IniReader;

namespace UseCases.AutoPatchFileDownloader
{
    public class AutoPatchFileDownloader
    {
        /// <summary>
        /// Relative to the common application data folder; DownloadContents only checks whether the
        /// StagePath key in its Patch section is blank, to choose between the stage host and the
        /// production host.
        /// </summary>
        private const string GarmevoINIPath = "\\Garmevo\\Config\\Garmevo.ini";
        //New facilitibank file location
        private const string FidirINIPath = "\\Garmevo\\Inet\\Common\\Localweb\\Banklist\\fidirsettings.ini";
        /// <summary>
        /// The Can paths are used whenever the country name is not exactly "us", including when no
        /// auth service resolves.
        /// </summary>
        private const string FidirINIPathCan = "\\Garmevo\\Can\\Inet\\Common\\Localweb\\Banklist\\fidirsettings.ini";
        /// <summary>
        /// Each successful download is extracted into a new subfolder named "UNZIP" plus a GUID
        /// under this folder, so every call gets a fresh folder.
        /// </summary>
        private const string UNZIPDirectory = "\\Garmevo\\Inet\\Common\\Localweb\\Banklist\\";
        private const string UNZIPDirectoryCan = "\\Garmevo\\Can\\Inet\\Common\\Localweb\\Banklist\\";

        /// <summary>
        /// DownloadContents keeps the downloaded INI from the first [OIP] header, or from [Contact]
        /// when there is no [OIP], up to the first NotUsed after that point.
        /// </summary>
        private const string OIPSection = "[OIP]";
        private const string ContactSection = "[Contact]";
        private const string NotUsedKey = "NotUsed";

        /// <summary>
        /// Serves the host's download request: the file at FileURL is saved to FileStorePath and
        /// unpacked; Result tells whether a new file was saved and UnZipFolder names the folder it
        /// was unpacked into.
        /// </summary>
        public static void DownloadFile(AutoPatchFileDownloaderArgs eventArgs)
        {
            // Result is false on a 304 reply, when the settings file lacks either stored
            // validator, or on any error; UnZipFolder is then empty.
            string unzipFolder;
            eventArgs.Result = DownloadFidirFile(eventArgs, out unzipFolder);
            eventArgs.UnZipFolder = unzipFolder;
        }

        /// <summary>
        /// Acts only on a 200 response; any other status returns false with nothing written. It
        /// saves the body to FileStorePath, extracts it, and stores the ETag and Last-Modified
        /// headers in the settings INI at writeFilePath. unzipFolder receives the bare folder name,
        /// not a full path.
        /// </summary>
        private static bool WriteFidirFiles(HttpWebResponse response, AutoPatchFileDownloaderArgs eventArgs, string writeFilePath, out string unzipFolder)
        {
            bool ret = false;
            unzipFolder = string.Empty;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                string eTagHeader = response.Headers[HttpResponseHeader.ETag];
                string ifModifiedSinceheader = response.Headers[HttpResponseHeader.LastModified];
                // Create truncates any existing file, so no old bytes remain after the download.
                using (Stream file = File.Create(eventArgs.FileStorePath))
                using (Stream str = response.GetResponseStream())
                {
                    str.CopyTo(file);
                }
                response.Close();
                //unzip the contents
                string zippedServerFile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                var iAuth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                if (iAuth != null && iAuth.GetCountryName() == "us")
                {
                    zippedServerFile += UNZIPDirectory;
                }
                else
                {
                    zippedServerFile += UNZIPDirectoryCan;
                }
                // A new GUID per call keeps extractions from colliding: the folder is "UNZIP"
                // followed by the 36-character GUID text.
                var uniqueFolderName = Guid.NewGuid().ToString();
                var unzipFolderName = "UNZIP" + uniqueFolderName;
                zippedServerFile += unzipFolderName;
                // The archive was created just above, so this check normally passes; if it does
                // not, unzipFolder stays empty but true is still returned.
                if (File.Exists(eventArgs.FileStorePath))
                {
                    if (!Directory.Exists(zippedServerFile))
                    {
                        Directory.CreateDirectory(zippedServerFile);
                    }
                    // Decompress the new FI files.
                    ZipFile.ExtractToDirectory(eventArgs.FileStorePath, zippedServerFile);
                    unzipFolder = unzipFolderName;
                }
                // Both validators are required. If either header is missing, the settings file
                // isn't rewritten, so the next call keeps any validators stored earlier, or
                // downloads unconditionally again if the file never existed.
                if (!string.IsNullOrEmpty(eTagHeader) && !string.IsNullOrEmpty(ifModifiedSinceheader))
                {
                    // Creating the file empties it first, so only the two keys written below
                    // remain and no earlier settings survive.
                    using (var file = File.Create(writeFilePath)) { };
                    var parser = new IniParser(writeFilePath);
                    parser.Write("eTag", eTagHeader, "FIDIR");
                    parser.Write("ifModifiedSince", ifModifiedSinceheader, "FIDIR");
                }
                // True means a 200 body was saved, whether or not validators were stored.
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// Picks the request from the settings INI. With no settings file, it sends a plain GET.
        /// With both eTag and ifModifiedSince stored, it sends a GET with If-None-Match and
        /// If-Modified-Since. If either value is missing, no request is sent and false is returned.
        /// </summary>
        public static bool DownloadFidirFile(AutoPatchFileDownloaderArgs eventArgs, out string unzipFolder)
        {
            bool ret = false;
            unzipFolder = string.Empty;
            try
            {
                //set up the Request
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(eventArgs.FileURL);
                request.Method = "GET";
                string eTagFromContentServer = string.Empty;
                string ifModifiedSinceFromContentServer = string.Empty;
                string fidirFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                var iAuth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                if (iAuth != null && iAuth.GetCountryName() == "us")
                {
                    fidirFilePath += FidirINIPath;
                }
                else
                {
                    fidirFilePath += FidirINIPathCan;
                }
                //check for fidirsettings file
                if (!File.Exists(fidirFilePath))
                {
                    //fidirsettings not found, download and get the headers and write fidirsettings file
                    ret = WriteFidirFiles((HttpWebResponse)request.GetResponse(), eventArgs, fidirFilePath, out unzipFolder);
                }
                else
                {
                    //fidirsettings found, get the headers and check for eTag and ifModifiedSince headers                  
                    var parser = new IniParser(fidirFilePath);
                    eTagFromContentServer = parser.Read("eTag", "FIDIR", "");
                    ifModifiedSinceFromContentServer = parser.Read("ifModifiedSince", "FIDIR", "");
                    if (!string.IsNullOrEmpty(eTagFromContentServer) && !string.IsNullOrEmpty(ifModifiedSinceFromContentServer))
                    {
                        request.Headers[HttpRequestHeader.IfNoneMatch] = eTagFromContentServer;
                        // Text that DateTime.Parse cannot read throws FormatException, which the
                        // general catch below logs.
                        DateTime ifModifiedSinceDt = DateTime.Parse(ifModifiedSinceFromContentServer);
                        request.IfModifiedSince = ifModifiedSinceDt;
                        ret = WriteFidirFiles((HttpWebResponse)request.GetResponse(), eventArgs, fidirFilePath, out unzipFolder);
                    }
                }
            }
            catch (WebException ex)
            {
                // HttpWebRequest reports a 304 Not Modified as a WebException, so an unchanged
                // file ends here and returns false without logging. Failures that carry no
                // response at all, such as a failed connection, are not logged either.
                if (ex.Response != null)
                {
                    using (var errorResponse = ex.Response as HttpWebResponse)
                    {
                        if (errorResponse.StatusCode == HttpStatusCode.NotModified)
                            return false;
                        IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString()).LogData("WebException - Error while downloading fidir: " + ex.ToString(), logType.Error);
                    }
                }
            }
            catch (IOException iOex)
            {
                IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString()).LogData("IOException - Error while downloading fidir: " + iOex.ToString(), logType.Error);
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString()).LogData("Exception - Error while downloading fidir: " + ex.ToString(), logType.Error);
            }

            return ret;
        }

        /// <summary>
        /// Writes the trimmed contact INI to FileStorePath. Any failure, including a missing
        /// section marker, is logged and leaves the target file as it was.
        /// </summary>
        public static void DownloadContents(AutoPatchFileDownloaderArgs eventArgs)
        {
            try
            {
                string iniAssetPatchVersion = "";
                // Get patch version
                var iAuth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                // The path is built as "qw" + patch version +
                // "/us/release/message/contact/contact.ini"; for a patch version P it is
                // "qwP/us/release/...". Without an auth service it stays "qw", and the iAuth calls
                // further down then throw into the catch.
                String queryString = "qw";
                if (iAuth != null)
                {
                    string iniPatchVersion = iAuth.GetPatchVersion();
                    iniAssetPatchVersion = iniPatchVersion;
                    queryString = queryString + iniPatchVersion + "/us/release/message/contact/contact.ini";
                }

                // Any non-blank StagePath value selects the stage host; the value itself is not
                // used in the URL.
                string stageURLPrefix = new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + GarmevoINIPath).Read("StagePath", "Patch", "");

                // Form URL
                if (string.IsNullOrWhiteSpace(stageURLPrefix))
                {
                    queryString = "https://download.vendor.example/windows/" + queryString;
                }
                else
                {
                    queryString = "https://download-stage.vendor.example/windows/" + queryString;

                }
                var skuName = iAuth.GetSkuName();

                int[] qwVer = iAuth.GetQWVersion();
                bool subscrMode = iAuth.IsSubscrMode();
                String release = "release";
                // For example, if element 1 is 2 and element 2 is 3 in subscription mode,
                // ".../us/release/..." becomes ".../us/beta/subscr/...". If element 2 is 0 in
                // subscription mode, it becomes ".../us/release/subscr/...". Otherwise the path
                // stays as built.
                if ((qwVer[1] == 2) && (qwVer[2] != 0))
                {
                    if (subscrMode)
                        queryString = queryString.Replace(release, "beta/subscr");
                    else
                        queryString = queryString.Replace(release, "beta");
                }
                else if (subscrMode)
                    queryString = queryString.Replace(release, "release/subscr");

                WebRequest client = WebRequest.Create(queryString);
                client.Credentials = CredentialCache.DefaultCredentials;

                // Get Response
                string strFileContents;
                // The whole body is read as text; no status is checked beyond what GetResponse
                // throws.
                using (StreamReader strHTML = new StreamReader(client.GetResponse().GetResponseStream()))
                {
                    strFileContents = strHTML.ReadToEnd();
                }

                //Get only OIP section from overall INI file content
                int oipSectionIndex = strFileContents.IndexOf(OIPSection, 0);
                if (oipSectionIndex == -1)
                {
                    oipSectionIndex = strFileContents.IndexOf(ContactSection, 0);
                }
                strFileContents = strFileContents.Remove(0, oipSectionIndex);
                
                int lineIndex = strFileContents.IndexOf(NotUsedKey, 0);
                strFileContents = strFileContents.Remove(lineIndex);

                //write file
                using (FileStream fs = new FileStream(eventArgs.FileStorePath, FileMode.Create))
                using (StreamWriter w = new StreamWriter(fs))
                {
                    w.Write(strFileContents);
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString()).LogData("Error while downloading support info: " + ex.ToString(), logType.Error);
            }
        }
    }
    /// <summary>
    /// Support-message settings; the defaults mean no message is shown until values are read from
    /// the contact INI.
    /// </summary>
    public class RuntimeConfigData
    {
        public RuntimeConfigData()
        {
            ShouldShowSupportMessage = false;
            SupportMessage = string.Empty;
            CustomSupportMessage = string.Empty;
        }
        public bool ShouldShowSupportMessage { get; set; }
        public string SupportMessage { get; set; }

        public string CustomSupportMessage { get; set; }
    }

    public static class RuntimeConfigHelper
    {
        /// <summary>
        /// Built on the first call and reused after that. It is assigned before the download
        /// starts, so a failed download leaves the defaults cached and later calls don't retry.
        /// </summary>
        private static RuntimeConfigData runtimeConfigData;
        private static string runtimeConfigINIFilePath;
        //ini file section and key names
        private const string ShowMessage = "ShowMessage";
        private const string Contact = "Contact";
        private const string Message = "Message";
        private const string CustomMessage = "CustomContactMessage";
        public static RuntimeConfigData GetRuntimeConfigData()
        {
            if (runtimeConfigData == null)
            {
                //first attempt, create data
                runtimeConfigData = new RuntimeConfigData();
                try
                {
                    // GetTempFileName creates an empty file, so the File.Exists check passes even
                    // when the download failed. The reads then return empty strings and
                    // ShouldShowSupportMessage stays false.
                    runtimeConfigINIFilePath = Path.GetTempFileName();
                    AutoPatchFileDownloader.DownloadContents(new AutoPatchFileDownloaderArgs() { FileStorePath = runtimeConfigINIFilePath });
                    if (File.Exists(runtimeConfigINIFilePath))
                    {
                        //ini found. Parse and get the values.
                        var runtimeConfigINIContents = new IniParser(runtimeConfigINIFilePath);
                        // bool.TryParse accepts "true" or "false" in any letter case; any other
                        // text, or a missing key, yields false.
                        bool.TryParse(runtimeConfigINIContents.Read(ShowMessage, Contact, ""), out bool showMsgBool);
                        runtimeConfigData.ShouldShowSupportMessage = showMsgBool;
                        // The message texts are read only when the flag is true, so otherwise they
                        // stay empty.
                        if (runtimeConfigData.ShouldShowSupportMessage)
                        {
                            runtimeConfigData.SupportMessage = runtimeConfigINIContents.Read(Message, Contact, "");
                            runtimeConfigData.CustomSupportMessage = runtimeConfigINIContents.Read(CustomMessage, Contact, "");
                        }
                    }
                }
                catch (Exception ex)
                {
                    IoC.Resolve<IErrorReport>(typeof(IErrorReport).ToString()).LogData("Error while reading support info: " + ex?.ToString(), logType.Error);
                }
            }
            return runtimeConfigData;
        }
    }
}
