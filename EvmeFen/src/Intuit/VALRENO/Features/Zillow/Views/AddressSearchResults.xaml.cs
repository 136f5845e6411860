/*
 * Shows a list of candidate addresses: the control loads its markup, then binds to a view model
 * given the hosting window and the address list passed in.
 */
using EvmeFen.Zillow.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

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
            DataContext = new AddressSearchResultsViewModel(parentWindow, zillowAddress);
        }
    }
}
