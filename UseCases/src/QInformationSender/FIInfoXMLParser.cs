using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace QInformationSender
{
    public class FIInfoXMLParser // Class that parses the FI info file and returns a detailed string
    {
        public const int maxentries = 10;

        /// <summary>
        /// This fixed INI path and the XML must both exist, otherwise Parse returns only the
        /// placeholder line.
        /// </summary>
        private static string iniFilePath = "C:\\ProgramData\\Intuit\\Garmevo\\INET\\COMMON\\LOCALWEB\\QONLERR\\ccerrormap.ini";

        /// <summary>
        /// Builds a text report per FI element and its ACCOUNT elements. It never returns an empty
        /// string: it yields the placeholder, the report or an error message.
        /// </summary>
        public string Parse(string FIInfoXmlPath, bool isAgentLogFile = false)
        {
            string rString = "";
            bool isinifilepresent = File.Exists(iniFilePath);
            bool isxmlfilepresent = File.Exists(FIInfoXmlPath);
            CCErrorCodeINIParser CCErrorINIFileread = null;
            string CCErrorValueINItoread = "";
            if ((isinifilepresent == false) || (isxmlfilepresent == false))
            {
                rString += "This information will be populated only when an online banking error occurs\n";
                return rString;
            }
            else
            {

                try
                {
                    CCErrorINIFileread = new CCErrorCodeINIParser(iniFilePath);
                    XDocument doc = XDocument.Load(FIInfoXmlPath);

                    // Descendants finds FI at any depth, but only elements without a namespace.
                    List<XElement> institutions = doc.Descendants("FI").ToList();
                    int i = 0, j = 0;
                    foreach (var current in institutions)
                    {
                        var customeridfi = current.Attribute("TP_CUSTOMER_ID");
                        var institd = current.Attribute("TP_INSTITUTION_ID");
                        var institname = current.Attribute("TP_INSTITUTION_NAME");
                        var institurl = current.Attribute("URL_HOME_APP");
                        var StatusCodeForInst = current.Element("REFRESH_STATUS_CODE");
                        int start = -1;
                        int start2 = -1;
                        string cCErrorStartString = "<code>";
                        string netConnectStartOcurrence = "";


                        rString += "*******************Institution " + (++i) + "*************************************\n";
                       
                        if (institd != null) rString += "INSTITUTION_ID : " + institd.Value + "\n";

                        if (institname != null) rString += "INSTITUTION_NAME : " + institname.Value + "\n";

                        if (institurl != null) rString += "INSTITUTION URL : " + institurl.Value + "\n";

                        if (customeridfi != null) rString += "TP_CUSTOMER_ID : " + customeridfi.Value + "\n";



                        if (StatusCodeForInst != null)
                        {
                            rString += "RefreshAccountsInteractive Status : " + StatusCodeForInst.Value + "\n";
                            // Agent-log mode takes the code from the status element's first child
                            // node instead of AGGR_STATUS_CODE, and skips the INI mapping.
                            if (isAgentLogFile)
                            {
                                //Parsing Net connect error in agentlog file.
                                start = StatusCodeForInst.FirstNode.ToString().LastIndexOf(cCErrorStartString);
                                start2 = StatusCodeForInst.FirstNode.ToString().LastIndexOf("</code>");
                                if ((start != -1) && (start2 != -1))
                                {
                                    // Takes the text between the last <code> and the last </code>.
                                    // For "<code>105</code>", start=0 and start2=9, so the length
                                    // is 9-0-6=3, giving "105". An empty status element has no
                                    // FirstNode and throws, which replaces the whole report.
                                    netConnectStartOcurrence = StatusCodeForInst.FirstNode.ToString().Substring(start + cCErrorStartString.Length, (start2 - start - cCErrorStartString.Length));
                                }

                            }
                        }
                        j = 0;
                        foreach (var currentTx in current.Descendants("ACCOUNT").ToList())
                        {

                            rString += "-----------ACCOUNT " + (++j) + "------------------------\n";

                            var tp_accountid = currentTx.Attribute("TP_ACCOUNT_ID");
                            var aggrstatuscode = currentTx.Element("AGGR_STATUS_CODE");

                            if (tp_accountid != null)
                            {
                                rString += "    TP_ACCOUNT_ID : " + tp_accountid.Value + "\n";
                            }


                            if (aggrstatuscode != null)
                            {
                                // The extracted code is kept per institution, so every account of
                                // that institution shows the same value.
                                if (netConnectStartOcurrence != "" && isAgentLogFile != false)
                                    rString += "    AGGR_STATUS_CODE : " + netConnectStartOcurrence + "\n";
                                else
                                    rString += "    AGGR_STATUS_CODE : " + aggrstatuscode.Value + "\n";
                                if (!isAgentLogFile)
                                {
                                    // An empty CCS_TO_EB lookup result is reported as CC501.
                                    CCErrorValueINItoread = CCErrorINIFileread.IniReadValue("CCS_TO_EB", aggrstatuscode.Value) != "" ? CCErrorINIFileread.IniReadValue("CCS_TO_EB", aggrstatuscode.Value) : "CC501";
                                    rString += "    CC_ERROR_CODE : " + CCErrorValueINItoread + "\n";
                                }

                            }
                        }
                    }
                    rString += "*********************************************************************************\n";
                }
                catch (Exception e)
                {
                    // Any failure discards the partial report, and only the exception text plus
                    // the fixed sentence is returned.
                    rString = e.Message;
                    rString += "Some error occured while retrieving the error information";
                }
            }

            return rString;
        }

        /// <summary>
        /// Appends the agent-mode report to CustomerCentralError.txt, whose counter line "Number of
        /// OSU errors =N" counts entries. At ten the file is deleted and counting restarts at 1.
        /// </summary>
        public void UpdateCCErrorFile(string CCLogToolXmlPath)
        {
            string ccerrstring = "";
            string msgstring = "";
            int curroccurance = 0;
            string OSUOccurance;
            string OSUOccuranceValue;
            int OSUErrStrIndex;
            bool isregEntryofOSU = false;
            string MaintainanceFile = CCLogToolXmlPath; // Declaring it to the old CCLogToolXML file
            bool CCMaintainanceFileEntryRead = false; // Flag to define, if the old/update (0 or 1) to be removed for file cleanup
            OSUOccurance = "Number of OSU errors =";
            ccerrstring = Parse(CCLogToolXmlPath, true);
            // Parse always returns some text, so this block runs on every call.
            if (ccerrstring != "") // If there is any CC error in the XML
            {
                // Replace is case-sensitive. A path without CCLogToolXML.xml stays unchanged, and
                // the input file itself becomes the log.
                MaintainanceFile = CCLogToolXmlPath.Replace("CCLogToolXML.xml", "CustomerCentralError.txt"); // Replace for the CC Error file
                try
                {
                    if (File.Exists(MaintainanceFile))
                    {
                        //Get the current value
                        string line;
                        StreamReader sr = new StreamReader(MaintainanceFile); // Open the file CustomerCentralError.txt, already existing - read the content
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line.Contains(OSUOccurance)) // Exit not before "Number of OSU errors =", to capture the new index of OSU error happenings
                            {
                                isregEntryofOSU = true;
                                break;
                            }
                        }
                        sr.Close();
                        if ((line != null) && (isregEntryofOSU != false))
                        {
                            // The count is everything after the last '=', so "Number of OSU errors
                            // =7" gives "7". Non-numeric text or a value beyond Int16 throws and
                            // reaches the catch.
                            OSUErrStrIndex = line.Length - (line.LastIndexOf("=") + 1);
                            // after get the matched string count now you need to get number of occurrence which come after search string
                            OSUOccuranceValue = line.Substring((line.LastIndexOf("=") + 1), OSUErrStrIndex);
                            curroccurance = Convert.ToInt16(OSUOccuranceValue);
                        }
                        else
                        {
                            CCMaintainanceFileEntryRead = true; // Customerentrycentral.txt file cleanup
                        }
                    }
                    // A count of ten or more, or a file lacking the counter line, is deleted so
                    // the log restarts at 1.
                    if ((curroccurance == maxentries) || (curroccurance > maxentries) || CCMaintainanceFileEntryRead)
                    {   //If the number of occurrence of OSU errors > 10 or 
                        // If the Customercentralerror.txt file opened does not have the entry "Number of OSU errors =" - cleanup the file 
                        // Delete the current maintenance log file, so that new entries can be logged with a latest OSU instance count of "Number of OSU errors = 1"
                        File.Delete(MaintainanceFile);
                        // initialize OSU occurrence to "0"
                        curroccurance = 0;
                    }
                    if (curroccurance == 0)
                    {
                        //Create new or overwrite the customer central error file which stores the last 10 error value of CC
                        // This runs when the Maintainancefile is called for the first time - which is when QA or user faces first time error
                        // Also if the maintainance file does not exists
                        // Also if the file does not have the entry of "Number of OSU errors ="
                        msgstring += OSUOccurance + ++curroccurance + "\n\n\n";
                    }
                    else
                    {
                        // Just modify occurance number if the "Number of OSU errors =" exists in the old/update(0 or 1) maintainance file.
                        File.WriteAllText(MaintainanceFile, File.ReadAllText(MaintainanceFile).Replace(OSUOccurance + curroccurance, OSUOccurance + (++curroccurance)));
                    }
                    msgstring += "************** OSU at " + (DateTime.Now.ToString("HH:mm:ss dd-MM-yyyy")) + "********************\n\n";
                    msgstring += ccerrstring + "\n\n";
                    msgstring = msgstring.Replace("\n", "\r\n");
                    StreamWriter sw = new StreamWriter(MaintainanceFile, true);
                    sw.Write(msgstring);
                    sw.Close();
                }
                catch (Exception e)
                {
                    //remove the file 
                    if (File.Exists(MaintainanceFile))
                    {
                        // Earlier entries are lost and only the error message is written. With no
                        // counter line, that file is deleted and restarted on the next call.
                        File.Delete(MaintainanceFile);
                    }
                    // open new file in create mode
                    StreamWriter sw = new StreamWriter(MaintainanceFile, true);
                    msgstring = e.Message;
                    msgstring += "Some error occured while writing into the file.";
                    // write the content in file
                    sw.Write(msgstring);
                    sw.Close();
                }
            }
        }
    }
}
