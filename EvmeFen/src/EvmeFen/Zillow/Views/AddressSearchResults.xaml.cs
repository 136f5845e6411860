/*
 * Code-behind for the search-results page. It loads its XAML and binds it to a new
 * AddressSearchResultsViewModel built from the hosting window and the addresses to display.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using EvmeFen.Zillow.ViewModel;

namespace EvmeFen.Zillow.Views
{
    /// <summary>
    /// Interaction logic for AddressSearchResults.xaml
    /// </summary>
    public partial class AddressSearchResults : UserControl
    {
        public AddressSearchResults(Window parentWindow, List<ZillowAddress> zillowAddress)
        {
            InitializeComponent();
            this.DataContext = new AddressSearchResultsViewModel(parentWindow, zillowAddress);
        }
    }
}
