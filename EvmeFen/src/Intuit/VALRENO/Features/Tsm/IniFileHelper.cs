/*
 * Reads single values from Quicken.ini under the machine-wide common application data folder,
 * opening a fresh IniParser on every call. The public wrappers fix the section and key: TSM
 * entries keyed by config id, the repush count, the test-mode flag, and the QBP value in the AFS
 * section.
 */
using Garmevo.Interface.IniReader;
using System;

namespace Intuit.VALRENO.Features.Tsm
{

    internal class IniFileHelper
    {
        private static string ReadFromFile(string clientIdKey,string tsmSection)
        {
            string sIniFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Quicken\\Config\\Quicken.ini";        
            IniParser inlIniParser = new IniParser(sIniFilePath);        
            return (inlIniParser.Read(clientIdKey, tsmSection,""));            
        }
        public static string GetConfigDataFromFile(string configId)
        {
            return ReadFromFile(configId,"TSM");
        }

        public static string GetQbpValue()
        {
            return ReadFromFile("QBP", "AFS");
        }
    
        public static string GetRepushCount()
        {
            return ReadFromFile("RepushCount","TSM");
        }

        public static bool IsTestMode()
        {
            string testMode = ReadFromFile("TestMode", "TSM");
            // Only the exact text "1" means test mode, so values such as "true" or " 1" count as
            // off.
            if(testMode == "1")
                return true;
            else
                return false ;
        }

    }
}
