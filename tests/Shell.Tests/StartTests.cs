using ObviLio.Helpers;
using Xunit;

// Mono 6.8 can crash when two test threads load the shell's assemblies at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Shell.Tests
{
    public class StartTests
    {
        [Theory]
        // switch, splash, main window
        [InlineData("s", false, true)]
        [InlineData("b", false, false)]
        [InlineData("k", false, false)]
        [InlineData("x", true, true)]
        [InlineData("z", false, true)]
        public void EachSwitchDecidesSplashAndWindow(string arg, bool splash, bool window)
        {
            var helper = new AppLoadHelper();
            helper.ParseCommandLineArguments(new[] { arg });
            Assert.Equal(splash, helper.ShouldShowSplashScreen());
            Assert.Equal(window, helper.ShouldShowMainWindow());
        }
    }
}
