using EvmeFen.Dashboard.Models;
using EvmeFen.Dashboard.ViewModel;
using EvmeFen.Dashboard.ViewModel.TilesViewModel;

namespace EvmeFen.Dashboard.Helper
{
    public partial class DashboardHelper
    {
        static partial void CreateCategorizeTile(TileDataPersistence tileData, ref TilesViewModelBase tile)
        {
            switch (tileData.TileType)
            {
                case TileTypeEnum.Spending:
                    tile = new TopSpendingCategoriesViewModel(tileData);
                    break;
                case TileTypeEnum.UncategorizedTransaction:
                    tile = new UncategorizedViewModel(tileData);
                    break;
            }
        }
    }
}
