using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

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

        /// <summary>
        /// Copies the program's exe from the test's output into a new folder and returns that folder,
        /// with its config and the Windows API stand-in (stubs/Win32Ini) where the build put them.
        /// </summary>
        public static string Install(string exeName)
        {
            string dir = Path.Combine(Path.GetTempPath(), "cp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string name in new[] { exeName, exeName + ".config", "libwin32ini.so" })
            {
                string built = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
                if (name == exeName || File.Exists(built)) File.Copy(built, Path.Combine(dir, name));
            }
            return dir;
        }

        public static int Run(string dir, string exeName, string args = "")
        {
            return Wait(Start(dir, "mono", "\"" + Path.Combine(dir, exeName) + "\" " + args), exeName);
        }

        /// <summary>
        /// Runs the program in a private mount namespace whose hosts file points <paramref name="host"/>
        /// at 127.0.0.1, so the URL in its code reaches a stand-in the test started there.
        /// </summary>
        public static int RunWithHostAtLoopback(string dir, string exeName, string host)
        {
            string hosts = Path.Combine(dir, "hosts");
            File.WriteAllText(hosts, "127.0.0.1 localhost\n127.0.0.1 " + host + "\n");
            string command = "mount --bind '" + hosts + "' /etc/hosts && exec mono '" + Path.Combine(dir, exeName) + "'";
            return Wait(Start(dir, "unshare", "-m sh -c \"" + command + "\""), exeName);
        }

        /// <summary>
        /// Runs a WinForms program on its own Xvfb screen. Returns the title of the first window it
        /// shows (the program is then ended, as no one is there to answer it), or null when it ends
        /// without showing one.
        /// </summary>
        public static string RunUntilWindow(string dir, string exeName)
        {
            using (Process screen = Start(dir, "Xvfb", "-displayfd 1 -nolisten tcp"))
            {
                string display = ":" + screen.StandardOutput.ReadLine();
                try
                {
                    using (Process program = Start(dir, "mono", "\"" + Path.Combine(dir, exeName) + "\"", display))
                    {
                        for (int i = 0; ; i++)
                        {
                            if (program.WaitForExit(200)) return null;
                            if (i == 300) { program.Kill(); throw new TimeoutException(exeName); }
                            string windows;
                            using (Process list = Start(dir, "xwininfo", "-display " + display + " -root -children"))
                                windows = list.StandardOutput.ReadToEnd();
                            // Mono's X11 driver keeps a hidden window of its own named "mono".
                            Match shown = Regex.Matches(windows, "^\\s+0x[0-9a-f]+ \"(.*)\": \\(", RegexOptions.Multiline)
                                .Cast<Match>().FirstOrDefault(m => m.Groups[1].Value != "mono");
                            if (shown != null)
                            {
                                program.Kill();
                                program.WaitForExit();
                                return shown.Groups[1].Value;
                            }
                        }
                    }
                }
                finally
                {
                    screen.Kill();
                    screen.WaitForExit();
                }
            }
        }

        private static Process Start(string dir, string file, string args, string display = null)
        {
            var psi = new ProcessStartInfo(file, args)
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            if (display != null) psi.EnvironmentVariables["DISPLAY"] = display;
            return Process.Start(psi);
        }

        private static int Wait(Process p, string exeName)
        {
            using (p)
            {
                p.StandardOutput.ReadToEnd();
                p.StandardError.ReadToEnd();
                if (!p.WaitForExit(60000)) { p.Kill(); throw new TimeoutException(exeName); }
                return p.ExitCode;
            }
        }
    }

    /// <summary>A program installed by <see cref="ConsoleRunner.Install"/> for one test; Dispose removes its folder.</summary>
    internal sealed class Installed : IDisposable
    {
        private readonly string exeName;

        public Installed(string exeName)
        {
            this.exeName = exeName;
            Dir = ConsoleRunner.Install(exeName);
        }

        public string Dir { get; }

        public int Run() => ConsoleRunner.Run(Dir, exeName);

        public int RunWithHostAtLoopback(string host) => ConsoleRunner.RunWithHostAtLoopback(Dir, exeName, host);

        public string RunUntilWindow() => ConsoleRunner.RunUntilWindow(Dir, exeName);

        public void Dispose() => Directory.Delete(Dir, true);
    }
}
