using System.Windows;

namespace Garmevo.nUnit
{
    /// <summary>
    /// The runner window: lists the tests of nUnitTests.dll, runs the ticked ones and shows their results.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new MainViewModel();
        }
    }
}
