using System.Windows;
using EvmeFen.Datasets.Viewmodel;

namespace EvmeFen.Datasets.Views
{
    /// <summary>
    /// The dataset list window opened by DatasetsHelper.ShowDatasetDialog.
    /// </summary>
    public partial class Datasets : Window
    {
        public Datasets(string datasetsData, ulong currentDatasetId, string userEmailAddress, bool showDatasetId)
        {
            InitializeComponent();
            DataContext = new DatasetsVm(datasetsData, currentDatasetId, userEmailAddress, showDatasetId);
        }
    }
}
