using System.Windows.Controls;

namespace Intuit.VALRENO.Features.BusinessTour.Views
{
    /// <summary>
    /// Interaction logic for Blank.xaml
    /// </summary>
    public partial class Blank : UserControl
    {
        /// <summary>
        /// Empty placeholder control with no content of its own.
        /// </summary>
        public Blank()
        {
            this.InitializeComponent();
        }
    }
}
