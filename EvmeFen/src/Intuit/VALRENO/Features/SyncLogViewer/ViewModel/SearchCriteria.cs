/*
 * None is -1, so AllRows is 0 and the default value.
 */
namespace EvmeFen.SyncLogViewer.ViewModel
{
    public enum SearchCriteria
    {
        None = -1,
        AllRows,
        Request,
        Response,
        Errors,
        Url,
        Method
    }
}
