/*
 * Modal window that hosts the Zillow flow. After registering itself through ModalDialogHelper, it
 * opens on the summary page when onlyZestimate is true and on the address search page otherwise.
 */
using System.Windows;
using Garmevo.Capabilities.Helper;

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
            ModalDialogHelper.SetParent(this, true);
            this.Title = "Property Valuation";
            if (onlyZestimate)
            {
                this.Content = new ZillowSummary(this, true);
            }
            else
            {
                this.Content = new AddressSearch(this);
            }
        }
    }
}
