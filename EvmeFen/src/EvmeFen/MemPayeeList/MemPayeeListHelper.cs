/*
 * A single shared instance owns the memorized-payee list view model and forwards data loads,
 * selection, auto-delete frequency and app commands to it; a static method formats amounts.
 */
using EvmeFen.MemPayeeList.ViewModel;
using System.Globalization;

namespace EvmeFen.MemPayeeList
{
    public class MemPayeeListHelper
    {
        /// <summary>
        /// Maximum length of a formatted currency amount string; longer strings are truncated.
        /// </summary>
        public const int GQIF_TXAMTLEN = 32;

        /// <summary>
        /// Formats with thousands separators and two decimals in the invariant culture, then cuts
        /// to maxLength characters. For example, 1234567.891 gives "1,234,567.89", and with
        /// maxLength 5 it gives "1,234".
        /// </summary>
        public static string ConvertAmount(double amount, int maxLength = GQIF_TXAMTLEN)
        {
            string result = amount.ToString("N2", CultureInfo.InvariantCulture);
            if (result.Length <= maxLength)
                return result;
            return result.Substring(0, maxLength);
        }

        private MemorizedPayeeListVm memorizedPayeeListVm = new MemorizedPayeeListVm();
        public MemorizedPayeeListVm MemorizedPayeeListVm
        {
            get { return memorizedPayeeListVm; }
        }

        /// <summary>
        /// Created together with the class, so Instance is never null.
        /// </summary>
        private static MemPayeeListHelper instance = new MemPayeeListHelper();
        public static MemPayeeListHelper Instance
        {
            get { return instance; }
        }

        public void RepopulateData(string memPayeeListData, bool useLastSelectionOfPayee = false)
        {
            memorizedPayeeListVm.PopulateModelData(memPayeeListData, useLastSelectionOfPayee);
        }

        public void SelectMemPayee(int memPayeeIndex)
        {
            memorizedPayeeListVm.SetSelectedPayee(memPayeeIndex);
        }

        public void SetLocalAutoDeleteFrequency(int localAutoDeleteFrequency)
        {
            memorizedPayeeListVm.AutoDeleteFrequency = localAutoDeleteFrequency;
            // Re-runs the list's filter so the new frequency applies at once.
            memorizedPayeeListVm.MemorizedPayeeList.ApplyFilter();
        }

        /// <summary>
        /// Replaces the view model; callers that took the old one from the property still hold the
        /// old instance.
        /// </summary>
        public void ResetViewModel()
        {
            memorizedPayeeListVm = new MemorizedPayeeListVm();
        }

        public void ExecuteAppCommand(char cCmd)
        {
            memorizedPayeeListVm.ExecuteAppCommand(cCmd);
        }
    }
}
