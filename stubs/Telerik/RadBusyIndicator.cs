// Stands in for Telerik UI for WPF's Telerik.Windows.Controls.RadBusyIndicator (not served on NuGet):
// a plain WPF ContentControl holding the properties the project's XAML sets (IsBusy, BusyContent, OverlayStyle);
// it draws no overlay of its own.
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadBusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register("IsBusy", typeof(bool), typeof(RadBusyIndicator), new PropertyMetadata(false));

        public static readonly DependencyProperty BusyContentProperty =
            DependencyProperty.Register("BusyContent", typeof(object), typeof(RadBusyIndicator), new PropertyMetadata(null));

        public static readonly DependencyProperty OverlayStyleProperty =
            DependencyProperty.Register("OverlayStyle", typeof(Style), typeof(RadBusyIndicator), new PropertyMetadata(null));

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public object BusyContent
        {
            get { return GetValue(BusyContentProperty); }
            set { SetValue(BusyContentProperty, value); }
        }

        public Style OverlayStyle
        {
            get { return (Style)GetValue(OverlayStyleProperty); }
            set { SetValue(OverlayStyleProperty, value); }
        }
    }
}
