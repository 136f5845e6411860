/*
 * Writes log entries through the shared DotNetLogger singleton. Before the first entry, and
 * periodically after that, it rotates the log file once the file reaches 5 MB by copying it to a
 * timestamped name and deleting the original. Any failure in logging or rotation is swallowed, so
 * callers never see an exception.
 */
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using ObviLio.Logger;
using System;
using System.IO;

namespace ObviLio.ExceptionHandler
{
    class ErrorReportHandler : IErrorReport
    {
        readonly DotNetLogger dotNetLogger;
        private int logCounter;
        public ErrorReportHandler()
        {
            dotNetLogger = DotNetLogger.Instance;
            logCounter = 0;
        }
        public void LogData(string logString, logType log)
        {
            try
            {
                // The size check runs on the first call, then whenever the counter passes 5000:
                // the counter reaches 5001 after 5001 entries, so the next call resets it and
                // checks again.
                if (logCounter == 0 || logCounter > 5000)
                {
                    logCounter = 0;
                    BackupLogFiles();
                }
                dotNetLogger.LogData(logString, log);
                logCounter++;
            }
            catch
            {
                
            }
        }

        private void BackupLogFiles()
        {
            try
            {                
                var firstFileName = "C:\\ProgramData\\Quicken\\SendError\\DotNetLoger.log";
                var logFile = new FileInfo(firstFileName);
                if (logFile.Length >= 5242880) //5Mb = 5*1024*1024 
                {
                    var secondFileName = string.Format("C:\\ProgramData\\Quicken\\SendError\\DotNetLoger{0:yyyyddMMHHmmss}.log", DateTime.Now);
                    File.Copy(firstFileName, secondFileName);
                    File.Delete(firstFileName);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
