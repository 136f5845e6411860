using EvmeFen.RentReceipt.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.RentReceipt.Views
{
    /// <summary>
    /// Interaction logic for rentViewReceipt.xaml
    /// </summary>
    public partial class RentViewReceiptView : UserControl
    {
        /// <summary>
        /// This is the constructor for RentViewReceiptView class.
        /// </summary>
        /// <param name="parentWindow"></param>
        public RentViewReceiptView(Window parentWindow)
        {
            InitializeComponent();    
            // The view model receives the parent window so it can act on the hosting dialog.
            DataContext = new RentViewReceiptViewModel(parentWindow);
        }
    }
}
