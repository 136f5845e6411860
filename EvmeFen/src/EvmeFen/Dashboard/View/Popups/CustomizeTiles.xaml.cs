using System.Windows;
using System.Windows.Input;
using EvmeFen.Dashboard.Models;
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

        // The row actions are plain methods of the view model that take the row's tile.
        private CustomizeTilesVm Vm => (CustomizeTilesVm)DataContext;

        private static TileDataPersistence TileOf(object sender) => (TileDataPersistence)((FrameworkElement)sender).DataContext;

        private void Rename_Click(object sender, RoutedEventArgs e) => Vm.RenameTileCommand(TileOf(sender).Qid);

        private void TileHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
                Vm.RenameTileCommand(TileOf(sender).Qid);
        }

        // Enter saves the new name, Escape drops it.
        private void TileName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                Vm.SaveRenameChanges(TileOf(sender));
            else if (e.Key == Key.Escape)
                Vm.CancelTileNameCommand(TileOf(sender));
        }

        private void Duplicate_Click(object sender, RoutedEventArgs e) => Vm.DuplicateTileCommand(TileOf(sender));

        private void Delete_Click(object sender, RoutedEventArgs e) => Vm.DeleteTileCommand(TileOf(sender));
    }
}
