using System.Windows;
using EvmeFen.Datasets.Viewmodel;

namespace EvmeFen.Datasets.Views
{
    /// <summary>
    /// The dataset rename dialog opened by DatasetsHelper.ShowDatasetRenameDialog.
    /// </summary>
    public partial class DatasetsRename : Window
    {
        public DatasetsRename()
        {
            InitializeComponent();
        }

        public DatasetsRename(ulong datasetId, string datasetName, string dataFilename, bool showDatasetId) : this()
        {
            DataContext = new DatasetRenameVm(datasetId, datasetName, dataFilename, this, showDatasetId);
        }
    }
}
