using System.IO;
using Xunit;

namespace ConsolePrograms.Tests
{
    [Collection("CommonAppData")]
    public class MCPPollUtilityTests
    {
        [Theory]
        [InlineData("Quicken", "Inet/Common/Localweb/Mcp/mcp.ini")]
        [InlineData("Intuit", "Garmevo/Inet/Common/Localweb/Mcp/mcp.ini")]   // fallback: no copy under Quicken
        public void CopiesMcpIniBesideTheExeOverTheInstalledCopy(string folder, string installedCopy)
        {
            using (var program = new Installed("MCPPollUtility.exe"))
            using (var data = new AppDataScope(folder))
            {
                string target = data.Write(installedCopy, "old");
                File.WriteAllText(Path.Combine(program.Dir, "mcp.ini"), "new");
                program.Run();
                Assert.Equal("new", File.ReadAllText(target));
            }
        }
    }
}
