/*
 * Window that builds its XAML content and then sets a new DocMigrationDialogVm as its data
 * context, so the markup's bindings resolve against that view model.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Migration.ViewModel;

namespace EvmeFen.Migration.Views
{
    /// <summary>
    /// Interaction logic for DocMigrationDialog.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]

    public partial class DocMigrationDialog : Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DocMigrationDialog()
        {
            InitializeComponent();
            // Each dialog instance gets its own new view model, held only through the data
            // context.
            DataContext = new DocMigrationDialogVm();
        }
    }
}
