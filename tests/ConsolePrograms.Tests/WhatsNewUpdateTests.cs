using System.IO;
using Xunit;

namespace ConsolePrograms.Tests
{
    [Collection("CommonAppData")]
    public class WhatsNewUpdateTests
    {
        [Fact]
        public void SetsFirstTimeStartAfterPatchInTheExistingQuickenIni()
        {
            using (var program = new Installed("WhatsNewUpdate.exe"))
            using (var data = new AppDataScope("Quicken"))
            {
                string ini = data.Write("Config/Quicken.ini", "[QUICKEN]\r\nfirsttimestartafterpatch=0\r\nOther=2\r\n");
                program.Run();
                Assert.Equal("[QUICKEN]\r\nfirsttimestartafterpatch=1\r\nOther=2\r\n", File.ReadAllText(ini));
            }
        }
    }
}
