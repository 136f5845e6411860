using System;
using System.IO;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using ObviLio.ExceptionHandler;
using Xunit;

namespace Shell.Tests
{
    /// <summary>
    /// The error report the container registers for crash handling writes the .NET log under the
    /// common application data folder.
    /// </summary>
    [Collection("CommonAppData")]
    public class ErrorReportTests : IDisposable
    {
        private readonly string quickenFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Quicken");
        private readonly bool folderExisted;
        private readonly bool logExisted;

        public ErrorReportTests()
        {
            folderExisted = Directory.Exists(quickenFolder);
            logExisted = File.Exists(LogPath);
        }

        private string LogPath
        {
            get { return Path.Combine(quickenFolder, "SendError", "DotNetLoger.log"); }
        }

        public void Dispose()
        {
            if (!folderExisted && Directory.Exists(quickenFolder))
            {
                Directory.Delete(quickenFolder, true);
            }
            else if (!logExisted)
            {
                File.Delete(LogPath);
            }
        }

        [Fact]
        public void EntriesAreAppendedWithTheirSeverityTag()
        {
            IErrorReport errorReport = new ErrorReportHandler();
            errorReport.LogData("first failure", logType.Error);
            errorReport.LogData("a warning", logType.logWarning);
            errorReport.LogData("details", logType.Verbose);
            errorReport.LogData("one-argument form");

            string log = File.ReadAllText(LogPath);
            Assert.Contains("ERROR:first failure", log);
            Assert.Contains("WARNING:a warning", log);
            Assert.Contains("VERBOSE:details", log);
            Assert.Contains("ERROR:one-argument form", log);
            Assert.True(log.IndexOf("ERROR:first failure") < log.IndexOf("WARNING:a warning"));
        }
    }
}
