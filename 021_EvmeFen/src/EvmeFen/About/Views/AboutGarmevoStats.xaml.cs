using System.Windows;
using EvmeFen.About.ViewModel;

namespace EvmeFen.About.Views
{
    /// <summary>
    /// The stats dialog opened by AboutGarmevoHelper.ShowAboutGarmevoStatsDialog with the host's stats JSON.
    /// </summary>
    public partial class AboutGarmevoStats : Window
    {
        public AboutGarmevoStats(string content)
        {
            InitializeComponent();
            DataContext = new AboutQuickenStatsViewModel(content, this);
        }
    }
}
