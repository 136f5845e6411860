/*
 * Hosts the receipt display. Its data and behavior come from a ShowReceiptViewModel built from the
 * parent window.
 */
namespace EvmeFen.RentReceipt.Views
{
    #region using statements
    using System.Windows;
	using System.Windows.Controls;
    using ViewModel;
    #endregion using statements

    #region Class: ShowReceiptView
    /// <summary>
    /// Interaction logic for ShowReceiptView.xaml
    /// </summary>
    public partial class ShowReceiptView : UserControl
    {
        /// <summary>
        /// Constructor to initialize component 
        /// </summary>
        public ShowReceiptView(Window parentWindow)
        {
            InitializeComponent();
            // The view model is created after InitializeComponent and set as the DataContext, so
            // the XAML bindings resolve against it.
            this.DataContext = new ShowReceiptViewModel(parentWindow);
        }
    }
    #endregion Class: ShowReceiptView
}
