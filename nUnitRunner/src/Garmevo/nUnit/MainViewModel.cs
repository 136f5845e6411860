/*
 * View model for the test runner window: it resolves the test assembly path next to the executing
 * assembly and exposes two commands. Loading discovers tests into TestCases. Running passes the
 * selected cases to a new TestRunnerService and replaces TestResults with its output. Each command
 * creates and disposes its own service, so no engine is held between calls.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Garmevo.Interface.App;

namespace Garmevo.nUnit
{
    internal class MainViewModel:ViewModelBase
    {
        #region File path
        private string testAssemblyPath = "nUnitTests.dll";

        #endregion

        #region Properties
        public ObservableCollection<TestCaseInfo> TestCases
        {
            get { return testCases; }
            set { testCases = value; }
        }

        public ObservableCollection<TestResultInfo> TestResults
        {
            get { return testResults; }
            set { testResults = value; }
        }

        private ObservableCollection<TestCaseInfo> testCases = new ObservableCollection<TestCaseInfo>();
        private ObservableCollection<TestResultInfo> testResults = new ObservableCollection<TestResultInfo>();
        #endregion

        #region Commands

        public ICommand LoadTestsCommand { get; }
        public ICommand RunSelectedTestsCommand { get; }

        #endregion
        public MainViewModel()
        {
            // The assembly's directory plus a backslash is prefixed, so the file name becomes, for
            // example, <dir>\nUnitTests.dll.
            string pluginDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";
            testAssemblyPath = pluginDirectory + testAssemblyPath;
            this.LoadTestsCommand = new RelayCommand(OnLoadTestsCommand);
            this.RunSelectedTestsCommand = new RelayCommand(OnRunSelectedTestsCommand);
        }
        private void OnLoadTestsCommand()
        {
            // When the file is missing nothing happens and the current list stays; a failed
            // discovery returns an empty list, which still clears it.
            if (File.Exists(testAssemblyPath))
            {
                using (TestRunnerService service = new TestRunnerService(testAssemblyPath))
                {
                    var tests = service.DiscoverTests();
                    // Clearing and re-adding in place lets bindings to the same collection see the
                    // change.
                    TestCases.Clear();
                    foreach (var test in tests)
                    {
                        TestCases.Add(test);
                    }
                }
            }
        }

        private void OnRunSelectedTestsCommand()
        {
            var selectedTests = TestCases.Where(t => t.IsSelected).ToList();
            // With nothing selected, no service is created and the previous results stay.
            if (!selectedTests.Any()) return;

            using (TestRunnerService service = new TestRunnerService(testAssemblyPath))
            {
                var results = service.RunTests(selectedTests);
                TestResults.Clear();
                foreach (var result in results)
                {
                    TestResults.Add(result);
                }
            }
        }


    }
}
