using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Newtonsoft.Json;
using EvmeFen.RentReceipt.ViewModel;

namespace EvmeFen.RentReceipt.Views
{
    /// <summary>
    /// Interaction logic for addSignatureView.xaml
    /// </summary>
    public partial class AddSignatureView : UserControl
    {       
        /// <summary>
        /// This is the constructor for AddSignatureView class.
        /// </summary>
        /// <param name="parentWindow">Parent Window</param>
        public AddSignatureView(Window parentWindow)
        {
            InitializeComponent();            
            // Each view creates its own view model for the given parent window.
            DataContext = new AddSignatureViewModel(parentWindow);
        }
    }
}
