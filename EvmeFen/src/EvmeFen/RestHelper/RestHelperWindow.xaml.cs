using System.Windows;

namespace EvmeFen.RestHelper
{
    /// <summary>
    /// Window of the REST API helper: sends a request to the user services server with the
    /// signed-in user's headers and shows the response.
    /// </summary>
    public partial class RestHelperWindow : Window
    {
        public RestHelperWindow()
        {
            InitializeComponent();
            DataContext = new RestHelperViewModel();
        }
    }
}
