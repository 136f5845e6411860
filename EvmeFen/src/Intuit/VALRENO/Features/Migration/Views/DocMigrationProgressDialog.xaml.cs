using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using EvmeFen.Migration.ViewModel;

namespace EvmeFen.Migration.Views
{
    /// <summary>
    /// Interaction logic for DocMigrationProgressDialog.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class DocMigrationProgressDialog : Window
    {
        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="parent">Parent view model</param>
        /// <param name="iNoOfDocToUpload">Number of documents to migrate</param>
        /// <param name="iAccountFilter">Account filter</param>
        /// <param name="iMonthFilter">Month filter</param>
        public DocMigrationProgressDialog(ViewModelBase parent, uint iNoOfDocToUpload, int iAccountFilter, int iMonthFilter)
        {
            // The view model is built after InitializeComponent and set last, so bindings resolve
            // against it once the tree exists.
            InitializeComponent();

            // The document count and both filters pass unchanged to the progress view model, which
            // runs the migration for the parent.
            DocMigrationUpdateProgressPageVm dialogVM = new DocMigrationUpdateProgressPageVm(parent, iNoOfDocToUpload, iAccountFilter, iMonthFilter);
            DataContext = dialogVM;
        }
    }
}
