/*
 * None is -1 and AllRows is 0; the rest follow from 1, ending with Method at 5.
 */
namespace EvmeFen.SyncLogViewer.ViewModel
{
    public enum SearchCriteria
    {
        None = -1,
        AllRows = 0, 
        Request,
        Response,
        Errors,
        Url,
        Method
    }
}
