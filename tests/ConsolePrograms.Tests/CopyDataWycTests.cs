using System.IO;
using Xunit;

namespace ConsolePrograms.Tests
{
    [Collection("CommonAppData")]
    public class CopyDataWycTests
    {
        [Fact]
        public void CopiesWycBesideTheExeIntoProgramDataQuicken_AndKeepsAnExistingCopy()
        {
            string target = Path.Combine(ConsoleRunner.CommonAppData, "Quicken");
            string dst = Path.Combine(target, "quicken.wyc");
            bool madeFolder = !Directory.Exists(target);
            Directory.CreateDirectory(target);
            File.Delete(dst);
            string dir = ConsoleRunner.Install("CopyDataWyc.exe");
            try
            {
                File.WriteAllText(Path.Combine(dir, "quicken.wyc"), "first");
                ConsoleRunner.Run(dir, "CopyDataWyc.exe");
                Assert.Equal("first", File.ReadAllText(dst));

                File.WriteAllText(Path.Combine(dir, "quicken.wyc"), "second");
                ConsoleRunner.Run(dir, "CopyDataWyc.exe");
                Assert.Equal("first", File.ReadAllText(dst));
            }
            finally
            {
                File.Delete(dst);
                if (madeFolder) Directory.Delete(target, true);
                Directory.Delete(dir, true);
            }
        }
    }
}
