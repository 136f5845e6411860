using System.Windows;
using EvmeFen.RetailOrderCategorization.ViewModel;
using Garmevo.Interface;

namespace EvmeFen.RetailOrderCategorization.Views
{
    /// <summary>
    /// Interaction logic for ROCDashboardView.xaml
    /// </summary>
    public partial class ROCDashboardView : Window
    {
        public ROCDashboardView(string windowTitle)
        {
            // The view model gets the window itself, not only the title.
            this.InitializeComponent();
            // Insert code required on object creation below this point.
            this.DataContext = new ROCDashboardViewModel(this, windowTitle);
        }
    }
}
