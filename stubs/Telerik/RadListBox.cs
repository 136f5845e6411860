// Stands in for Telerik UI for WPF's Telerik.Windows.Controls.RadListBox (not served on NuGet):
// a plain WPF ListBox, enough for the project's LightweightRadListBox to derive from it.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadListBox : ListBox
    {
    }
}
