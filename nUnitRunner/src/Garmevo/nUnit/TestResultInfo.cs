/*
 * One test outcome, holding attribute strings copied from run results.
 */
namespace Garmevo.nUnit
{
    internal class TestResultInfo
    {
        public string Name { get; set; }
        public string Result { get; set; }
        public string Duration { get; set; }
    }
}
