/*
 * Declares one report call that picks its report by a three-value reportType.
 */
namespace Intuit.Dalvevik.Quicken.Capabilities.Reports
{
    public interface IReport
    {
        void GenerateReport(reportType report);
    }

    public enum reportType
    {
        ItemizedCategories,
        ItemizedPayees,
        ItemizedTags
    }
}
