using System.IO;
using Xunit;

namespace ConsolePrograms.Tests
{
    [Collection("CommonAppData")]
    public class QuickenCleanupTests
    {
        [Fact]
        public void ReplacesTheAnswerWorksPackagesBesideQuickenWithEmptyFiles()
        {
            string[] packages = { "aw5enrun.msi", "AW5ENRun.msm", "AW5FRRun.msm", "AW5LangIndRun.msm" };
            using (var program = new Installed("QuickenCleanup.exe"))
            using (var data = new AppDataScope("Quicken"))
            {
                string answerWorks = Directory.CreateDirectory(Path.Combine(program.Dir, "AnswerWorks")).FullName;
                foreach (string package in packages) File.WriteAllText(Path.Combine(answerWorks, package), "package");
                data.Write("Config/Quicken.ini", "[Quicken]\r\nExePath=" + Path.Combine(program.Dir, "qw.exe") + "\r\n");
                program.Run();
                foreach (string package in packages) Assert.Equal(0, new FileInfo(Path.Combine(answerWorks, package)).Length);
            }
        }

        [Fact]
        public void QuickenSectionWithoutExePath_ExitsAndTouchesNothing()
        {
            using (var program = new Installed("QuickenCleanup.exe"))
            using (var data = new AppDataScope("Quicken"))
            {
                string package = Path.Combine(Directory.CreateDirectory(Path.Combine(program.Dir, "AnswerWorks")).FullName, "aw5enrun.msi");
                File.WriteAllText(package, "package");
                data.Write("Config/Quicken.ini", "[Quicken]\r\nAUTOBACKUP=5\r\n");
                Assert.Equal(0, program.Run());
                Assert.Equal("package", File.ReadAllText(package));
            }
        }
    }
}
