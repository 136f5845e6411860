/*
 * Reads the installed application's executable product version and writes it as the DisplayVersion
 * value of its uninstall entry under HKLM. The executable path comes from an InstallPath entry in
 * an INI file under the common application data folder. The 32-bit Uninstall view is used when the
 * OS looks 64-bit, and a license file's presence picks the product-code pair. The 2018 code is
 * tried first and the 2017 code only if that key is missing; if neither opens, nothing is written.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;
using System.Diagnostics;
using System.Runtime.InteropServices;


namespace RegistryUpdate
{
    class Program
    {
        /// <summary>
        /// Product codes used as Uninstall subkey names; the 2018 pair is tried before the 2017
        /// pair.
        /// </summary>
        private String szProductCodeforUS_2018 = "{62D93E3E-2F8E-42BD-9343-896F4F0031D3}";
        private String szProductCodeforCA_2018 = "{E5212415-A5A2-484E-B772-06E737B4F81D}";
        private String szProductCodeforUS_2017 = "{E5AE4F66-CDA1-432A-A69E-C685D454ABDA}";
        private String szProductCodeforCA_2017 = "{A586C8C5-7B1B-4A3B-88A6-2658D3863A6D}";
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(
            string Section,  // section name
            string Key,      // key name
            string Default,  // default string
            StringBuilder RetVal, // destination buffer
            int Size,        // size of destination buffer
            string FilePath  // path to INI file
        );


        /// <summary>
        /// Returns true only when the license file exists; that file alone selects the CA product
        /// codes.
        /// </summary>
        public bool isCA()
        {
            string Common_Folder_Path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            StringBuilder sb = new StringBuilder(255);


            Common_Folder_Path = Common_Folder_Path + @"\Quicken\Config\quicken.lic"; //Detects CA only with the .lic file

            return File.Exists(Common_Folder_Path);
        }
        /// <summary>
        /// Treats the OS as 64-bit when the ProgramFiles(x86) environment variable is set; a 32-bit
        /// OS does not define it.
        /// </summary>
        public bool is64bitOS()
        {
            return Environment.GetEnvironmentVariable("ProgramFiles(x86)") != null ? true : false;
        }
        public void UpdateQuickenVersionInARP()
        {
            string Common_Folder_Path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            StringBuilder sb = new StringBuilder(255);


            Common_Folder_Path = Common_Folder_Path + @"\Quicken\Config\QUICKEN.INI";
            // The result is appended to directly, so it must end with a separator; if the entry is
            // absent, the empty default leaves a bare file name resolved against the current
            // directory.
            GetPrivateProfileString("Configuration", "InstallPath ", "", sb, 255, Common_Folder_Path);
            String exeFilename = sb.ToString();
            exeFilename += "qw.exe";
            // GetVersionInfo throws when the file is not found, ending the program before any
            // registry change.
            FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(exeFilename);
            String szQuickenversion = fileInfo.ProductVersion;
            string registpath = "";
            if (is64bitOS())
            {
                // Wow6432Node is where 32-bit installers register their Uninstall entries on a
                // 64-bit OS.
                registpath = @"SOFTWARE\Wow6432node\Microsoft\Windows\CurrentVersion\Uninstall\";

            }
            else
            {
                registpath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
            }

            string subkeyprogcode = registpath;
            if (isCA())
            {
                subkeyprogcode += szProductCodeforCA_2018;
            }
            else
            {
                subkeyprogcode += szProductCodeforUS_2018;
            }

            // Opening for write on HKLM needs administrator rights; a missing key returns null and
            // triggers the fallback below.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(subkeyprogcode, true);
            if (key != null)
            {
                key.SetValue("DisplayVersion", szQuickenversion, RegistryValueKind.String);
                key.Close();
            }
            else
            {
                // Fallback: rebuild the path with the 2017 product code for the same region.
                subkeyprogcode = registpath;
                if (isCA())
                {
                    subkeyprogcode += szProductCodeforCA_2017;
                }
                else
                {
                    subkeyprogcode += szProductCodeforUS_2017;
                }

                key = Registry.LocalMachine.OpenSubKey(subkeyprogcode, true);
                if (key != null)
                {
                    key.SetValue("DisplayVersion", szQuickenversion, RegistryValueKind.String);
                    key.Close();
                }
            }
        }
        /// <summary>
        /// Arguments are ignored; the update runs once.
        /// </summary>
        static void Main(string[] args)
        {
            Program obj = new Program();
            obj.UpdateQuickenVersionInARP();
        }
    }
}
