using System.IO;
using Xunit;

namespace ConsolePrograms.Tests
{
    [Collection("CommonAppData")]
    public class Quicken2019Tests
    {
        [Fact]
        public void CopiesThe2018FidirTxtInto2019()
        {
            using (var program = new Installed("Quicken2019.exe"))
            using (var data = new AppDataScope("Quicken"))
            {
                data.Write("INET/COMMON/Localweb/Banklist/2018/fidir.txt", "banks");
                program.Run();
                Assert.Equal("banks", File.ReadAllText(data["INET/COMMON/Localweb/Banklist/2019/fidir.txt"]));
            }
        }
    }
}
