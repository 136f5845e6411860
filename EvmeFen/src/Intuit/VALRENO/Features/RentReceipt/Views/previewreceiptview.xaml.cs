using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using EvmeFen.RentReceipt.ViewModel;

namespace EvmeFen.RentReceipt.Views
{
    /// <summary>
    /// Interaction logic for previewReceiptView.xaml
    /// </summary>
    public partial class PreviewReceiptView : UserControl
    {
        /// <summary>
        /// This is the constructor for PreviewReceiptView class.
        /// </summary>
        /// <param name="parentWindow">Parent Window</param>
        public PreviewReceiptView(Window parentWindow)
        {
            InitializeComponent();              
            // Each preview control builds its own view model tied to the given parent window.
            DataContext = new PreviewReceiptViewModel(parentWindow);           
        }
    }
}
