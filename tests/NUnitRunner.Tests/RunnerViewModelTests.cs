using System.Linq;
using Garmevo.nUnit;
using Xunit;

namespace NUnitRunner.Tests
{
    /// <summary>
    /// The runner window's job through its view model: nUnitTests.dll (built from data/) sits beside
    /// nUnitRunner.dll in the test output, where the view model looks for it.
    /// </summary>
    public class RunnerViewModelTests
    {
        private static MainViewModel Loaded()
        {
            var vm = new MainViewModel();
            vm.LoadTestsCommand.Execute(null);
            return vm;
        }

        private static void Select(MainViewModel vm, params string[] fullNames)
        {
            foreach (var test in vm.TestCases)
                test.IsSelected = fullNames.Contains(test.FullName);
        }

        [Fact]
        public void LoadsTestsAndRunsTheSelectedOnes()
        {
            var vm = Loaded();
            Assert.Equal(new[] { "Samples.First.Fails", "Samples.First.Passes", "Samples.Second.Passes" },
                vm.TestCases.Select(t => t.FullName).OrderBy(n => n));
            Assert.Contains(vm.TestCases, t => t.Name == "Fails");

            Select(vm, "Samples.First.Passes", "Samples.First.Fails");
            vm.RunSelectedTestsCommand.Execute(null);

            var results = vm.TestResults.OrderBy(r => r.Name).ToList();
            Assert.Equal(new[] { "Samples.First.Fails", "Samples.First.Passes" }, results.Select(r => r.Name));
            Assert.Equal(new[] { "Failed", "Passed" }, results.Select(r => r.Result));
        }
    }
}
