/*
 * Hosts the tour popup. Its data context is a new BusinessWelcomeScreenVM, and a left-button press
 * that reaches the window lets the user drag it.
 */
using System.Windows;
using System.Windows.Input;
using Intuit.VALRENO.Features.BusinessTour.ViewModel;

namespace Intuit.VALRENO.Features.BusinessTour.Views
{
    /// <summary>
    /// Interaction logic for BusinessTourPopup.xaml
    /// </summary>
    public partial class BusinessTourPopup : Window
    {
        public BusinessTourPopup()
        {
            // Set before InitializeComponent, so markup bindings resolve against the view model as
            // they load.
            this.DataContext = new BusinessWelcomeScreenVM();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(BusinessTourPopup_MouseLeftButtonDown);

            InitializeComponent();
        }

        void BusinessTourPopup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

       
    }
}
