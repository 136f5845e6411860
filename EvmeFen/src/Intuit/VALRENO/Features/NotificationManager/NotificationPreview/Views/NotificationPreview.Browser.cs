namespace EvmeFen.NotificationManager.NotificationPreview.Views
{
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;

    public partial class NotificationPreview
    {
        /// <summary>
        /// Once the mail preview browser is loaded, its script error dialogs are silenced (the WPF
        /// WebBrowser does not expose the ActiveX control's Silent property).
        /// </summary>
        private void Browser_Loaded(object sender, RoutedEventArgs e)
        {
            FieldInfo field = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            object browser = field == null ? null : field.GetValue(this.RentReminderMailContent);
            if (browser != null)
            {
                browser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, browser, new object[] { true });
            }
        }
    }
}
