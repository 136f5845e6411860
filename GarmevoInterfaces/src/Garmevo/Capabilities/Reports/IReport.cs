/*
 * Declares generating one of three itemized report kinds, with ItemizedCategories as value 0.
 */
namespace Garmevo.Capabilities.Reports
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
