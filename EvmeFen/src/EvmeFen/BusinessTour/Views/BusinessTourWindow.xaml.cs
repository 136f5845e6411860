/*
 * Code-behind for a user control that binds to its own BusinessWelcomeScreenVM and chains
 * storyboards: each time a storyboard's animation clock completes, the view model is asked to run
 * the next one. The control makes itself focusable and takes keyboard focus once loaded so key
 * events reach it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

using EvmeFen.BusinessTour.ViewModel;

namespace EvmeFen.BusinessTour.Views
{
    /// <summary>
    /// Interaction logic for BusinessTourWindow.xaml
    /// </summary>
    public partial class BusinessTourWindow : UserControl
    {
        AnimationClock myClock;

        /// <summary>
        /// Set to true in the constructor and read by Storyboard_Completed, which advances the
        /// sequence only while it is true.
        /// </summary>
        bool businessTourStart;

         public BusinessTourWindow()
        {
            InitializeComponent();

            this.DataContext = new BusinessWelcomeScreenVM();
            myClock = null;
            businessTourStart = true;

            this.Focusable = true;

            //After loaded, set focus to capture keyboard events
            this.Loaded += (s, e) => { Keyboard.Focus(this); };

            this.MouseLeftButtonDown +=
                new MouseButtonEventHandler(this.BusinessTourWindow_MouseLeftButtonDown);

        }

        private void BusinessTourWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        //On Storyboard complete Run the next storyboard
        private void Storyboard_Completed(object sender, EventArgs e)
        {


                // A sender that is not an AnimationClock leaves myClock null, and the chain stops
                // there.
                myClock = sender as AnimationClock;

                BusinessWelcomeScreenVM viewModel = this.DataContext as BusinessWelcomeScreenVM;

                if ((myClock != null) && (viewModel != null) && businessTourStart)
                {
                    viewModel.RunStoryboard();
                }
        }

        private void wbMobileApp_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception from building the Uri is caught and discarded, so the Loaded handler
            // never throws.
            try
            {
                string targetURL = "https://www.youtube.com/embed/9-H0DeE7v58";

                Uri puri = new Uri(targetURL);

                var isAbsolute = puri.IsAbsoluteUri;
            }
            catch
            {
                
            }
        }
    }
}
