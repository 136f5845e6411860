/*
 * Shows one rent-receipt screen in a single WPF window, choosing the view and title from the
 * WindowType passed to the constructor; every view except the font color chooser is given this
 * window as its host.
 */
using Garmevo.Capabilities.Helper;
using System.Windows;

namespace EvmeFen.RentReceipt.Views.Base
{
    /// <summary>
    /// Interaction logic for RentReceiptBaseWindow.xaml
    /// </summary>
    internal partial class RentReceiptBaseWindow : Window
    {
        public RentReceiptBaseWindow(WindowType windowType)
        {
            InitializeComponent();
            // Runs after InitializeComponent and before any view is created, so the helper sees
            // the window before its content is replaced.
            ModalDialogHelper.SetParent(this, true);

            // There is no default branch, so a WindowType not listed here leaves Content and Title
            // as the XAML defines them.
            switch (windowType)
            {
                case WindowType.RENT_RECEIPT:
                    Title = "Create Receipt - Rental Receipt";
                    Content = new TenantReceiptView(this);
                    break;
                case WindowType.RENT_DESIGNER:
                    Content = new RentDesignerView(this);
                    Title = "Receipt Designer";
                    break;
                case WindowType.SET_LAYOUT_FONTS:
                    Content = new SetLayoutFontView(this);
                    Title = "Set Layout Fonts";
                    break;
                case WindowType.FONT_COLOR_PICKER:
                    // Unlike the other views, this one is built without a reference to the window.
                    Content = new ColorFontChooser();
                    Title = "Font Color Picker";
                    break;
                case WindowType.VIEW_RECEIPT:
                    Content = new ShowReceiptView(this);
                    Title = "View Rent Receipts";
                    break;
                case WindowType.PREVIEW_RECEIPT:
                    Content = new PreviewReceiptView(this);
                    Title = "Rent Receipt";
                    break;
                case WindowType.SIGNATURE:
                    Content = new AddSignatureView(this);
                    Title = "Add Signature";
                    break;
            }
        }
    }
}
