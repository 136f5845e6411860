using System;
using System.IO;
using Xunit;

namespace ConsolePrograms.Tests
{
    /// <summary>
    /// 001 Patch.exe. The installed qw.exe is a 2018+ build (major 27), so the program works on
    /// ProgramData\Quicken\Config\QUICKEN.INI; its SmartPatch.exe only leaves a marker file.
    /// </summary>
    [Collection("CommonAppData")]
    public class PatchTests : IDisposable
    {
        private readonly AppDataScope data = new AppDataScope("Quicken");
        private readonly Installed program = new Installed("Patch.exe");
        private readonly string installed = Path.Combine(Path.GetTempPath(), "qw-" + Guid.NewGuid().ToString("N")) + "/";
        private readonly string ini;

        public PatchTests()
        {
            Directory.CreateDirectory(installed);
            ini = data.Write("Config/QUICKEN.INI",
                "[Configuration]\r\nInstallPath=" + installed + "\r\n[Quicken]\r\nAUTOBACKUP=5\r\n");
            ProgramFile.Write(Path.Combine(program.Dir, "SmartPatch.exe"), "1.0.0.0", Path.Combine(program.Dir, "smartpatch.ran"));
        }

        public void Dispose()
        {
            data.Dispose();
            program.Dispose();
            Directory.Delete(installed, true);
        }

        private bool SmartPatchRan => File.Exists(Path.Combine(program.Dir, "smartpatch.ran"));

        private void Versions(string installedVersion, string patchVersion)
        {
            ProgramFile.Write(installed + "qw.exe", installedVersion);
            ProgramFile.Write(Path.Combine(program.Dir, "qw.exe"), patchVersion);
        }

        [Fact]
        public void MondoPatch_SetsAndRestoresTheIniFlagsAroundClosingQuicken_ThenRunsSmartPatch()
        {
            Versions("27.0.0.1", "27.1.0.0");
            File.WriteAllText(Path.Combine(program.Dir, "PatchDependency.zip"), "");
            string runtime = data.Write("Inet/Common/runtime.dat", "[qwversion]\r\nNoRemind=1\r\nNumExit=3\r\n");

            Assert.Null(program.RunUntilWindow());

            Assert.True(SmartPatchRan);
            Assert.Equal("[Configuration]\r\nInstallPath=" + installed + "\r\n[Quicken]\r\nAUTOBACKUP=5\r\n[AFS]\r\nSubscriptionExpired=\r\n",
                File.ReadAllText(ini));
            Assert.Equal("[qwversion]\r\nNoRemind=0\r\nNumExit=0\r\n", File.ReadAllText(runtime));
        }

        [Theory]
        [InlineData("27.0.0.1", "2019-12-31", "Patch")]   // the patch is a newer build than the installed one
        [InlineData("27.1.0.0", "2020-01-02", "Patch")]   // the patch was written after MondoUntil
        [InlineData("27.1.0.0", "2019-12-31", null)]      // same build, written before MondoUntil: allowed
        public void ExpiredSubscription_StopsAtTheMessageUnlessTheMondoPatchIsAllowed(string installedVersion, string patchWritten, string window)
        {
            Versions(installedVersion, "27.1.0.0");
            File.SetLastWriteTime(Path.Combine(program.Dir, "qw.exe"), DateTime.Parse(patchWritten));
            File.WriteAllText(Path.Combine(program.Dir, "PatchDependency.zip"), "");
            File.AppendAllText(ini, "[AFS]\r\nMondoUntil=01/01/2020\r\n");

            Assert.Equal(window, program.RunUntilWindow());

            Assert.Contains("SubscriptionExpired=1", File.ReadAllText(ini));
            Assert.Equal(window == null, SmartPatchRan);
        }

        [Theory]
        [InlineData("27.0.0.1", true, null)]      // files present, installed build differs: patch
        [InlineData("27.1.0.0", true, "Error")]   // already this build: not applicable
        [InlineData("27.0.0.1", false, "Error")]  // patch files missing
        public void NormalPatch_RunsOnlyWithItsFilesPresentAndADifferentInstalledBuild(string installedVersion, bool filesPresent, string window)
        {
            Versions(installedVersion, "27.1.0.0");
            File.WriteAllText(installed + "quickenPatch.exe", "");
            data.Write("client.wyc", "");
            if (filesPresent) File.WriteAllText(installed + "client.wyc", "");

            Assert.Equal(window, program.RunUntilWindow());

            Assert.Equal(window == null, SmartPatchRan);
        }

        [Fact]
        public void NormalPatch_WithNoInstalledQuicken_ReportsMissingFiles()
        {
            ProgramFile.Write(Path.Combine(program.Dir, "qw.exe"), "27.1.0.0");

            Assert.Equal("Error", program.RunUntilWindow());

            Assert.False(SmartPatchRan);
        }
    }
}
