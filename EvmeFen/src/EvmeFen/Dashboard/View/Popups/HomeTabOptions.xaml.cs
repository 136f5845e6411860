/*
 * Popup code-behind that loads its markup, then creates a view model with the caller's mode
 * number, zero-data flag and the popup itself, and uses it as the binding source.
 */
using EvmeFen.Dashboard.ViewModel.Popups;
using System.Windows.Controls.Primitives;

namespace EvmeFen.Dashboard.View.Popups
{
    /// <summary>
    /// Interaction logic for HomeTabOptions.xaml
    /// </summary>
    public partial class HomeTabOptions : Popup
    {
        public HomeTabOptions(int optionsMode,bool zeroDataState)
        {
            InitializeComponent();
            DataContext = new HomeTabOptionsVm(optionsMode, zeroDataState,this);
        }
    }
}
