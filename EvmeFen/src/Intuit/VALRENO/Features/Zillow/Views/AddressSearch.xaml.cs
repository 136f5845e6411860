/*
 * Builds the address search step: the control loads its markup, then binds to a view model that is
 * given the window hosting it.
 */
using EvmeFen.Zillow.ViewModel;
using System.Windows;
using System.Windows.Controls;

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
            DataContext = new AddressSearchViewModel(parentWindow);
        }
    }
}
