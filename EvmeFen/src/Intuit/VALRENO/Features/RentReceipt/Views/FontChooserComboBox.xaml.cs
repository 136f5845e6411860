/*
 * Contract for items that can be compared against a string value, with the result returned as an
 * int.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Quicken.Interface.App;

namespace EvmeFen.RentReceipt.Views
{
    public interface IFontChooserComboBoxItem
    {
        int CompareWithString(string value);
    }
}
