/*
 * Wraps one log file for display in a list. It records the file's name and full path, starts out
 * selected and not marked as an additional attachment, and exposes a command that opens the file
 * through Process.Start.
 */
using System.IO;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using EvmeFen.Common.Utility;
using System.Diagnostics;

namespace EvmeFen.Feedback
{
    public class FeedbackLogs
    {
        public FeedbackLogs(FileInfo logFileInfo)
        {
            LogFileNameDisplay = logFileInfo.Name;
            LogFileName = logFileInfo.Name;
            LogFileFullPath = logFileInfo.FullName;
            LogFileSelected = true;
            ShowLogFileCommand = new DelegateCommand(OnShowLogFileCommand);
            AdditonalAttachement = false;
        }

        public string LogFileName { get; set; }
        public string LogFileNameDisplay { get; set; }
        public bool LogFileSelected { get; set; }
        public string LogFileFullPath { get; set; }
        public DelegateCommand ShowLogFileCommand { get; set; }
        public bool AdditonalAttachement { get; set; }

        private void OnShowLogFileCommand()
        {
            Process.Start(LogFileFullPath);
        }
    }
}
