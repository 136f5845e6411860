// Stands in for the EO.WebBrowser library: the WPF element that shows a WebView.
using System;
using System.Windows;
using System.Windows.Controls;
using EO.WebBrowser;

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
    /// A browser view: the address it is asked to load. With no engine, loading an address only
    /// asks BeforeNavigate and, unless cancelled, takes the address and reports LoadCompleted;
    /// the scripts it is asked to run have no page to run on.
    /// </summary>
    public class WebView : DependencyObject, IDisposable
    {
        public string Url { get; set; }

        public event CertificateErrorHandler CertificateError;
        public event LoadCompletedEventHandler LoadCompleted;
        public event LoadFailedEventHandler LoadFailed;
        public event BeforeNavigateHandler BeforeNavigate;
        public event NewWindowHandler NewWindow;

        public object EvalScript(string script)
        {
            return null;
        }

        /// <summary>
        /// Returns false when BeforeNavigate cancelled the load.
        /// </summary>
        public bool LoadUrlAndWait(string url)
        {
            var args = new BeforeNavigateEventArgs(url);
            BeforeNavigate?.Invoke(this, args);
            if (args.Cancel)
            {
                return false;
            }
            Url = url;
            LoadCompleted?.Invoke(this, new LoadCompletedEventArgs());
            return true;
        }

        public void Dispose()
        {
            CertificateError = null;
            LoadCompleted = null;
            LoadFailed = null;
            BeforeNavigate = null;
            NewWindow = null;
        }
    }
}
