using ObviLio.Helpers;
using Xunit;

namespace Shell.Tests
{
    public class StartTests
    {
        private static AppLoadHelper Parse(params string[] args)
        {
            var helper = new AppLoadHelper();
            helper.ParseCommandLineArguments(args);
            return helper;
        }

        [Fact]
        public void PlainStartShowsSplashAndWindowAndKeepsOneInstance()
        {
            var helper = Parse();
            Assert.True(helper.ShouldShowSplashScreen());
            Assert.True(helper.ShouldShowMainWindow());
            Assert.False(helper.IsPathRunning());
            Assert.False(helper.IsMultipleInstance);
        }

        [Theory]
        // switch, splash, main window, patch running
        [InlineData("s", false, true, false)]
        [InlineData("b", false, false, false)]
        [InlineData("k", false, false, true)]
        [InlineData("x", true, true, false)]
        [InlineData("z", false, true, false)]
        [InlineData("-K", false, false, true)]
        [InlineData("/B", false, false, false)]
        public void EachSwitchDecidesSplashWindowAndPatch(string arg, bool splash, bool window, bool patching)
        {
            var helper = Parse(arg);
            Assert.Equal(splash, helper.ShouldShowSplashScreen());
            Assert.Equal(window, helper.ShouldShowMainWindow());
            Assert.Equal(patching, helper.IsPathRunning());
        }

        [Fact]
        public void MultipleInstanceSwitchChangesNoShowDecision()
        {
            var helper = Parse("/m", "unknown");
            Assert.True(helper.IsMultipleInstance);
            Assert.True(helper.ShouldShowSplashScreen());
            Assert.True(helper.ShouldShowMainWindow());
        }

        [Fact]
        public void SilentAndScheduledTogetherMakeAnUpdate()
        {
            var helper = Parse("s");
            helper.ParseCommandLineArguments(new[] { "b" });
            Assert.False(helper.ShouldShowMainWindow());
            Assert.True(helper.IsPathRunning());
        }
    }
}
