/*
 * Turns a sync log file into a list of LogData entries, one per SEND block. ParseLogFile loads
 * every line into LogFileContents and scans for SEND headers. BuildLogData then reads forward
 * through the header, request, RECV line and response, moving the shared index by ref so scanning
 * resumes where it stopped. A malformed block yields an empty entry rather than stopping the
 * parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;

namespace EvmeFen.SyncLogViewer.Model
{
    public class SyncLogParser
    {
        private string[] LogFileContents { get; set; }
        private const string StartupString = "<!-- *****";
        private const string EndingString = "***** -->";
        private const string SendHeader = "SEND to";
        private const string ReceiveHeader = "RECV from";

        public List<LogData> ParseLogFile(string logFileName)
        {
            var logDataList = new List<LogData>();
            LogFileContents = File.ReadAllLines(logFileName);
            for (int i = 0; i < LogFileContents.Length; i++)
            {
                var line = LogFileContents[i];
                // A block starts only on a line holding both the comment marker and "SEND to";
                // RECV headers and other lines are passed over here.
                if (line.Contains(StartupString) && line.Contains(SendHeader))
                {
                    try
                    {
                        logDataList.Add(BuildLogData(ref i));
                        // Offsets the loop's increment so the line BuildLogData stopped on is
                        // examined next; if it backed up onto a following SEND header, that block
                        // is parsed rather than skipped.
                        i--;
                    }
                    catch (System.Exception ex)
                    {
                        // The whole parse is abandoned here and the caller gets null, not a
                        // partial list.
                        MessageBox.Show("Parser Error cannot continue parsing - " + ex.Message);
                        return null;
                    }
                }
            }

            return logDataList;
        }

        /// <summary>
        /// On return lineNumber points past the last line read, or at a following SEND line it
        /// reached; any failure inside yields an empty
        /// LogData rather than an exception.
        /// </summary>
        private LogData BuildLogData(ref int lineNumber)
        {
            try
            {
                var logData = new LogData();

                var line = LogFileContents[lineNumber++];
                line = line.Replace(StartupString, "");
                line = line.Replace(EndingString, "");
                line = line.Replace(SendHeader, "");
                line = line.Trim();

                string[] items = line.Split(' ');

                var time = string.Empty;
                var date = string.Empty;

                foreach (var item in items)
                {
                    if (!string.IsNullOrWhiteSpace(item))
                    {
                        if (item.Contains("/"))
                        {
                            // The line's first token becomes Url whenever any token holds a slash;
                            // slashes are tested before colons, so a URL containing "http:" is not
                            // taken as the time.
                            logData.Url = items[0];
                        }

                        else if (item.Contains(":"))
                        {
                            time = item;
                        }
                        else if (item.IsNumeric())
                        {
                            date = item;
                        }
                    }
                }

                var dateTime = date + " " + time;

                // Needs an eight-digit date token and a 24-hour HH:mm:ss token; anything else
                // throws, and the catch below returns an empty entry.
                var date1 = DateTime.ParseExact(dateTime, "yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture);
                logData.DateTime = date1;

                logData.Header = string.Empty;

                line = LogFileContents[lineNumber++];

                // Header lines are gathered until an exact "Content:" line; running off the end
                // throws and yields an empty entry.
                while (line != "Content:")
                {
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        logData.Header += line.Trim() + Environment.NewLine;
                    }

                    line = LogFileContents[lineNumber++];
                }

                logData.Header = logData.Header.Trim();

                // read until the resource line
                while (!line.Contains("resources") && !line.Contains("{") && !line.Contains("RECV"))
                {
                    line = LogFileContents[lineNumber++];
                }

                // read until the request json line
                if (line.Contains("resources") || line.Contains("{"))
                {
                    // The "Content:" line itself is tested first; a line with "resources" or "{"
                    // is kept as the body, while reaching RECV first leaves Request null.
                    logData.Request = line;
                }

                if (string.IsNullOrWhiteSpace(logData.Request))
                {
                    // The method is inferred only from whether a body line was found before RECV.
                    logData.Method = "GET";
                }
                else
                {
                    logData.Method = "PUT/POST";
                    // Reads the line after the body, so a RECV line right after it is found.
                    line = LogFileContents[lineNumber++];
                }

                while (!line.Contains("RECV"))
                {
                    line = LogFileContents[lineNumber++];
                }

                line = line.Replace(StartupString, "");
                line = line.Replace(EndingString, "");
                line = line.Replace(ReceiveHeader, "");
                line = line.Trim();

                items = line.Split(' ');

                // A RECV line holding only the markers leaves no tokens, so the entry returns with
                // the SEND time and no response.
                if (items[0].Equals(""))
                {
                    return logData;
                }

                foreach (var item in items)
                {
                    if (!string.IsNullOrWhiteSpace(item))
                    {
                        if (item.Contains("/"))
                        {
                            logData.Url = items[0];
                        }

                        else if (item.Contains(":"))
                        {
                            time = item;
                        }
                        else if (item.IsNumeric())
                        {
                            date = item;
                        }
                    }
                }

                dateTime = date + " " + time;

                // The RECV timestamp replaces the SEND one; date or time tokens missing here keep
                // their SEND values.
                date1 = DateTime.ParseExact(dateTime, "yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture);
                logData.DateTime = date1;

                // read until the response json line
                while (!line.Contains("{") && lineNumber < LogFileContents.Length && !line.Contains("SEND"))
                {
                    // The search starts with the RECV line itself and stops at a "{" line, at end
                    // of file, or at any line mentioning SEND.
                    line = LogFileContents[lineNumber++];
                }

                if (line.Contains("{"))
                {
                    logData.Response = line;
                }
                else if (line.Contains("SEND"))
                {
                    // Steps back onto the SEND line so the caller rescans it as the next block's
                    // start; if neither was found, Response stays null.
                    lineNumber--;
                }

                return logData;
            }
            catch (System.Exception )
            {
            }

            // Reached only after an exception; the caller still adds this empty entry, and
            // lineNumber keeps the position where the failure occurred.
            return new LogData();
        }
    }
}
