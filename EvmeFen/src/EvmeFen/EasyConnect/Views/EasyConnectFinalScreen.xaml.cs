namespace EvmeFen.EasyConnect.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// The last page of the mobile connect window.
    /// </summary>
    public partial class EasyConnectFinalScreen : Page
    {
        public EasyConnectFinalScreen()
        {
            this.InitializeComponent();
        }
    }
}
