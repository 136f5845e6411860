/*
 * Adds an attached Html property to WPF WebBrowser controls so that a binding can drive
 * navigation. Each change of the value calls OnHtmlChanged, which navigates the browser.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.TaxOptimizer.Views
{
    [ExcludeFromCodeCoverage]
    public class BrowserBehavior
    {
        public static readonly DependencyProperty HtmlProperty =
            DependencyProperty.RegisterAttached(
                "Html", typeof (string), typeof (BrowserBehavior),
                new FrameworkPropertyMetadata(OnHtmlChanged));

        [AttachedPropertyBrowsableForType(typeof (WebBrowser))]
        public static string GetHtml(WebBrowser d)
        {
            return (string) d.GetValue(HtmlProperty);
        }

        public static void SetHtml(WebBrowser d, string value)
        {
            d.SetValue(HtmlProperty, value);
        }

        /// <summary>
        /// The value is parsed as a URI and navigated to, not rendered as markup. Null, empty or
        /// whitespace loads about:blank. A string that is not a valid absolute URI throws in the
        /// Uri constructor, and that exception is caught and ignored, leaving the page unchanged.
        /// </summary>
        static void OnHtmlChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var browser = dependencyObject as WebBrowser;
                if (browser != null)
                {
                    var html = e.NewValue as string;
                    if (string.IsNullOrWhiteSpace(html))
                    {
                        var blank = new Uri("about:blank");
                        browser.Navigate(blank);
                    }
                    else
                    {
                        var uri = new Uri(html);
                        browser.Navigate(uri);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
