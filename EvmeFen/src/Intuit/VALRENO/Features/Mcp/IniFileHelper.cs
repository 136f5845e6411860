/*
 * Reads settings from the config ini under the common application data folder. IsTestMode, the
 * only public member, reports true only when TestMode in section MCP reads exactly "1", so a
 * missing key or any other value means normal mode; GetEndpoint uses it to add a test query.
 */
using Garmevo.Interface.IniReader;
using System;
using System.IO;
using System.Text;

namespace Intuit.VALRENO.Features.Mcp
{
    class IniFileHelper
    {
        #region Ini File Access
        private static string ReadFromFile(string clientIdKey, string tsmSection)
        {
            StringBuilder targetFile = new StringBuilder(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
            targetFile.Append(@"\Quicken\Config\");
            targetFile.Append(@"Quicken.ini");
            string FilePath = targetFile.ToString();

            IniParser parser = new IniParser(FilePath);
            return parser.Read(clientIdKey, tsmSection, "");
        }

        // Read TestMode setting from Quicken.ini
        public static bool IsTestMode()
        {
            return ReadFromFile("TestMode", "MCP") == "1" ? true : false;
        }

        #endregion
    }
}
