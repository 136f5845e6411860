using System.Windows;
using EvmeFen.LaunchPad.ViewModel;

namespace EvmeFen.LaunchPad.Views
{
    /// <summary>
    /// The launch pad settings dialog: Continue hides the launch pad, Cancel closes.
    /// </summary>
    public partial class LaunchPadSettings : Window
    {
        public LaunchPadSettings()
        {
            InitializeComponent();
            DataContext = new LaunchPadSettingsVm();
        }
    }
}
