/*
 * Internal list of seven window kinds, numbered 0 for RENT_RECEIPT to 6 for SIGNATURE.
 */
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.RentReceipt
{
    internal enum WindowType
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
