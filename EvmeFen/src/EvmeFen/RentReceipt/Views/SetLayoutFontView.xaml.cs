using EvmeFen.RentReceipt.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.RentReceipt.Views
{
    /// <summary>
    /// Interaction logic for SetLayoutFontView.xaml
    /// </summary>
    public partial class SetLayoutFontView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SetLayoutFontView"/> class.
        /// </summary>
        /// <param name="parentWindow">Parent Window</param>
        public SetLayoutFontView(Window parentWindow)
        {
            // InitializeComponent must run before the DataContext is set, so the named elements
            // exist when bindings resolve against the new view model.
            this.InitializeComponent();
            //Sets the DataContext if the Usercontrol
            this.DataContext = new SetLayoutFontViewModel(parentWindow);
        }
        #endregion
    }//class
     //namespace
}
