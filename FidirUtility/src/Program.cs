/*
 * Downloads a zip archive into the current user's local application data folder, extracts it,
 * copies two extracted files into fixed locations under the machine-wide common application data
 * folder, then deletes the archive, the extracted folder and a settings INI file. Main fixes the
 * order, since each step reads what the previous one left on disk. The copy steps do nothing when
 * their source file is absent. A static flag, read once from a config INI, selects the Canadian
 * URL, destination paths and source file name.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;

namespace FidirUtility
{
    class Program
    {
        /// <summary>
        /// Root folder for the zip and the extracted Fidir folder, shared by the download, unzip,
        /// copy and cleanup steps.
        /// </summary>
        private static string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        private static string commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        /// <summary>
        /// Evaluated once when the class is initialized, before Main runs, so every method sees the
        /// same answer.
        /// </summary>
        private static bool isCA = Program.IsCA();
        /// <summary>
        /// These paths begin with a backslash because they are appended directly to commonAppData.
        /// </summary>
        private const string FidirINIPath = @"\Quicken\Inet\Common\Localweb\Banklist\fidirsettings.ini";
        private const string FidirINIPathCan = @"\Quicken\Can\Inet\Common\Localweb\Banklist\fidirsettings.ini";
        private const string FiBluePrintPath = @"\Quicken\Inet\Common\Localweb\Banklist\fiblueprint.xml";
        private const string FiBluePrintPathCan = @"\Quicken\Can\Inet\Common\Localweb\Banklist\fiblueprint.xml";
        private const string FiDirPath = @"\Quicken\Inet\Common\Localweb\Banklist\2019\fidir.txt";
        private const string FiDirPathCan = @"\Quicken\Can\Inet\Common\Localweb\Banklist\2019\fidir.txt";

        [System.Runtime.InteropServices.DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string Section, string Key, string Default, System.Text.StringBuilder RetVal, int Size, string FilePath);

        /// <summary>
        /// Checks if current user is a Canadian user or not
        /// </summary>
        /// <returns></returns>
        public static bool IsCA()
        {
            bool isCA = false;
            System.Text.StringBuilder defaultReturnBuf = new System.Text.StringBuilder(10);
            string configFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            configFile = configFile + @"\Quicken\Config\QUICKEN.INI";
            // If the file, section or key is missing, the default "0" is returned, so the user
            // counts as Canadian only when the stored value is exactly "1".
            Program.GetPrivateProfileString("Country", "CA", "0", defaultReturnBuf, 255, configFile);
            if (defaultReturnBuf.ToString() == "1")
            {
                isCA = true;
            }

            return isCA;
        }

        public static void DownloadFile()
        {

            try
            {
                string filePath = path + @"\fidir.zip";
                // When the folder does not exist nothing is downloaded, so the later steps find no
                // zip and skip their work.
                if (Directory.Exists(path))
                {
                    using (var client = new WebClient())
                    {
                        // Writes the archive to fidir.zip, replacing any earlier copy there.
                        client.DownloadFile(GetFidirDownloadURL(), filePath);
                    }
                }

            }
            catch (Exception)
            {

            }

        }

        private static string GetFidirDownloadURL()
        {
            string url = string.Empty;
            if (isCA) {
                url = @"http://download.fidir.example/qw2800-can/data/xmlonline.zip";
            } else {
                url = @"http://download.fidir.example/qw2800/data/xmlonline.zip";
            }
            
            return url;
        }

        public static void CopyFiblueprint()
        {
            string destPath = commonAppData;
            if (isCA) {
                destPath += FiBluePrintPathCan;
            } else {
          
                destPath += FiBluePrintPath;
            }

            string srcPath = path + @"\Fidir\fiblueprint.xml";

            if (File.Exists(srcPath))
            {
                // Overwrites an existing destination file.
                File.Copy(srcPath, destPath, true);                
            }

        }

        public static void CopyFidirTxt()
        {
            string destPath = commonAppData;
            if (isCA)
            {
                destPath += FiDirPathCan;
            }
            else
            {
                destPath += FiDirPath;
            }

            string srcPath = path + @"\Fidir\fidir.txt";
            if (isCA)
            {
                // Replace is case-sensitive, so only the file name changes, not the Fidir folder.
                // For example, ...\Fidir\fidir.txt becomes ...\Fidir\fidir-c.txt.
                srcPath = srcPath.Replace("fidir.txt", "fidir-c.txt");
            }
            if (File.Exists(srcPath))
            {
                File.Copy(srcPath, destPath, true);
            }

        }

        private static void UnzipFidir()
        {

            string filePath = path + @"\fidir.zip";
            string extractPath = path + @"\Fidir";
            if (File.Exists(filePath))
            {
                // ExtractToDirectory will not overwrite existing files, so a folder left from an
                // earlier run is removed first.
                if (System.IO.Directory.Exists(extractPath))
                {
                    System.IO.Directory.Delete(extractPath, true);
                }

                ZipFile.ExtractToDirectory(filePath, extractPath);

            }


        }

        /// <summary>
        /// Removes the downloaded archive and extracted folder once their files have been copied.
        /// </summary>
        private static void Clean()
        {
            string filePath = path + @"\fidir.zip";
            string extractPath = path + @"\Fidir";
            if (File.Exists(filePath))
            {
                File.Delete(filePath);

            }

            if (System.IO.Directory.Exists(extractPath))
            {
                System.IO.Directory.Delete(extractPath, true);
            }

        }

        /// <summary>
        /// Deletes the settings INI for the selected country variant if it exists.
        /// </summary>
        private static void CleanFISettingsINIFile()
        {
            string destPath = commonAppData;
            if (isCA)
            {
                destPath += FidirINIPathCan;
            }
            else
            {
                destPath += FidirINIPath;
            }
            if (File.Exists(destPath))
            {
                File.Delete(destPath);
            }

        }

        static void Main(string[] args)
        {
            DownloadFile();
            UnzipFidir();
            CopyFiblueprint();
            CopyFidirTxt();
            Clean();
            CleanFISettingsINIFile();
        }
    }
}
