using System.Windows;
using EvmeFen.Dashboard.ViewModel.Popups;

namespace EvmeFen.Dashboard.View.Popups
{
    /// <summary>
    /// Window where the user shows, hides, renames, copies and deletes dashboard tiles.
    /// </summary>
    public partial class CustomizeTiles : Window
    {
        public CustomizeTiles()
        {
            InitializeComponent();
            DataContext = new CustomizeTilesVm();
        }
    }
}
