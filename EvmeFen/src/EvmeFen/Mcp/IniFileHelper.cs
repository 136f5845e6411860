/*
 * Reads settings from an .ini file kept in the machine-wide common application data folder;
 * IsTestMode uses it for a single flag.
 */
using Garmevo.Interface.IniReader;
using System;

namespace EvmeFen.Mcp
{
    class IniFileHelper
    {
        private static string ReadFromFile(string clientIdKey, string tsmSection)
        {
            var iniDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                              @"\Quicken\" + @"Config\Garmevo.ini";

            var iniParser = new IniParser(iniDataPath);
            return iniParser.Read(clientIdKey, tsmSection, "");
        }

        public static bool IsTestMode()
        {
            // Test mode is on only for the exact text "1"; any other value, such as "0" or "true",
            // means off.
            return ReadFromFile("TestMode", "MCP") == "1";
        }
    }
}
