/*
 * Code-behind for a popup window that binds to a new BusinessWelcomeScreenVM and moves the whole
 * window with DragMove whenever the left mouse button is pressed anywhere on it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvmeFen.BusinessTour.ViewModel;

namespace EvmeFen.BusinessTour.Views
{
    /// <summary>
    /// Interaction logic for BusinessTourPopup.xaml
    /// </summary>
    public partial class BusinessTourPopup : Window
    {
        public BusinessTourPopup()
        {
            this.DataContext = new BusinessWelcomeScreenVM();
            this.MouseLeftButtonDown +=new  MouseButtonEventHandler(BusinessTourPopup_MouseLeftButtonDown);
            InitializeComponent();
        }

        void BusinessTourPopup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be down, which holds here because the call comes
            // from the MouseLeftButtonDown handler.
            this.DragMove();
        }
    }
}
