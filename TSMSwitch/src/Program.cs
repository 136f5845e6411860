/*
 * Looks up the executable path stored under the ExePath key of an ini file in the common
 * application data folder, then sets or clears the TSM MasterSwitch key in that ini file according
 * to the executable's product version. Nothing is written if the ini file or the executable does
 * not exist.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using System.Diagnostics;

namespace TSMSwitch
{
    class Program
    {
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(String section,String key,String value,String filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(String section,String key,String defaultValue,StringBuilder retVal,int size,String filePath);

        static void Main(string[] args)
        {
            // obtain path to Quicken.ini
            String appdataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            String quickenIniPath = appdataPath + @"\Quicken\Config\Quicken.ini";

            if (File.Exists(quickenIniPath))
            {

                // Get Path to Quicken EXE
                StringBuilder s=new StringBuilder(255);
                // A missing key yields the empty default, and File.Exists returns false for an
                // empty path.
                GetPrivateProfileString("Quicken","ExePath","",s,255,quickenIniPath);
                String quickenExePath = s.ToString();

                if (File.Exists(quickenExePath))
                {
                    // Check Quicken version
                    var version = FileVersionInfo.GetVersionInfo(quickenExePath);
                    String versionString=version.ProductVersion;
                    // This is an exact string match on two listed versions, so any other version,
                    // including a null ProductVersion, takes the else branch.
                    if ((versionString=="27.1.18.15") || (versionString=="27.1.18.14"))
                    {
                        WritePrivateProfileString("TSM", "MasterSwitch", "0", quickenIniPath);
                    } else {
                        // This call reuses the same buffer and overwrites it with the key's value,
                        // or with the empty default if the key is absent.
                        GetPrivateProfileString("TSM", "MasterSwitch","",s, 255, quickenIniPath);
                        if (s.ToString()=="0")
                        {
                            // Only a value of exactly "0" is blanked, and the key stays in the
                            // file with an empty value; any other value is left unchanged.
                            WritePrivateProfileString("TSM", "MasterSwitch", "", quickenIniPath);
                        }
                    }
                }


            }
            

        }
    }
}
