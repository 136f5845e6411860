#region

using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Reflection;
using System.Threading;
using System.Globalization;
using System.Windows.Forms;

#endregion

namespace Patch
{
    internal class Program
    {
        #region API to send Message

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string Section, string Key, string Default,
            StringBuilder RetVal, int Size, string FilePath);

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string Section, string Key, string Value, string FilePath);

        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr PostMessage(
            IntPtr hwnd,
            uint Msg,
            IntPtr wParam,
            IntPtr lParam);

        private const int WM_CLOSE = 0x10;
        #endregion

        #region Members

        private string strDirectoryName;

        private string strInstallPath;
        private int nAutobackupFreq = -1;
        private static bool isQuicken2018;
        public static bool isMsgBoxshown;

        DateTime myDate;

        string strCommonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        string strQuickenINIPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                                     "\\Intuit\\Quicken\\Config\\QUICKEN.INI";
        #endregion

        #region Private Constructor
        Program()
        {
            //set Directory name. 
            this.setDirectoryName();
            //set installPath in Quicken logged in case path mentioned in regestry is invalid. resulting into failing of patch apply.
            this.setInstallPath();

            // This must run after setInstallPath because it reads qw.exe from the install path
            // found there. When the file major version is above 26, the INI path is switched to
            // the folder without Intuit, and every later INI read and write uses it.
            isQuicken2018 = IsQuicken2018(this.strInstallPath);
            if (isQuicken2018 == true)
            {
                this.strQuickenINIPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                                     "\\Quicken\\Config\\QUICKEN.INI";
            }
        }

        public bool IsQuicken2018(string strInstalled)
        {
            if (!File.Exists(strInstalled + "qw.exe"))
                return false;
            FileVersionInfo exe_patch = FileVersionInfo.GetVersionInfo(strInstalled + "qw.exe");

            if (exe_patch.FileMajorPart > 26)
            {
                return true;
            }
            else
                return false;
        }

        #endregion

        #region Public functions

        /// <summary>
        /// set Installation Path by reading values from quicken.ini
        /// Section : Configration
        /// key     : InstallPath
        /// </summary>
        public void setInstallPath()
        {
            // 255 characters only
            StringBuilder strPath = new StringBuilder(255);
            //get exact path from quicken.ini
            GetPrivateProfileString("Configuration", "InstallPath", "", strPath, 255, this.strQuickenINIPath);
            // If the INI is missing or has no InstallPath, the default "" is returned, which
            // triggers the fallback below.
            this.strInstallPath = strPath.ToString();

            //For 2018 version installpath read from qm folder config quicken.ini is empty.
            //for that it should getch from appdta quicken.ini . So that patch get stuck in process.exe in task manager will vanish
            if (this.strInstallPath == "")
            {
                // The fallback permanently redirects strQuickenINIPath, so the constructor and
                // later calls use this file as well.
                this.strQuickenINIPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                                     "\\Quicken\\Config\\QUICKEN.INI";
                //get exact path from quicken.ini
                GetPrivateProfileString("Configuration", "InstallPath", "", strPath, 255, this.strQuickenINIPath);
                this.strInstallPath = strPath.ToString();
            }
        }

        /// <summary>
        /// set patch directory
        /// </summary>
        public void setDirectoryName()
        {
            // The patch folder is where this executable lives. SmartPatch.exe, qw.exe, qwver.dll
            // and PatchDependency.zip are all looked up there.
            string strDirectoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            this.strDirectoryName = strDirectoryName.ToString();
        }

        /// <summary>
        /// send message to quicken with flag /m
        /// </summary>
        /// <param name="str"> process to be close </param>
        public void sendMessageToQuicken(string str)
        {
            Process[] wndName = Process.GetProcessesByName(str);
            for (int nIter = 0; nIter < wndName.Length; nIter++)
            {
                // WM_CLOSE goes to the main window of the first matching process only, because the
                // loop breaks after one pass. The one-second sleep gives it time to start closing.
                PostMessage(wndName[nIter].MainWindowHandle, WM_CLOSE, new IntPtr(1), IntPtr.Zero);
                Thread.Sleep(1000);
                // Any other qw instances are left to the final killQWProcess("qw") call in
                // closeQuickenComponents.
                break;
            }
        }

        /// <summary>
        /// To enable the alert of new update, setting value NoRemind = 0 in runtime.dat
        /// NumExit = 0 in runtime dat ( if this value not 0 then resetting NoRemind does not enable alert message)
        /// </summary>
        public void resetRemindFlag()
        {            
            // runtime.dat follows the same Intuit versus non-Intuit folder choice as the INI file.
            string strPath = strCommonAppData + "\\Intuit\\Quicken\\Inet\\Common\\runtime.dat";
            if (isQuicken2018 == true)
            {
                strPath = strCommonAppData + "\\Quicken\\Inet\\Common\\runtime.dat";
            }

            //runtime.dat contain the line NoRemind=1 . So incoming new product update did not give any alert message
            WritePrivateProfileString("qwversion", "NoRemind", "0", strPath);

            //If numexit value is more than 1 then again can't get the update message
            WritePrivateProfileString("qwversion", "NumExit", "0", strPath);
        }

        /// <summary>
        /// Set MOBILEPOP=1 in [MOBILEPOPUP] section of quicken.ini
        /// in order to show mobile popup after Quicken closed
        /// </summary>
        public void setMobilePopUp()
        {
            WritePrivateProfileString("MOBILEPOPUP", "MOBILEPOP", "1", strQuickenINIPath);
        }

        /// <summary>
        /// remove key entry =1 from [MOBILEPOPUP] section in quicken.ini
        /// </summary>
        public void ResetMobilePopUp()
        {
            // A null key makes WritePrivateProfileString delete the whole [MOBILEPOPUP] section,
            // not only MOBILEPOP.
            WritePrivateProfileString("MOBILEPOPUP", null, null, strQuickenINIPath);
        }

        public void ClearManualBackupSetting()
        {
            // 255 characters only
            StringBuilder strData = new StringBuilder(255);

            GetPrivateProfileString("Quicken", "AUTOBACKUP", "", strData, 255, strQuickenINIPath);
            // The previous AUTOBACKUP value is kept so ResetManualBackupSetting can restore it. -1
            // marks a missing or non-numeric value, and in that case nothing is written back.
            this.nAutobackupFreq = Int32.TryParse(strData.ToString(), out nAutobackupFreq) == true ? nAutobackupFreq : -1;
            
            // Forces AUTOBACKUP to 0 before Quicken is closed. This must be called before
            // ResetManualBackupSetting on the same instance.
            WritePrivateProfileString("Quicken", "AUTOBACKUP", "0", strQuickenINIPath);
        }

        public void ResetManualBackupSetting()
        {
            if (this.nAutobackupFreq != -1)
                WritePrivateProfileString("Quicken", "AUTOBACKUP", this.nAutobackupFreq.ToString(), strQuickenINIPath);
           
        }

        /// <summary>
        /// kill process as for given name
        /// </summary>
        /// <param name="str"></param>
        public void killQWProcess(string str)
        {
            Process[] processes = Process.GetProcessesByName(str);
            foreach (Process process in processes)
            {
                // Every process matching the name is killed, with no wait for it to exit.
                process.Kill();
            }

        }

        /// <summary>
        /// close QW UL , Billmind, Bagents, qhi
        /// </summary>
        public void closeQuickenComponents()
        {
            // Order matters. The INI flags and backup value are saved before the processes are
            // closed, and they are restored only after the helper processes are killed.
            this.setMobilePopUp();
            //To enable the alert of new update, setting value NoRemind = 0 in runtime.da
            this.resetRemindFlag();
            //All manual backups must be disabled before applying Download_Update_N21 and reenabled afterwards when Quicken is offline.
            this.ClearManualBackupSetting();

            //QW UL send message to kill 
            this.sendMessageToQuicken("qw");
            
            // kill other process as BAgent, BillMinder, Qhi
            this.killQWProcess("QWUL");
            this.killQWProcess("BILLMIND");
            this.killQWProcess("QHI");
            this.killQWProcess("BAGENT");
            this.ResetManualBackupSetting();
            this.ResetMobilePopUp();
            // This kills any qw process still running after the WM_CLOSE request and the INI
            // restores.
            this.killQWProcess("qw");
        }

        /// <summary>
        /// Execute Smart Patch.exe in admin mode
        /// </summary>
        public void ExecuteSmartPatchExe()
        {
            // Smart Patch.exe
            ProcessStartInfo startInfo = new ProcessStartInfo(this.strDirectoryName + "\\SmartPatch.exe");
            // The runas verb is honoured only through the shell, so UseShellExecute must stay
            // true.
            startInfo.UseShellExecute = true;

            // make Visible : false
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.Verb = "runas";
            // If the user declines the elevation prompt, Process.Start throws. The empty catch
            // ends the patch silently.
            try
            {
                using (Process process = Process.Start(startInfo))
                {
                    
                    // Blocks until the installer exits, so Program does not return before patching
                    // finishes.
                    process.WaitForExit();
                    
                }
            }
            catch { }
        }

        /// <summary>
        /// compare Quicken installed exe(qw.exe/qwver.dll) file and patch exe (qw.exe/qwver.dll) file
        /// for version major and product version
        /// </summary>
        /// <param name="strInstalled">qw.exe/qwver.dll file location from Quicken Installation dir</param>
        /// <param name="strPatch">qw.exe/qwver.dll file location from Quicken patch Installation dir</param>
        /// <returns> true, if org.exe / qwver.dll and patch.exe / qwver.dll file has same prodcut version else false</returns>
        public bool compareVersionInfo(string strInstalled, string strPatch)
        {
            Boolean versionsMatch = false;
            FileVersionInfo exe_original = FileVersionInfo.GetVersionInfo(strInstalled);
            FileVersionInfo exe_patch = FileVersionInfo.GetVersionInfo(strPatch);

            // Both the major part and the full FileVersion string must be equal. If either
            // FileVersion is null, Equals throws or returns false.
            if ((exe_original.FileMajorPart.Equals(exe_patch.FileMajorPart)) && (exe_original.FileVersion.Equals(exe_patch.FileVersion)))
            {
                versionsMatch = true;
            }
            return versionsMatch;
        }

        /// <summary>
        /// handle to compare the version of installed exe with patch exe
        /// </summary>
        /// <returns></returns>
        public bool isVersionExeSame()
        {
            string strInstalledPath;
            string strPatchPath;

            // QW.exe
            strInstalledPath = this.strInstallPath;
            strInstalledPath += "qw.exe";
            bool bFileExist = File.Exists(strInstalledPath);

            strPatchPath = this.strDirectoryName + "\\qw.exe";
            bool bPatchExist = File.Exists(strPatchPath);

            // qw.exe is preferred. qwver.dll is compared only when either qw.exe is absent.
            if (bFileExist && bPatchExist)
            {
                // compare exe with patch exe
                return compareVersionInfo(strInstalledPath, strPatchPath);
            }

            strInstalledPath = this.strInstallPath + "qwver.dll";
            bool bVerDLLExist = File.Exists(strInstalledPath);

            strPatchPath = this.strDirectoryName + "\\qwver.dll";
            bool bVerDLLPatchExist = File.Exists(strPatchPath);

            if (bVerDLLExist && bVerDLLPatchExist)
            {
                // compare exe with patch exe
                return compareVersionInfo(strInstalledPath, strPatchPath);
            }

            MessageBox.Show("Patch failed to apply. Necessary files for applying the patch are missing." +
                "\n" + "Please re-install Quicken to get the latest product update.", "Error", MessageBoxButtons.OK,
                MessageBoxIcon.Error);
            // This flag tells Main that the false result means missing files, not a version
            // mismatch.
            isMsgBoxshown = true;
            return false;
        }

        /// <summary>
        /// to handle whether mondo is allowed in the current quicken exe or not
        /// </summary>
        /// <returns></returns>
        public bool isCurrentMondoAllowed()
        {
            string installedPath = this.strInstallPath + "qw.exe";
            bool bFileExist = File.Exists(installedPath);

            
            // Falls back to qwver.dll when the patch folder has no qw.exe.
            string patchPath = this.strDirectoryName + "\\qw.exe";
            if (!File.Exists(patchPath))
            {
                patchPath = this.strDirectoryName + "\\qwver.dll";
            }

            FileVersionInfo exe_original = FileVersionInfo.GetVersionInfo(installedPath);
            FileVersionInfo exe_patch = FileVersionInfo.GetVersionInfo(patchPath);

            // This is a string comparison of the version texts, not a numeric one. An installed
            // version that sorts below the patch version is refused.
            if (String.Compare(exe_original.FileVersion, exe_patch.FileVersion) < 0)
            {
                return false;
            }

            // Formatting and re-parsing cuts the time of day, so only the calendar date of the
            // last write is compared.
            string patchDate = File.GetLastWriteTime(patchPath).ToString("MM/dd/yyyy");
            DateTime myPatchDate = DateTime.ParseExact(patchDate, "MM/dd/yyyy", CultureInfo.InvariantCulture);
            // Allowed only when the patch file's last write date is on or before the MondoUntil
            // date. For example, a patch written 03/01 with MondoUntil 02/28 is refused.
            if ((myPatchDate > myDate))
                return false;

            return true;
        }

        /// <summary>
        /// to check the pathc is mondopatch true or not
        /// if file PatchDependency.zip present in the patch directory
        /// then this is mondo patch. 
        /// </summary>
        /// <returns></returns>
        public bool isMondoPatch()
        {
            // The presence of this archive alone classifies the patch as a mondo patch, which
            // skips the normal-patch file checks.
            return File.Exists(this.strDirectoryName + "\\PatchDependency.zip");
        }

        public bool isNormalPatchFilePresent()
        {
            String strql = this.strInstallPath + "\\client.wyc";
            bool bFileExist = File.Exists(strql);
            if (!bFileExist)
                return false;

           
            // This swaps the file name so quickenPatch.exe is looked for in the same folder as
            // client.wyc.
            strql = strql.Replace("client.wyc", "quickenPatch.exe");
            bool quicken = File.Exists(strql);
            if (!quicken)
                return false;

            // client.wyc must also exist in the common application data folder. Its subfolder
            // depends on isQuicken2018.
            strql = this.strCommonAppData + "\\Intuit\\Quicken\\client.wyc";
            if (isQuicken2018 == true)
            {
                strql = this.strCommonAppData + "\\Quicken\\client.wyc";
            }

            bFileExist = File.Exists(strql);
            if (!bFileExist)
                return false;

            return true;
        }

        private bool isSubcriptionExpired()
        {
            bool subscriptionExpired = false;

            // 255 characters only
            StringBuilder strData = new StringBuilder(255);
            GetPrivateProfileString("AFS", "MondoUntil", "", strData, 255, this.strQuickenINIPath);
            string strMondoUntil = strData.ToString();
            if (strMondoUntil.Length > 0)
            {
                // ParseExact throws if the value is not exactly in MM/dd/yyyy form, for example
                // 2/5/2020. An empty value skips parsing and counts as not expired.
                myDate = DateTime.ParseExact(strMondoUntil, "MM/dd/yyyy", CultureInfo.InvariantCulture);
                // Expiry starts the day after MondoUntil; on that date itself the subscription
                // still counts as active.
                if (DateTime.Now.Date > myDate)
                {
                    subscriptionExpired = true;
                }
            }

            if (subscriptionExpired == true)
            {
                WritePrivateProfileString("AFS", "SubscriptionExpired", "1", this.strQuickenINIPath);
            }
            else
            {
                // Writing an empty string leaves the key present with no value, so the flag reads
                // back as empty rather than 1.
                WritePrivateProfileString("AFS", "SubscriptionExpired", "", this.strQuickenINIPath);
            }

            return subscriptionExpired;
        }

        private bool isUserEntitled()
        {
            StringBuilder strQKOption = new StringBuilder(255);
            GetPrivateProfileString("AFS", "CheckAlertsUntil", "", strQKOption, 255, this.strQuickenINIPath);
            // This overwrites strInstallPath with the CheckAlertsUntil value.
            this.strInstallPath = strQKOption.ToString();
            if (this.strInstallPath.Length > 0)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region entry point

        private static void Main(string[] args)
        {
            Program oPatch = new Program();
            // The && short-circuits, so isCurrentMondoAllowed runs only when isSubcriptionExpired
            // returned true. That can only happen after MondoUntil was parsed into myDate, which
            // the patch-date check then compares against.
            if ((oPatch.isSubcriptionExpired() == true) && (oPatch.isCurrentMondoAllowed() == false))
            {
                Patch.GenericMessage oMessageToUser = new Patch.GenericMessage();
                oMessageToUser.ShowDialog();

                return;
            }

            //It's a Normal patch
            if (oPatch.isMondoPatch() == false)
            {
                if (oPatch.isNormalPatchFilePresent() == true)
                {
                    // A false result without the message box means the versions differ, and only
                    // then does patching continue. Equal versions are reported as not applicable.
                    if (oPatch.isVersionExeSame() == false)
                    {
                        if (isMsgBoxshown == true)
                            return;
                    }
                    else
                    {
                        MessageBox.Show("This patch does not apply to the installed version of Quicken." +
                "\n" + "Please download the appropriate patch from the Quicken support site.", "Error", MessageBoxButtons.OK,
                MessageBoxIcon.Error);
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("Patch failed to apply. Necessary files for applying the patch are missing." +
                        "\n" + "Please download the mondo patch from Quicken support site and apply.", "Error", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return;
                }
            }

            // This point is reached only for a mondo patch, or for a normal patch whose files are
            // present and whose version check returned false without an error.
            oPatch.closeQuickenComponents();
            //always call with hide process
            oPatch.ExecuteSmartPatchExe();   //For 2017 Quicken which is having UAC issues
        } //end of main

        #endregion
    }
}
