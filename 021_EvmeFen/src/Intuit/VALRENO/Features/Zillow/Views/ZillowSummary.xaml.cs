using Intuit.Dalvevik.Quicken.Interface;
using  Intuit.VALRENO.Features.Zillow.ViewModel;
using RestSharp.Contrib;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.VALRENO.Features.Zillow.Views
{
    /// <summary>
    /// Interaction logic for ZillowSummary.xaml
    /// </summary>
    public partial class ZillowSummary : UserControl
    {
        public ZillowSummary(Window parentWindow, bool runDirectly)
        {
            InitializeComponent();
            // runDirectly is forwarded unchanged; ZillowModalWindow passes true only when
            // onlyZestimate is set.
            DataContext = new ZillowSummaryViewModel(parentWindow, runDirectly);
        }
    }
}
