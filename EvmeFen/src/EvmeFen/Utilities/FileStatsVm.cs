using Newtonsoft.Json;
using Garmevo.Interface.App;

namespace EvmeFen.Utilities
{
    /// <summary>
    /// View model of the file statistics window: the statistics JSON the host hands over
    /// ({"stats": {"accounts": [...], "others": {...}, "billers": [...]}}), read once.
    /// </summary>
    public class FileStatsVm : ViewModelBase
    {
        public FileStatsVm(string dataToShow)
        {
            FileData fileData = JsonConvert.DeserializeObject<FileData>(dataToShow);
            FileStatistics = fileData?.FileStatistics;
        }

        public FileStatistics FileStatistics { get; }
    }
}
