/*
 * Code-behind for the dashboard header control; it only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace EvmeFen.RetailOrderCategorization.Views.Dashboard
{
    public partial class ROCDashboardHeader : UserControl
    {
        public ROCDashboardHeader()
        {
            InitializeComponent();
        }
    }
}
