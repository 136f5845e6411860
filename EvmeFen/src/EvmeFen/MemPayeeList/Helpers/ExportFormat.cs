/*
 * Names three export formats: comma-separated, plain text and tab-delimited.
 */
namespace EvmeFen.MemPayeeList.Helpers
{
    public enum ExportFormat
    {
        Csv,
        PlainText,
        TabDelimited
    }
}
