/*
 * Summary page: the control loads its markup, then binds to a view model given the hosting window
 * and the run flag unchanged.
 */
using System.Web;
using Intuit.Dalvevik.Quicken.Interface;
using  EvmeFen.Zillow.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.Zillow.Views
{
    /// <summary>
    /// Interaction logic for ZillowSummary.xaml
    /// </summary>
    public partial class ZillowSummary : UserControl
    {
        public ZillowSummary(Window parentWindow, bool runDirectly)
        {
            InitializeComponent();
            DataContext = new ZillowSummaryViewModel(parentWindow, runDirectly);
        }
    }
}
