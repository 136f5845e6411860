/*
 * Builds the signature view's content and binds it to an AddSignatureViewModel created for the
 * window that contains it.
 */
using EvmeFen.RentReceipt.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.RentReceipt.Views
{
    /// <summary>
    /// Interaction logic for AddSignatureView.xaml
    /// </summary>
    public partial class AddSignatureView : UserControl
    {
        public AddSignatureView(Window parentWindow)
        {
            InitializeComponent();
            this.DataContext = new AddSignatureViewModel(parentWindow);
        }
    }
}
