/*
 * Builds the receipt preview's content and binds it to a PreviewReceiptViewModel created for the
 * window that contains it.
 */
using EvmeFen.RentReceipt.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.RentReceipt.Views
{
    /// <summary>
    /// Interaction logic for PreviewReceiptView.xaml
    /// </summary>
    public partial class PreviewReceiptView : UserControl
    {
        public PreviewReceiptView(Window parentWindow)
        {
            InitializeComponent();
            this.DataContext = new PreviewReceiptViewModel(parentWindow);
        }
    }
}
