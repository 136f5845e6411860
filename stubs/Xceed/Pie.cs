// Stands in for the Xceed WPF toolkit's Xceed.Wpf.Toolkit.Pie shape (not served on NuGet): a plain WPF Shape. The
// project's XAML only names its Pie elements and sets none of the slice's properties, so it defines no geometry.
using System.Windows.Media;
using System.Windows.Shapes;

namespace Xceed.Wpf.Toolkit
{
    public class Pie : Shape
    {
        protected override Geometry DefiningGeometry
        {
            get { return Geometry.Empty; }
        }
    }
}
