using System.Windows;
using EvmeFen.Datasets.Viewmodel;

namespace EvmeFen.Datasets.Views
{
    /// <summary>
    /// The dataset delete confirmation dialog opened by DatasetsHelper.ShowDatasetDeleteDialog.
    /// </summary>
    public partial class DatasetsDelete : Window
    {
        public DatasetsDelete(ulong datasetsId, string datasetName, string userEmailAddress)
        {
            InitializeComponent();
            DataContext = new DatasetsDeleteVm(datasetsId, datasetName, userEmailAddress, this);
        }
    }
}
