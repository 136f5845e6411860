using System.Windows;
using EvmeFen.About.ViewModel;
using Garmevo.Interface.App;

namespace EvmeFen.About.Views
{
    public partial class AboutLegalView : Window
    {
        public AboutLegalView()
        {
            InitializeComponent();
            // The legal view gets an empty string, the same value ShowAboutGarmevoStatsDialog
            // treats specially.
            DataContext = new AboutQuickenViewModel(string.Empty, string.Empty);           
        }
    }
}
