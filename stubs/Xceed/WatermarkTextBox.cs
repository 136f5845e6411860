// Stands in for the Xceed WPF toolkit's Xceed.Wpf.Toolkit.WatermarkTextBox (not served on NuGet): a plain WPF TextBox;
// the project's XAML and code use no member of its own.
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class WatermarkTextBox : TextBox
    {
    }
}
