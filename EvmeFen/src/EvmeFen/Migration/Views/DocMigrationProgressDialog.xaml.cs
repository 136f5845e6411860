/*
 * Builds the migration progress window: after InitializeComponent loads the XAML, it creates a
 * DocMigrationUpdateProgressPageVm from the parent view model, the number of documents to upload
 * and the account and month filters, and sets it as DataContext for the bindings.
 */
using EvmeFen.Migration.ViewModel;
using Garmevo.Interface.App;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace EvmeFen.Migration.Views
{

    /// <summary>
    /// Interaction logic for DocMigrationProgressDialog.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class DocMigrationProgressDialog : Window
    {
        /// <summary>
        /// Constructor of Doc migration progress dialog 
        /// </summary>
        public DocMigrationProgressDialog(ViewModelBase parent,uint iNoOfDocToUpload, int iAccountFilter, int iMonthFilter)
        {
            InitializeComponent();
            DocMigrationUpdateProgressPageVm vm = new DocMigrationUpdateProgressPageVm(parent, iNoOfDocToUpload, iAccountFilter, iMonthFilter);
            DataContext = vm;
        }

    }
}
