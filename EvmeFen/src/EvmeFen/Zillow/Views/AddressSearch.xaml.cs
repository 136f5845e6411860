/*
 * Code-behind for the address-search page. It loads its XAML and binds it to a new
 * AddressSearchViewModel that is given the hosting window.
 */
using System.Windows;
using System.Windows.Controls;
using EvmeFen.Zillow.ViewModel;

namespace EvmeFen.Zillow.Views
{
    /// <summary>
    /// Interaction logic for AddressSearch.xaml
    /// </summary>
    public partial class AddressSearch : UserControl
    {
        public AddressSearch(Window parentWindow)
        {
            InitializeComponent();
            this.DataContext = new AddressSearchViewModel(parentWindow);
        }
    }
}
