// Stands in for Telerik UI for WPF's Telerik.Windows.Controls.RadToggleButton (not served on NuGet): a plain WPF ToggleButton.
using System.Windows.Controls.Primitives;

namespace Telerik.Windows.Controls
{
    public class RadToggleButton : ToggleButton
    {
    }
}
