/*
 * Lists seven window kinds for rent receipts, implicitly numbered from RENT_RECEIPT at zero to
 * SIGNATURE at six.
 */
using System.Windows;
using System.ComponentModel.Design;
using System.Windows.Interop;

using EvmeFen.RentReceipt.Model;
using EvmeFen.RentReceipt.Views;

namespace EvmeFen.RentReceipt
{
    enum WindowType
    {
        RENT_RECEIPT,
        RENT_DESIGNER,
        SET_LAYOUT_FONTS,
        FONT_COLOR_PICKER,
        VIEW_RECEIPT,
        PREVIEW_RECEIPT,
        SIGNATURE
    }
}
