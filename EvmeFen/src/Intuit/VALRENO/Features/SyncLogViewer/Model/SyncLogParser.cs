/*
 * Turns a sync log text file into a list of LogData entries. ParseLogFile reads all lines into
 * LogFileContents and scans for lines holding both the comment-start marker and the send header.
 * BuildLogData then walks from that line through the header lines up to "Content:", an optional
 * request payload line, the receive line and an optional response payload line. It advances the
 * line index shared by reference. Request and response payloads are each taken from a single line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;

namespace EvmeFen.SyncLogViewer.Model
{
    public static class StringExtensions
    {
        /// <summary>
        /// True only for a non-empty run of digits. In the header split it picks out the yyyyMMdd
        /// date token from the time and URL tokens.
        /// </summary>
        public static bool IsNumeric(this string input)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(input, @"^\d+$");
        }
    }


    public class SyncLogParser
    {
        /// <summary>
        /// Marker texts that frame each exchange's header line; they are stripped out before the
        /// line is split into tokens.
        /// </summary>
        private const string StartupString = "<!-- *****";
        private const string EndingString = "***** -->";
        private const string SendHeader = "SEND to";
        private const string ReceiveHeader = "RECV from";

        /// <summary>
        /// Replaced on each parse and read by BuildLogData through the line index passed by
        /// reference.
        /// </summary>
        private string[] LogFileContents { get; set; }

        public List<LogData> ParseLogFile(string logFileName)
        {

            List<LogData> logData = new List<LogData>();
            LogFileContents = File.ReadAllLines(logFileName);

            for (int lineNumber = 0; lineNumber < LogFileContents.Length; lineNumber++)
            {
                string currentLine = LogFileContents[lineNumber];
                // Only send lines start an entry. Receive lines are consumed inside BuildLogData,
                // and lines before the first send line are skipped.
                if (currentLine.Contains(StartupString) && currentLine.Contains(SendHeader))
                {
                    try
                    {
                        // BuildLogData advances lineNumber past the consumed exchange; step back
                        // one so the loop's increment lands on the next unread line.
                        logData.Add(BuildLogData(ref lineNumber));
                        lineNumber--;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Parser Error cannot continue parsing - " + ex.Message);
                        return null;
                    }
                }
            }
            return logData;
        }

        /// <summary>
        /// Expects lineNumber on a send line. It leaves lineNumber just past the lines it consumed,
        /// or back on a following send line it ran into.
        /// </summary>
        private LogData BuildLogData(ref int lineNumber)
        {
            try
            {
                LogData data = new LogData();

                

                // Read URL and DateTime from Header
                string currentLine = LogFileContents[lineNumber++];
                currentLine = currentLine.Replace(StartupString, "");
                currentLine = currentLine.Replace(EndingString, "");
                currentLine = currentLine.Replace(SendHeader, "");
                currentLine = currentLine.Trim();

                // Splitting on single spaces leaves empty tokens where spaces repeat; the loop
                // below skips them.
                string[] tempArray = currentLine.Split(' ');

                string parsedTime = string.Empty;
                string parsedDate = string.Empty;

                // find time and url
                foreach (string item in tempArray)
                {
                    if (!string.IsNullOrWhiteSpace(item))
                    {
                        if (item.Contains("/"))
                        {
                            // A token containing "/" makes the first token the Url, so the URL is
                            // read from the start of the stripped line.
                            data.Url = tempArray[0];
                        }
                        else if (item.Contains(":"))
                        {
                            parsedTime = item;
                        }
                        else if (item.IsNumeric())
                        {
                            parsedDate = item;
                        }
                    }
                }

                string finalTempString = (parsedDate + " " + parsedTime);
                // Date and time must match yyyyMMdd and HH:mm:ss. A missing or malformed token
                // makes ParseExact throw, which ends in the empty-entry fallback at the bottom.
                data.DateTime = DateTime.ParseExact(finalTempString, "yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture);

                // Read the data till it reaches Request Payload
                data.Header = string.Empty;
                currentLine = LogFileContents[lineNumber++];
                // Header lines run until a line exactly equal to "Content:", with no trimming.
                // Blank lines are dropped and the rest are joined with newlines.
                while (currentLine != "Content:")
                {
                    if (!string.IsNullOrWhiteSpace(currentLine))
                    {
                        data.Header = data.Header + currentLine.Trim() + Environment.NewLine;
                    }
                    currentLine = LogFileContents[lineNumber++];
                }

                //do not add  a trailing blank line to the header
                data.Header = data.Header.Trim();

                // Skips ahead to the request payload line or, when the request has no body, to the
                // receive line.
                while (!currentLine.Contains("resources") && !currentLine.Contains("{") && !currentLine.Contains("RECV"))
                {
                    currentLine = LogFileContents[lineNumber++];
                }


                if (currentLine.Contains("resources") || currentLine.Contains("{"))
                {
                     data.Request = currentLine;
                }

                // The method is inferred: a captured payload means PUT/POST, and no payload means
                // GET.
                if(string.IsNullOrWhiteSpace(data.Request))
                {
                    data.Method = "GET";       
                }
                else
                {
                    data.Method = "PUT/POST";
                    // Skips any lines after the payload line, up to the receive line.
                    currentLine = LogFileContents[lineNumber++];
                    while (!currentLine.Contains("RECV"))
                    {
                        currentLine = LogFileContents[lineNumber++];
                    }
                }

                // Read URL and DateTime from Header
                currentLine = currentLine.Replace(StartupString, "");
                // Tokens missing from the receive line keep the values parsed from the send line.
                // Those present overwrite the send-side time and Url.
                currentLine = currentLine.Replace(EndingString, "");
                currentLine = currentLine.Replace(ReceiveHeader, "");
                currentLine = currentLine.Trim();


                tempArray = currentLine.Split(' ');

                // If nothing is left of the receive line after stripping, the entry keeps the
                // send-side time and gets no response.
                if (tempArray[0].Equals(""))
                {
                    return data;
                }
                // find time and url
                foreach (string item in tempArray)
                {
                    if (!string.IsNullOrWhiteSpace(item))
                    {
                        if (item.Contains("/"))
                        {
                            data.Url = tempArray[0];
                        }
                        else if (item.Contains(":"))
                        {
                            parsedTime = item;
                        }
                        else if (item.IsNumeric())
                        {
                            parsedDate = item;
                        }
                    }
                }

                finalTempString = (parsedDate + " " + parsedTime);
                data.DateTime = DateTime.ParseExact(finalTempString, "yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture);

                // Read the data till it reaches Response Payload
                while (!currentLine.Contains("{") && lineNumber < LogFileContents.Length && !currentLine.Contains("SEND"))
                {
                    // Stops at a response payload line, at the next send line, or at the end of
                    // the file. The length check in the condition keeps this read in range.
                    currentLine = LogFileContents[lineNumber++];
                }

                if (currentLine.Contains("{"))
                {
                    data.Response = currentLine;
                }
                else if (currentLine.Contains("SEND"))
                {
                    // Steps back onto the send line just read. ParseLogFile's decrement and the
                    // loop increment then land on it, so it starts the next entry.
                    lineNumber--;
                }

                return data;
            }
            catch (Exception)
            {

            }
            // Any failure returns an empty entry, which ParseLogFile still adds. lineNumber keeps
            // however far the reads had advanced, and scanning resumes from there.
            return new LogData();
        }
    }
}
