/*
 * Hosts every rent-receipt screen in one window class. The constructor loads the XAML, registers
 * the window with ModalDialogHelper, and then picks the content view and title from the WindowType
 * value. Most views receive the window itself, which lets their view models close it.
 */
using Garmevo.Capabilities.Helper;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvmeFen.RentReceipt.Views.Base
{
    /// <summary>
    /// Interaction logic for RentReceiptBaseWindow.xaml
    /// </summary>
    internal partial class RentReceiptBaseWindow : Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RentReceiptBaseWindow(WindowType windowType)
        {
            this.InitializeComponent();
            ModalDialogHelper.SetParent(this);
            // A WindowType with no matching case leaves Content and Title exactly as the XAML set
            // them.
            switch (windowType)
            {
                case WindowType.RENT_RECEIPT:
                    {
                        this.Title = "Create Receipt - Rental Receipt";
                        this.Content = new TenantReceiptView(this);
                        break;
                    }
                case WindowType.RENT_DESIGNER:
                    {                        
                        this.Content = new RentDesignerView(this);
                        this.Title = "Receipt Designer";
                        break;
                    }
                case WindowType.SET_LAYOUT_FONTS:
                    {
                        this.Content = new SetLayoutFontView(this);
                        this.Title = "Set Layout Fonts";
                        break;
                    }
                case WindowType.FONT_COLOR_PICKER:
                    {
                        // This is the one view built without a reference to the window.
                        this.Content = new ColorFontChooser();
                        this.Title = "Font Color Picker";
                        break;
                    }
                case WindowType.VIEW_RECEIPT:
                    {
                        this.Content = new ShowReceiptView(this);
                        this.Title = "View Rent Receipts";
                        break;
                    }
                case WindowType.PREVIEW_RECEIPT:
                    {
                        // PreviewReceiptView receives this window, which lets the preview close it
                        // on Escape.
                        this.Content = new PreviewReceiptView(this);
                        this.Title = "Rent Receipt";
                        break;
                    }
                case WindowType.SIGNATURE:
                    {
                        this.Content = new AddSignatureView(this);
                        this.Title = "Add Signature";
                        break;
                    }
            }
        }
    }
}
