using System.Windows.Controls;

namespace EvmeFen.BusinessTour.Views
{
    /// <summary>
    /// Interaction logic for Blank.xaml
    /// </summary>
    public partial class Blank : UserControl
    {
        public Blank()
        {
            // Loads Blank.xaml; without it the control stays uninitialized and empty.
            InitializeComponent();
        }
    }
}
