using System.Windows.Controls;
using System.Windows;
using EvmeFen.LaunchPad.Model;

namespace EvmeFen.LaunchPad.Views
{
    /// <summary>
    ///     Interaction logic for LaunchPadDashboard.xaml
    /// </summary>
    public partial class LaunchPadDashboard : UserControl
    {
        public LaunchPadDashboard(string launchPadDataJson, bool isCollapsed)
        {
            InitializeComponent();
            // The panel binds entirely to the model built from the JSON and collapsed state.
            this.DataContext = LaunchPadHelper.ShowLaunchPad(launchPadDataJson, isCollapsed);
        }

        private void OnSettingButtonClick(object sender, RoutedEventArgs e)
        {
            // A context menu sits outside the visual tree and does not inherit the button's
            // DataContext, so it is copied here before opening.
            var buttonObj = (Button)sender;// Current source is set to the context menu since this button is the setting wheel icon
            buttonObj.ContextMenu.DataContext = buttonObj.DataContext;// sets the DataContex accordingly
            buttonObj.ContextMenu.IsOpen = true;
        }
    }
}
