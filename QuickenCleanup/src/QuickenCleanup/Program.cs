/*
 * Reads the Quicken executable path from the shared Quicken.ini, then replaces four AnswerWorks
 * installer files beside it with empty files of the same names. It stops quietly when the path is
 * missing or any file step fails.
 */
using QuickenTSMTest;
using System;
using System.IO;

namespace QuickenCleanup
{
    class Program
    {
        static void Main(string[] args)
        {
            string quickenString = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Quicken\\Config\\Quicken.ini";
            
            // ReadString returns an empty string when the key is absent, so the check below ends
            // the program.
            string exeFile = IniParser.ReadString("Quicken", "Exepath", quickenString);
            if (string.IsNullOrEmpty(exeFile))
                return;
            string exePath = Path.GetDirectoryName(exeFile);
            if (string.IsNullOrEmpty(exePath))
                return;
            try
            {
                System.IO.File.Delete(exePath + "\\AnswerWorks\\aw5enrun.msi");
                System.IO.File.Delete(exePath + "\\AnswerWorks\\AW5ENRun.msm");
                System.IO.File.Delete(exePath + "\\AnswerWorks\\AW5FRRun.msm");
                System.IO.File.Delete(exePath + "\\AnswerWorks\\AW5LangIndRun.msm");
                // Creation runs only after all four deletions succeed; any exception skips the
                // remaining steps silently.
                System.IO.File.Create(exePath + "\\AnswerWorks\\aw5enrun.msi");
                System.IO.File.Create(exePath + "\\AnswerWorks\\AW5ENRun.msm");
                System.IO.File.Create(exePath + "\\AnswerWorks\\AW5FRRun.msm");
                System.IO.File.Create(exePath + "\\AnswerWorks\\AW5LangIndRun.msm");
            }
            catch
            { }
        }
    }
}
