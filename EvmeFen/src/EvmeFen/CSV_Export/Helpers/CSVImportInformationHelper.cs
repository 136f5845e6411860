/*
 * Shows the CSV export information and summary dialogs modally through UtilityClass.ShowDialog,
 * and returns a result only for the information dialog.
 */
using EvmeFen.Common.Utility;
using EvmeFen.CSV_Export.Views;
using System.Windows;
namespace EvmeFen.CSV_Export.Helpers
{
    public static class CSVImportInformationHelper
    {
        public static bool LaunchCSVExportInfoDialog(bool showErrorInfo)
        {
            bool? dialogResult = UtilityClass.ShowDialog(new CSVExportInformation(showErrorInfo), true);
            // A null dialog result counts as false, so only an explicit true confirms.
            return dialogResult != null && dialogResult.Value;
        }

        public static void LaunchCSVExportSummaryInfoDialog(string summaryInfo)
        {
            UtilityClass.ShowDialog(new CSVExportSummary(summaryInfo), true);
        }
    }
}
