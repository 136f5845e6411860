// Stands in for the Xceed WPF toolkit's Xceed.Wpf.Toolkit.WatermarkComboBox (not served on NuGet): a plain WPF ComboBox;
// the project's XAML and code use no member of its own.
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class WatermarkComboBox : ComboBox
    {
    }
}
