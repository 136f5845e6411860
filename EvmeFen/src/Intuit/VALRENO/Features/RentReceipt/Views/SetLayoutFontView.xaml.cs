namespace EvmeFen.RentReceipt.Views
{
    #region using statements
    using System.Windows;
	using System.Windows.Controls;
	using ViewModel;
	#endregion using statements

    /// <summary>
    /// Interaction logic for SetLayoutFontView.xaml
    /// </summary>
    public partial class SetLayoutFontView : UserControl
    {
        /// <summary>
        /// Constructor to initialize component 
        /// </summary>
        public SetLayoutFontView(Window parentWindow)
        {
            InitializeComponent();
			// The host window goes to the view model, and the view binds to it through
			// DataContext.
			this.DataContext = new SetLayoutFontViewModel(parentWindow);
        }
		
    }
}
