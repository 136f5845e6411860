using System;
using System.Diagnostics;
using System.IO;

namespace ConsolePrograms.Tests
{
    /// <summary>
    /// Runs a console program of the build as its users run it: its exe copied into a folder
    /// of its own (with the files that sit beside it), started under mono with MONO_IOMAP=all.
    /// </summary>
    internal static class ConsoleRunner
    {
        public static string CommonAppData =>
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        /// <summary>Copies the program's exe from the test's output into a new folder and returns that folder.</summary>
        public static string Install(string exeName)
        {
            string dir = Path.Combine(Path.GetTempPath(), "cp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exeName), Path.Combine(dir, exeName));
            return dir;
        }

        public static int Run(string dir, string exeName, string args = "")
        {
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, exeName) + "\" " + args)
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(psi))
            {
                p.StandardOutput.ReadToEnd();
                p.StandardError.ReadToEnd();
                if (!p.WaitForExit(60000)) { p.Kill(); throw new TimeoutException(exeName); }
                return p.ExitCode;
            }
        }
    }
}
