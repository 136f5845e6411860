/*
 * Code-behind for the rating dialog, which passes itself to NpsDialogVm so that submitting can
 * close the window.
 */
using System.Windows;
using EvmeFen.QuickenNPS.ViewModel;

namespace EvmeFen.QuickenNPS.Views
{
    /// <summary>
    /// Interaction logic for NpsDialog.xaml
    /// </summary>
    public partial class NpsType1Dialog
    {
        public NpsType1Dialog()
        {
            InitializeComponent();
            this.DataContext = new NpsDialogVm(this);            
        }
    }
}
