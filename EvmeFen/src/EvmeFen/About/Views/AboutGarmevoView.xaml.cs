using System.Windows;
using EvmeFen.About.ViewModel;

namespace EvmeFen.About.Views
{
    /// <summary>
    /// The About dialog opened by AboutGarmevoHelper: the client's About, or the validator's and converter's.
    /// </summary>
    public partial class AboutGarmevoView : Window
    {
        public AboutGarmevoView(string skuFullName)
        {
            InitializeComponent();
            DataContext = new AboutQuickenViewModel(string.Empty, skuFullName);
        }

        public AboutGarmevoView(string buildString, AboutDialogType aboutDialogType)
        {
            InitializeComponent();
            DataContext = new AboutQuickenViewModel(buildString, aboutDialogType);
        }
    }
}
