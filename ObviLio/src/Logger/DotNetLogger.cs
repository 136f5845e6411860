/*
 * Appends timestamped, severity-tagged text entries to one log file under the machine-wide
 * application data folder. Callers get the shared instance through Instance, which builds it on
 * first use; the constructor resolves the folder and creates it if it is absent. LogData puts a
 * severity label in front of the message and passes it to WriteToLogFile. WriteToLogFile checks
 * the folder again, opens the file for appending, and writes a dated header, the message and a
 * dashed footer. The file is opened and closed on every write, so no handle stays open between
 * calls.
 */
using System;
namespace ObviLio.Logger
{
    public class DotNetLogger
    {
        /// <summary>
        /// Created on the first read of Instance and returned on every later read.
        /// </summary>
        private static DotNetLogger loggerInstance;
        //This is our text files name
        private string dotNetLogFileName;
        /// <summary>
        /// Holds only the directory. The file name field starts with a backslash, so the two are
        /// joined by plain concatenation.
        /// </summary>
        private string dotNetLogFilePath;

        /// <summary>
        /// Get provides reference to the DotNetLogger singleton
        /// </summary>
        public static DotNetLogger Instance
        {
            get
            {
                // The constructor touches the file system, so it runs only when the logger is
                // first requested.
                if (loggerInstance == null)
                {
                    loggerInstance = new DotNetLogger(); 
                }
                return loggerInstance;
            }
        }

        /// <summary>
        /// Private constructor
        /// </summary>
        private DotNetLogger()
        {
            this.dotNetLogFileName = @"\DotNetLoger.log"; 
            string commonAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // If the special folder cannot be resolved to a non-empty path, a fixed drive path is
            // used instead.
            if (string.IsNullOrEmpty(commonAppDataPath))
            {
                commonAppDataPath = @"C:\ProgramData";
            }
            this.dotNetLogFilePath = commonAppDataPath + @"\Quicken\SendError";
            if (!System.IO.Directory.Exists(this.dotNetLogFilePath))
            {
                System.IO.Directory.CreateDirectory(this.dotNetLogFilePath);
            }
        }

        /// <summary>
        /// Write log string in the file
        /// </summary>
        /// <param name="LogMessage">Log String</param>
        private void WriteToLogFile(string LogMessage)
        {
            // Checked again on every write because the folder may have been removed after
            // construction.
            if (!System.IO.Directory.Exists(this.dotNetLogFilePath))
            {
                System.IO.Directory.CreateDirectory(this.dotNetLogFilePath);
            }

            // Passing true opens the file in append mode and creates it if it is missing. The
            // using block flushes and closes the file after each entry.
            using (System.IO.StreamWriter logData = new System.IO.StreamWriter(this.dotNetLogFilePath + this.dotNetLogFileName, true))
            {
                // Uses local time. The header shows the weekday, month name, day, year and 24-hour
                // time between rows of hash marks.
                DateTime currDate = System.DateTime.Now;
                //define the format
                string logDateTimeString = string.Format("\r\n################### {0:dddd, MMMM d, yyyy, HH:mm:ss} #####################\r\n", currDate);

                // Prepare Log message 
                string logString = logDateTimeString;
                logString += LogMessage;
                // The message from LogData already ends with two line breaks, so a dashed
                // separator and a blank line follow it.
                logString += "\r\n---------------------------------------------------------------\r\n\r\n";

                //Write the log 
                logData.Write(logString);
            }
        }

        /// <summary>
        /// Write the log
        /// </summary>
        /// <param name="LogText">Log String</param>
        /// <param name="LogType">Type of log error/info/etc</param>
        public void LogData(string LogText, Intuit.Dalvevik.Quicken.Interface.ErrorReport.logType LogType)
        {
            // Any exception from building or writing the entry is caught and discarded, so a
            // logging failure never reaches the caller.
            try
            {
                string logString = string.Empty;
                //Build the log string 
                switch (LogType)
                {
                    case Intuit.Dalvevik.Quicken.Interface.ErrorReport.logType.logError:
                        logString = "ERROR:" + LogText + "\r\n\r\n";
                        break;
                    case Intuit.Dalvevik.Quicken.Interface.ErrorReport.logType.logInfo:
                        logString = "INFO:" + LogText + "\r\n\r\n";
                        break;
                    case Intuit.Dalvevik.Quicken.Interface.ErrorReport.logType.logWarning:
                        logString = "WARNING:" + LogText + "\r\n\r\n";
                        break;
                    case Intuit.Dalvevik.Quicken.Interface.ErrorReport.logType.logVerbose:
                        logString = "VERBOSE:" + LogText + "\r\n\r\n";
                        break;
                    // Values outside the four named cases are labelled INFO. For example,
                    // LogData("x", logError) writes "ERROR:x" followed by two line breaks.
                    default:
                        logString = "INFO:" + LogText + "\r\n\r\n";
                        break;
                }

                //Write the log 
                WriteToLogFile(logString);
            }
            catch
            {
            }
        }
    }
}
