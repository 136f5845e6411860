using System.IO;
using Xunit;

namespace ConsolePrograms.Tests
{
    [Collection("CommonAppData")]
    public class TSMSwitchTests
    {
        [Theory]
        [InlineData("27.1.18.15", "", "MasterSwitch=0\r\n")]                   // one of the two builds: switch forced off
        [InlineData("27.1.18.16", "MasterSwitch=0\r\n", "MasterSwitch=\r\n")]  // any other build: a leftover 0 is cleared
        public void SetsTheTsmMasterSwitchByTheQuickenBuild(string build, string before, string after)
        {
            using (var program = new Installed("TSMSwitch.exe"))
            using (var data = new AppDataScope("Quicken"))
            {
                string qw = ProgramFile.Write(Path.Combine(program.Dir, "qw.exe"), build);
                string ini = data.Write("Config/Quicken.ini", "[Quicken]\r\nExePath=" + qw + "\r\n[TSM]\r\n" + before);
                program.Run();
                Assert.Equal("[Quicken]\r\nExePath=" + qw + "\r\n[TSM]\r\n" + after, File.ReadAllText(ini));
            }
        }
    }
}
