/*
 * Wraps one log file for the feedback UI: its name, display name, full path, a selected flag that
 * starts true, and a command that opens the file.
 */
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Diagnostics;
using System.IO;

namespace EvmeFen.Feedback
{
    public class FeedbackLogs
    {

        #region Constructors

        public FeedbackLogs(FileInfo logFileInfo)
        {
            LogFileNameDisplay = logFileInfo.Name;
            LogFileName = logFileInfo.Name;
            LogFileFullPath = logFileInfo.FullName;
            LogFileSelected = true;
            ShowLogFileCommand = new DelegateCommand(OnShowLogFileCommand);
        }

        #endregion

        #region Properties

        public string LogFileName { get; set; }

        public string LogFileNameDisplay { get; set; }

        public bool LogFileSelected { get; set; }

        public string LogFileFullPath { get; set; }

        public DelegateCommand ShowLogFileCommand { get; set; }
        #endregion

        #region Private Methods
        private void OnShowLogFileCommand()
        {

            // Opens the file by starting a process with its full path as the file name.
            var p = new Process();
            p.StartInfo = new ProcessStartInfo(LogFileFullPath);
            p.Start();
        }

        #endregion

    }
}
