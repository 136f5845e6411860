// Stands in for Telerik UI for WPF's Telerik.Windows.DragDrop.DragVisual (not served on NuGet): a plain WPF
// ContentControl that a drag-visual provider fills with the dragged item.
using System.Windows.Controls;

namespace Telerik.Windows.DragDrop
{
    public class DragVisual : ContentControl
    {
    }
}
