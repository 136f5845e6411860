// Stands in for Telerik UI for WPF's Telerik.Windows.Data.INotifyItemChanged and ItemChangedEventArgs (not served on
// NuGet): the interface the project's dashboard tile data implements; the args carry nothing the project reads.
using System;

namespace Telerik.Windows.Data
{
    public interface INotifyItemChanged
    {
        event EventHandler<ItemChangedEventArgs> ItemChanged;
    }

    public class ItemChangedEventArgs : EventArgs
    {
    }
}
