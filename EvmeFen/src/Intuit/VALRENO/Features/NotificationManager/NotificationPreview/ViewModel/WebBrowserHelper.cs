namespace EvmeFen.NotificationManager.NotificationPreview.ViewModel
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using mshtml;

    /// <summary>
    /// WebBrowserHelper class.
    /// </summary>
    public class WebBrowserHelper
    {
        /// <summary>
        /// The body property.
        /// </summary>
        public static readonly DependencyProperty BodyProperty = DependencyProperty.RegisterAttached(
    "Body", typeof(string), typeof(WebBrowserHelper), new PropertyMetadata(OnBodyChanged));

        /// <summary>
        /// Gets the body.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <returns>Returns the body text.</returns>
        public static string GetBody(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(BodyProperty);
        }

        /// <summary>
        /// Sets the body.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="body">The body.</param>
        public static void SetBody(DependencyObject dependencyObject, string body)
        {
            dependencyObject.SetValue(BodyProperty, body);
        }

        /// <summary>
        /// Called when [body changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnBodyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var webBrowser = (WebBrowser)d;
            // NavigateToString loads asynchronously, so the document is made editable once loading completes.
            webBrowser.LoadCompleted -= OnLoadCompleted;
            webBrowser.LoadCompleted += OnLoadCompleted;
            webBrowser.NavigateToString((string)e.NewValue);
        }

        /// <summary>
        /// Called when the browser has finished loading the body.
        /// </summary>
        /// <param name="sender">The web browser.</param>
        /// <param name="e">The <see cref="NavigationEventArgs"/> instance containing the event data.</param>
        private static void OnLoadCompleted(object sender, NavigationEventArgs e)
        {
            var webBrowser = (WebBrowser)sender;
            // Document or its body may still be null; both null checks are needed.
            IHTMLDocument2 doc = webBrowser.Document as IHTMLDocument2;
            if (doc != null)
            {
                // designMode and contentEditable both make the loaded body editable.
                doc.designMode = "On";
            }

            if (doc != null && doc.body != null)
            {
                ((HTMLBody)doc.body).contentEditable = "true";
            }
        }
    }
}
