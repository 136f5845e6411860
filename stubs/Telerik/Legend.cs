// Stands in for Telerik UI for WPF's chart legend types Telerik.Windows.Controls.Legend.LegendItemCollection and
// LegendItem, and Telerik.Charting.DataPoint (not served on NuGet): plain holders of the members the project's
// top-spending tile reads (IsHovered, Presenter, DataItem).
using System.Collections.ObjectModel;

namespace Telerik.Windows.Controls.Legend
{
    public class LegendItemCollection : ObservableCollection<LegendItem>
    {
    }

    public class LegendItem
    {
        public bool IsHovered { get; set; }

        public object Presenter { get; set; }
    }
}

namespace Telerik.Charting
{
    public class DataPoint
    {
        public object DataItem { get; set; }
    }
}
