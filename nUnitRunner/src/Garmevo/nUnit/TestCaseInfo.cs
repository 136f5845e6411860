/*
 * One discovered test case, with a flag marking it selected to run.
 */
using System.Runtime.CompilerServices;

namespace Garmevo.nUnit
{
    internal class TestCaseInfo
    {
        public string FullName { get; set; }
        public string Name { get; set; }
        public bool IsSelected { get; set; }
    }
}
