using System.Windows;

namespace UseCases.SignIn.SingInCommon
{
    /// <summary>
    /// Shown modally while the WebView2 runtime installer the user chose to download runs; the
    /// sign-in window is built once it is closed.
    /// </summary>
    public partial class WebView2NotInstalled : Window
    {
        public WebView2NotInstalled()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
