/*
 * Plain data types that describe a receipt layout. DesignerData pairs a FontInfo and a
 * DesignerFlags set of show/hide switches with one ControlRect for each receipt element, plus a
 * transaction ID and a layout name. None of these types has behavior. Every member is a settable
 * property except in ControlRect, whose four coordinates are public fields.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Windows.Media;

namespace EvmeFen.RentReceipt.Model
{
    #region ControlRect
    /// <summary>
    /// These are public fields, not properties, so WPF data binding cannot bind to them directly,
    /// because it resolves only properties.
    /// </summary>
    public class ControlRect
    {
        public double x;
        public double y;
        public double cx;
        public double cy;
    }
    #endregion
    #region DesignerFlags
    public class DesignerFlags
    {
        public bool ShowTitle { get; set; }
        public bool ShowReceiptDate { get; set; }
        public bool ShowRentFromDate { get; set; }
        public bool ShowRentTillDate { get; set; }
        public bool ShowReceiptNumber { get; set; }
        public bool ShowAddrProp { get; set; }
        public bool ShowBalance { get; set; }
        public bool ShowAddrRcvdBy { get; set; }
        public bool ShowAddrRcvdFrom { get; set; }
        public bool ShowCheck { get; set; }
        public bool ShowMoneyOrder { get; set; }
        public bool ShowOnlineTxfr { get; set; }

    }
    #endregion
    #region DesignerData
    /// <summary>
    /// Helper class to store/get the Designer information
    /// </summary>
    public class DesignerData
    {
        public bool IsDefault { get; set; }
        public FontInfo FontData { get; set; }
        public ControlRect RectTitle { get; set; }
        public ControlRect RectReceiptNum { get; set; }
        public ControlRect RectReceiptDate { get; set; }
        public ControlRect RectRentFromDate { get; set; }
        public ControlRect RectRentTillDate { get; set; }
        public ControlRect RectRentDetails { get; set; }
        public ControlRect RectPropertyAddr { get; set; }
        public ControlRect RectRcvdByAddr { get; set; }
        public ControlRect RectRcvdFromAddr { get; set; }
        public ControlRect RectModeOfPayment { get; set; }
        public ControlRect RectMessage { get; set; }
        public DesignerFlags Flags { get; set; }
        public long TransactionID { get; set; }
        public string LayoutName { get; set; }
    }
    #endregion
    #region FontInfo
    public class FontInfo
    {
        /// <summary>
        /// FontFamily, FontStyle, FontStretch and FontWeight are the WPF text types, so their
        /// values can be assigned straight to a control's matching font properties.
        /// </summary>
        public FontFamily Family { get; set; }
        public double Size { get; set; }
        public FontStyle Style { get; set; }
        public FontStretch Stretch { get; set; }
        public FontWeight Weight { get; set; }
        /// <summary>
        /// SolidColorBrush is a WPF Freezable: unless it is frozen, only the thread that created it
        /// may use it.
        /// </summary>
        public SolidColorBrush BrushColor { get; set; }
    }
    #endregion
}
