/*
 * Overwrites an existing mcp.ini under common application data with the copy beside the
 * executable, trying a second folder if the first attempt fails.
 */
using System;
using System.IO;

namespace MCPPollUtility
{
    class Program
    {
        static void CopyMcpIniFile()
        {
            var cmdline_args = Environment.GetCommandLineArgs();
            // Element zero is the program path, so the source file is looked for beside the
            // executable.
            var new_file_name = Path.GetDirectoryName(cmdline_args[0]);
            new_file_name += @"\mcp.ini";
            var target_file = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            target_file += @"\Quicken\Inet\Common\Localweb\Mcp\mcp.ini";

            // Only an existing target is overwritten; a missing target is never created.
            if (File.Exists(target_file) && File.Exists(new_file_name))
            {
                File.Copy(new_file_name, target_file, true);
            }
            else
            {
                // Retries under another vendor folder with the same checks.
                target_file = target_file.Replace(@"\Quicken", @"\Intuit\Garmevo");

                if (File.Exists(target_file) && File.Exists(new_file_name))
                {
                    File.Copy(new_file_name, target_file, true);
                }
            }
        }

        static void Main(string[] args)
        {
            CopyMcpIniFile();
        }
    }
}
