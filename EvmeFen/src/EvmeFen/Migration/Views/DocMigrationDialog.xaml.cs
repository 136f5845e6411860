/*
 * Code-behind for the migration dialog window, which loads its XAML-defined layout and binds it to
 * a view model.
 */
namespace EvmeFen.Migration.Views
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for DocMigrationDialog.xaml
    /// </summary>
    public partial class DocMigrationDialog : Window
    {
        public DocMigrationDialog()
        {
            InitializeComponent();
            // Each dialog instance creates its own new view model as its data context.
            DataContext = new ViewModel.DocMigrationDialogVm();
        }
    }
}
