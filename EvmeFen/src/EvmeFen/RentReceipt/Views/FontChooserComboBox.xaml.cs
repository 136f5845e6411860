using System;
using EvmeFen.RentReceipt.Utility;

namespace EvmeFen.RentReceipt.Views
{
    /// <summary>
    /// CompareWithString returns 0 when equal; implementers compare against a string.
    /// </summary>
    public interface IFontChooserComboBoxItem
    {
        /// <summary>
        /// Comparison should be converted to string (Needed to work together with string value)
        /// </summary>
        /// <returns>0 if equal</returns>
        int CompareWithString(string value);
    }
}
