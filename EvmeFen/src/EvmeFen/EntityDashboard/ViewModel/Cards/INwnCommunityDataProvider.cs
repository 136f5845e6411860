/*
 * Declares a source that attempts to retrieve community data and returns it as a two-dimensional
 * integer grid.
 */
namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    public interface INwnCommunityDataProvider
    {
        bool TryRetrieveCommunityData();
        int[,] GetData();
    }
}
