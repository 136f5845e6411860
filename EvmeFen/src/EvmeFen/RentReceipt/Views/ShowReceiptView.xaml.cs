using EvmeFen.RentReceipt.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.RentReceipt.Views
{
    /// <summary>
    /// Interaction logic for ShowReceiptView.xaml
    /// </summary>
    public partial class ShowReceiptView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowReceiptView"/> class.
        /// </summary>
        /// <param name="parentWindow">Parent Window</param>
        public ShowReceiptView(Window parentWindow)
        {
            // InitializeComponent runs first so the bindings declared in the markup pick up this
            // view model once DataContext is assigned.
            this.InitializeComponent();
            //Sets the DataContext if the Usercontrol
            this.DataContext = new ShowReceiptViewModel(parentWindow);
        }
        #endregion
    }//class
     //namespace
}
