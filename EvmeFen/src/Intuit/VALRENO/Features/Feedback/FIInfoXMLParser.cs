/*
 * Builds a plain-text report of online-banking institutions and accounts from an XML log. It can
 * also append that report to a rotating error text file. CCErrorCodeINIParser wraps the Win32
 * GetPrivateProfileString call, so Parse can map each account's aggregation status code through
 * the CCS_TO_EB section of a fixed ini file. Parse walks every FI element and its ACCOUNT
 * descendants, writing one numbered block per institution and one per account. UpdateCCErrorFile
 * calls Parse in agent-log mode and keeps a running counter line at the top of the text file. It
 * restarts the file once that counter reaches maxentries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Runtime.InteropServices;
using System.IO;

namespace EvmeFen.Feedback
{
    /// <summary>
    /// Reads single values from an ini file through the kernel32 profile API; the file is fixed at
    /// construction and kept in path.
    /// </summary>
    class CCErrorCodeINIParser
    {
        public string path;

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key,string def, System.Text.StringBuilder retVal, int size,string filePath);

        public CCErrorCodeINIParser(string INIPath)
        {
            path = INIPath;
        }

        public string IniReadValue(string Section, string Key)
        {
            // The buffer and the size passed are both 255 and the API needs room for the
            // terminating null, so values longer than 254 characters are cut off.
            System.Text.StringBuilder temp = new System.Text.StringBuilder(255);
            // A missing section or key yields the empty default, which Parse treats as no mapping.
            GetPrivateProfileString(Section, Key, "", temp, 255, path);
            return temp.ToString();
        }
    }

    public class FIInfoXMLParser
    {
        /// <summary>
        /// Parse reads this ini only in non-agent mode, but it still returns the placeholder
        /// message in both modes when this file is absent.
        /// </summary>
        static string iniFilePath = "C:\\ProgramData\\Quicken\\INET\\COMMON\\LOCALWEB\\QONLERR\\ccerrormap.ini";
        /// <summary>
        /// Upper bound on the counter kept in the error text file; when it is reached,
        /// UpdateCCErrorFile deletes the file and starts it again.
        /// </summary>
        public const int maxentries = 10;

        /// <summary>
        /// Returns one of three texts: the placeholder when either file is missing; the institution
        /// and account blocks followed by a closing line of asterisks; or an exception message
        /// followed by a generic sentence. With isAgentLogFile set, account status codes are
        /// replaced by the code taken from the institution's REFRESH_STATUS_CODE markup, and the
        /// ini lookup is skipped.
        /// </summary>
        public string Parse(string FIInfoXmlPath, bool isAgentLogFile = false)
        {
            string resultString = "";
            bool bIniFile;
            bool bLogFile;

            bIniFile = File.Exists(iniFilePath);
            bLogFile = File.Exists(FIInfoXmlPath);

            // Both files must exist, even in agent mode where the ini is never read.
            if (!bIniFile || !bLogFile)
            {
                resultString += "This information will be populated only when an online banking error occurs\n";
                return resultString;
            }

            try
            {
                CCErrorCodeINIParser ini = new CCErrorCodeINIParser(iniFilePath);
                // Descendants matches FI elements at any depth, so an FI nested inside another FI
                // gets its own block as well.
                List<XElement> FIlist = XDocument.Load(FIInfoXmlPath).Descendants("FI").ToList();
                int fiCount = 0;
                int accounts = 0;

                foreach (XElement FIitem in FIlist)
                {
                    XAttribute logCustID = FIitem.Attribute("TP_CUSTOMER_ID");
                    XAttribute logInstID = FIitem.Attribute("TP_INSTITUTION_ID");
                    XAttribute logInstName = FIitem.Attribute("TP_INSTITUTION_NAME");
                    XAttribute logInstURLHome = FIitem.Attribute("URL_HOME_APP");
                    XElement logRefreshStatusCode = FIitem.Element("REFRESH_STATUS_CODE");

                    int startCCerrorindex = -1;
                    int endCCerrorindex = -1;
                    string CCErrorCode = "<code>";
                    string CCErrorCodeFromAgent = "";

                    // fiCount is pre-incremented, so the first block reads Institution 1.
                    resultString += "*******************Institution " + ++fiCount + "*************************************\n";

                    if (logInstID != null)
                        resultString += "INSTITUTION_ID : " + logInstID.Value + "\n";

                    if (logInstName != null)
                        resultString += "INSTITUTION_NAME : " + logInstName.Value + "\n";

                    if (logInstURLHome != null)
                        resultString += "INSTITUTION URL : " + logInstURLHome.Value + "\n";

                    if (logCustID != null)
                        resultString += "TP_CUSTOMER_ID : " + logCustID.Value + "\n";

                    if (logRefreshStatusCode != null)
                    {
                        resultString += "RefreshAccountsInteractive Status : " + logRefreshStatusCode.Value + "\n";

                        // Only the first child node of REFRESH_STATUS_CODE is examined, as
                        // serialized text. The last <code> and the last </code> in that text mark
                        // where the agent code starts and ends.
                        if (isAgentLogFile)
                        {
                            // The tag length is added to the tag start to reach the code text; a
                            // missing tag leaves -1 and the guard below skips it.
                            startCCerrorindex = logRefreshStatusCode.FirstNode.ToString().LastIndexOf("<code>");
                            endCCerrorindex = logRefreshStatusCode.FirstNode.ToString().LastIndexOf("</code>");

                            // Example: a first child rendered as <code>123</code> gives start 0
                            // and end 9, so Substring(0 + 6, 9 - 0 - 6) returns 123.
                            if (startCCerrorindex != -1 && endCCerrorindex != -1)
                                CCErrorCodeFromAgent = logRefreshStatusCode.FirstNode.ToString().Substring(startCCerrorindex + CCErrorCode.Length, endCCerrorindex - startCCerrorindex - CCErrorCode.Length);
                        }
                    }

                    // Reset for each institution, so account numbering restarts at 1 under every
                    // FI block.
                    accounts = 0;
                    // Matches ACCOUNT elements at any depth below this FI.
                    foreach (XElement account in FIitem.Descendants("ACCOUNT").ToList())
                    {
                        resultString += "-----------ACCOUNT " + ++accounts + "------------------------\n";

                        XAttribute logAccId = account.Attribute("TP_ACCOUNT_ID");
                        XElement logAggrStatusCode = account.Element("AGGR_STATUS_CODE");

                        if (logAccId != null)
                            resultString += "    TP_ACCOUNT_ID : " + logAccId.Value + "\n";

                        // An account without an AGGR_STATUS_CODE element prints only its id.
                        if (logAggrStatusCode != null)
                        {
                            // To get the CC error string from the agent log file
                            if ((CCErrorCodeFromAgent != "") && (isAgentLogFile != false))
                            {
                                resultString += "    AGGR_STATUS_CODE : " + CCErrorCodeFromAgent + "\n";
                            }
                            else
                            {
                                // Used in non-agent mode, and in agent mode when no code was
                                // extracted for this institution.
                                resultString += "    AGGR_STATUS_CODE : " + logAggrStatusCode.Value + "\n";
                            }

                            // get CC error from ccerrormap.ini
                            if (!isAgentLogFile)
                            {
                                // An empty lookup result, whether the key is absent or its value
                                // is empty, falls back to CC501. A found value is read twice: once
                                // for the test and once for the result.
                                string ccErrorvalue = ini.IniReadValue("CCS_TO_EB", logAggrStatusCode.Value) != "" ? ini.IniReadValue("CCS_TO_EB", logAggrStatusCode.Value) : "CC501";
                                resultString += "    CC_ERROR_CODE : " + ccErrorvalue + "\n";
                            }
                        }
                    }
                }

                resultString += "*********************************************************************************\n";
            }
            catch (Exception e)
            {
                // Discards any partial report; the exception message runs straight into the
                // generic sentence with no separator.
                resultString = e.Message;
                resultString += "Some error occured while retrieving the error information";
            }

            return resultString;
        }

        /// <summary>
        /// Appends one timestamped report block to a text file that sits beside the XML. The file
        /// begins with a counter line of the form "Number of OSU errors =N", followed by the blocks
        /// in order.
        /// </summary>
        public void UpdateCCErrorFile(string CCLogToolXmlPath)
        {
            string content_String = "";
            string file_String = "";

            int CCerrorCount = 0;
            string strCCerrorCount = "Number of OSU errors =";
            bool bFound = false;
            
            string filename = CCLogToolXmlPath;
            bool bdeleteFile = false;

            // Runs Parse in agent mode, so no ini codes are written. If either file is missing,
            // the placeholder text is logged like any other report.
            content_String = Parse(CCLogToolXmlPath, true);

            if (content_String != "")
            {
                // The text file's name comes from replacing CCLogToolXML.xml in the given path
                // with CustomerCentralError.txt.
                filename = CCLogToolXmlPath.Replace("CCLogToolXML.xml", "CustomerCentralError.txt");

                try
                {
                    if (File.Exists(filename))
                    {
                        string s;

                        //To Get CC error count
                        StreamReader sr = new StreamReader(filename);
                        // Stops at the first line that contains the counter prefix; s is null if
                        // the end of the file is reached first.
                        while ((s = sr.ReadLine()) != null)
                        {
                            if (s.Contains(strCCerrorCount))
                            {
                                bFound = true;
                                break;
                            }
                        }
                        sr.Close();

                        if ((s != null) && (bFound != false))
                        {
                            int count = s.Length - (s.LastIndexOf("=") + 1);

                            // Takes everything after the last '='; for example, "Number of OSU
                            // errors =7" yields 7.
                            CCerrorCount = Convert.ToInt16(s.Substring(s.LastIndexOf("=") + 1, count));
                        }
                        else
                        {
                            // A file with no counter line is deleted and written again from
                            // scratch.
                            bdeleteFile = true;
                        }
                    }

                    // Limit total error count to 10. After 10 error logs the file is started anew
                    if ((CCerrorCount == maxentries) || (CCerrorCount > maxentries) || bdeleteFile)
                    {
                        // After this delete, the append below creates a fresh file that starts
                        // with a new counter line.
                        File.Delete(filename);
                        CCerrorCount = 0;
                    }

                    if (CCerrorCount == 0)
                    {
                        // A new file gets the counter line first, for example "Number of OSU
                        // errors =1" followed by blank lines, ahead of its first report block.
                        file_String += strCCerrorCount + ++CCerrorCount + "\n\n\n";
                    }
                    else
                    {
                        // An existing file has its counter raised in place by replacing the text,
                        // for example =3 becomes =4, before the new block is appended.
                        File.WriteAllText(filename, File.ReadAllText(filename).Replace(strCCerrorCount + CCerrorCount, strCCerrorCount + ++CCerrorCount));
                    }

                    // CC error time stamp
                    file_String += "************** OSU at " + DateTime.Now.ToString("HH:mm:ss dd-MM-yyyy") + "********************\n\n";

                    file_String += content_String + "\n\n";

                    // Converts every \n to CRLF after all the pieces are joined, including those
                    // inside the report from Parse.
                    file_String = file_String.Replace("\n", "\r\n");

                    // create the new txt file or open existed one
                    StreamWriter sw = new StreamWriter(filename, true);

                    // The writer is opened in append mode, so the block goes to the end of the
                    // existing or newly created file.
                    sw.Write(file_String);
                    sw.Close();
                }
                catch (Exception e)
                {
                    // On any failure, the file is replaced by the exception message and a generic
                    // sentence, and earlier blocks and the counter line are lost. The next run
                    // then finds no counter line and recreates the file.
                    if (File.Exists(filename))
                        File.Delete(filename);

                    StreamWriter sw = new StreamWriter(filename, true);
                    file_String = e.Message;
                    file_String += "Some error occured while writing into the file.";
                    sw.Write(file_String);
                    sw.Close();
                }
            }
        }
    }
}
