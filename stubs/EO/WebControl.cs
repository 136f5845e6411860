// Stands in for the EO.WebBrowser library: the WPF element that shows a WebView.
using System.Windows;
using System.Windows.Controls;

namespace EO.Wpf
{
    /// <summary>
    /// The element pages place; its WebView holds the address to show. No page is drawn.
    /// </summary>
    public class WebControl : Control
    {
        public static readonly DependencyProperty WebViewProperty = DependencyProperty.Register(
            "WebView", typeof(WebView), typeof(WebControl), new PropertyMetadata(null));

        public WebView WebView
        {
            get { return (WebView)GetValue(WebViewProperty); }
            set { SetValue(WebViewProperty, value); }
        }
    }

    /// <summary>
    /// A browser view: the address it is asked to load.
    /// </summary>
    public class WebView : DependencyObject
    {
        public string Url { get; set; }
    }
}
