/*
 * Code-behind for the maturity card, which shows the gear button's context menu when the button is
 * clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace EvmeFen.Bonds.View.Cards
{
    public partial class MaturityCard : UserControl
    {
        public MaturityCard()
        {
            InitializeComponent();
        }

        private void GearButton_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            if (button.ContextMenu != null)
            {
                // Placement and target are set before IsOpen so the menu opens directly beneath
                // the button on a normal click.
                button.ContextMenu.Placement = PlacementMode.Bottom;
                button.ContextMenu.PlacementTarget = button;
                button.ContextMenu.IsOpen = true;
            }
        }
    }
}
