/*
 * Wraps the NUnit engine for one test assembly: the constructor creates an engine and a package
 * for the path, and each call makes its own runner and disposes it. DiscoverTests explores all
 * tests, while RunTests runs a filter of chosen full names. Both flatten the returned XML to its
 * test-case elements. Both also set the process model to InProcess, so tests load in the current
 * process.
 */
using NUnit.Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml;
using System.Xml.Linq;

namespace Garmevo.nUnit
{
    internal class TestRunnerService : IDisposable
    {
        private ITestEngine engine;
        private TestPackage package;

        private List<TestCaseInfo> Testtt { get; set; }

        public TestRunnerService(string testAssemblyPath)
        {
            engine = TestEngineActivator.CreateInstance();
            package = new TestPackage(testAssemblyPath);
        }

        public List<TestCaseInfo> DiscoverTests()
        {
            package.AddSetting("ProcessModel", "InProcess");
            using (var runner = engine.GetRunner(package))
            {
                List<TestCaseInfo> list = new List<TestCaseInfo>();
                try
                {
                    // An empty filter explores every test; Descendants flattens nested suites, and
                    // a missing attribute yields null.
                    XmlNode discoveryResult = runner.Explore(TestFilter.Empty);
                    list = XDocument.Parse(discoveryResult.OuterXml)
                        .Descendants("test-case")
                        .Select(tc => new TestCaseInfo
                        {
                            FullName = tc.Attribute("fullname")?.Value,
                            Name = tc.Attribute("name")?.Value,
                            IsSelected = false
                        })
                        .ToList();
                }
                catch (Exception ex)
                {
                    // Any exploration or parsing failure is shown in a message box and an empty
                    // list is returned.
                    ShowError(ex.Message);
                }
                return list;
                
            }
        }

        // Kept out of DiscoverTests so that the WPF assembly is only loaded when there is an error
        // to show (Mono resolves every call of a method when it compiles it).
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowError(string message)
        {
            MessageBox.Show(message);
        }

        public List<TestResultInfo> RunTests(IEnumerable<TestCaseInfo> selectedTests)
        {
            package.AddSetting("ProcessModel", "InProcess");
            using (var runner = engine.GetRunner(package))
            {
                var filterBuilder = new TestFilterBuilder();
                foreach (var test in selectedTests)
                {
                    // Tests are selected by the FullName captured during discovery.
                    filterBuilder.AddTest(test.FullName);
                }
                var filter = filterBuilder.GetFilter();
                // A null listener means no progress events; unlike discovery, failures here are
                // not caught and reach the caller.
                XmlNode runResult = runner.Run(null, filter);
                // Name takes the full name, and Result and Duration keep the raw attribute text.
                return XDocument.Parse(runResult.OuterXml)
                    .Descendants("test-case")
                    .Select(tc => new TestResultInfo
                    {
                        Name = tc.Attribute("fullname")?.Value,
                        Result = tc.Attribute("result")?.Value,
                        Duration = tc.Attribute("duration")?.Value
                    })
                    .ToList();
            }
        }

        public void Dispose()
        {
            // Only the engine is disposed here; runners are disposed by each call's using block.
            engine?.Dispose();
        }
    }
}
