/*
 * Loads help content into a WPF WebBrowser once the control has loaded. When the browser's
 * DataContext is a BaseHelpViewModel, the file named by HelpSource is read whole and rendered as
 * an HTML string. The Loaded handler is hooked on attach and unhooked on detach.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using UseCases.Help.ViewModels;

namespace UseCases.Help.Behaviors
{
    public class HelpWebBrowserBehavior : Behavior<WebBrowser>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += OnLoaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= OnLoaded;
        }

        void OnLoaded(object sender, System.EventArgs e)
        {
            if (AssociatedObject.DataContext != null)
            {
                BaseHelpViewModel vm = AssociatedObject.DataContext as BaseHelpViewModel;

                try
                {
                    if (vm != null)
                    {
                        // Any exception from reading the file or navigating is caught below, and
                        // nothing further is shown.
                        string text = System.IO.File.ReadAllText(vm.HelpSource);
                        AssociatedObject.NavigateToString(text);
                    }
                }
                catch (System.Exception exc)
                {
                    string x = exc.Message;
                }
            }
        }
    }
}
