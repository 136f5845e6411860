using System.Windows;
using EvmeFen.About.ViewModel;

namespace EvmeFen.About.Views
{
    /// <summary>
    /// The stats dialog opened by AboutGarmevoHelper.ShowAboutGarmevoStatsDialog with the host's stats JSON
    /// and its further text.
    /// </summary>
    public partial class AboutGarmevoStats : Window
    {
        public AboutGarmevoStats(string content, string moreInfo)
        {
            InitializeComponent();
            DataContext = new AboutQuickenStatsViewModel(content, moreInfo, this);
        }
    }
}
