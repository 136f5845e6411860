using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace ConsolePrograms.Tests
{
    [Collection("CommonAppData")]
    public class RegistryUpdateTests
    {
        private const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string Us2018 = Uninstall + @"\{62D93E3E-2F8E-42BD-9343-896F4F0031D3}";

        [Fact]
        public void WritesTheInstalledQwExeVersionToTheUninstallEntry()
        {
            // The first key of the entry's path that is not there yet: what the test makes, and removes.
            // (Mono makes HKLM\SOFTWARE on opening it, so subkey names are looked up instead.)
            string made = null, key = null;
            foreach (string name in Us2018.Split('\\'))
            {
                RegistryKey parent = key == null ? Registry.LocalMachine : Registry.LocalMachine.OpenSubKey(key);
                bool exists = parent.GetSubKeyNames().Any(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                if (key != null) parent.Close();
                key = key == null ? name : key + @"\" + name;
                if (!exists) { made = key; break; }
            }
            using (var program = new Installed("RegistryUpdate.exe"))
            using (var data = new AppDataScope("Quicken"))
            {
                try
                {
                    ProgramFile.Write(Path.Combine(program.Dir, "qw.exe"), "27.1.30.12");
                    data.Write("Config/QUICKEN.INI", "[Configuration]\r\nInstallPath=" + program.Dir + "/\r\n");
                    using (RegistryKey entry = Registry.LocalMachine.CreateSubKey(Us2018))
                        entry.SetValue("DisplayVersion", "27.1.0.0");

                    program.Run();

                    using (RegistryKey entry = Registry.LocalMachine.OpenSubKey(Us2018))
                        Assert.Equal("27.1.30.12", entry.GetValue("DisplayVersion"));
                }
                finally
                {
                    if (made != null) Registry.LocalMachine.DeleteSubKeyTree(made, false);
                }
            }
        }
    }
}
