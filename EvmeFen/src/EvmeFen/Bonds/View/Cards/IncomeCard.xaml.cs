/*
 * Code-behind for the income card; its one handler opens the gear button's own context menu
 * directly below the button, and does nothing if the button has none.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.Bonds.View.Cards
{
    public partial class IncomeCard : UserControl
    {
        public IncomeCard()
        {
            InitializeComponent();
        }

        private void GearButton_Click(object sender, RoutedEventArgs e)
        {
            var btn = (Button)sender;
            if (btn.ContextMenu != null)
            {
                btn.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                btn.ContextMenu.PlacementTarget = btn;
                btn.ContextMenu.IsOpen = true;
            }
        }
    }
}
