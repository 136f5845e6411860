/*
 * Reads single settings from the shared Garmevo.ini file under the machine-wide application data
 * folder. Each public getter names a key and a section and goes through ReadFromFile, which opens
 * a fresh parser on every call and passes an empty default for missing keys.
 */
using System;
using Garmevo.Interface.IniReader;

namespace EvmeFen.Tsm
{
    internal class IniFileHelper : Object
    {
        private static string ReadFromFile(string clientIdKey, string tsmSection)
        {
            // The path is built on each call, so changes to the file are seen without a restart.
            IniParser parser = new IniParser(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Garmevo\\Config\\Garmevo.ini");
            return parser.Read(clientIdKey, tsmSection, "");
        }

        public static string GetConfigDataFromFile(string configId)
        {
            return ReadFromFile(configId, "TSM");
        }

        public static string GetQbpValue()
        {
            return ReadFromFile("QBP", "AFS");
        }

        public static string GetRepushCount()
        {
            return ReadFromFile("RepushCount", "TSM");
        }

        public static bool IsTestMode()
        {
            // Only the exact text "1" turns test mode on; "true" or " 1" do not.
            return ReadFromFile("TestMode", "TSM") == "1";
        }

    }
}
