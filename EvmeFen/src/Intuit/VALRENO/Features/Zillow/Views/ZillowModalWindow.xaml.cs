/*
 * Modal window for a property valuation whose first page depends on a flag: the summary page when
 * only the estimate is wanted, otherwise the address search.
 */
using Garmevo.Capabilities.Helper;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.Zillow.Views
{
    /// <summary>
    /// Interaction logic for ZillowModalWindow.xaml
    /// </summary>
    public partial class ZillowModalWindow : Window
    {
        public ZillowModalWindow(bool onlyZestimate)
        {
            InitializeComponent();
            ModalDialogHelper.SetParent(this);
            Title = "Property Valuation";
            // Either page is handed this window as it is built.
            if (onlyZestimate)
            {
                Content = new ZillowSummary(this, true);
            }
            else
            {
                Content = new AddressSearch(this);
            }                        
        }        
    }
}
