/*
 * Hosts the business welcome screen as a WPF user control whose data context is a
 * BusinessWelcomeScreenVM created in the constructor. Once loaded, the control takes keyboard
 * focus. When an animation completes, the control hands control back to the view model so it can
 * run its next storyboard. The myClock and businessTourStart fields carry state between
 * construction and those completion callbacks.
 */
using Intuit.VALRENO.Features.Common.View;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.Behavior;
using Intuit.Dalvevik.Quicken.Capabilities.CQWUserSettings;
using Intuit.Dalvevik.Quicken.Capabilities.Messaging;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Services.Products;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Intuit.VALRENO.Features.BusinessTour.ViewModel;
using System.Windows.Media.Animation;
using Intuit.Dalvevik.Services.Mixpanel;
using Intuit.VALRENO.Features.BusinessTour.Graphics;
using Intuit.Dalvevik.Common.Enums;
using Intuit.VALRENO.Features.Common.Utility;
using Intuit.VALRENO.Features.Common.Dialogs;
using System.Windows.Input;

namespace Intuit.VALRENO.Features.BusinessTour.Views
{
    /// <summary>
    /// Interaction logic for BusinessTourWindow.xaml
    /// </summary>
    public partial class BusinessTourWindow : UserControl
    {
        private object myClock;
        private bool businessTourStart;

        /// <summary>
        /// Constructor for the BusinessTour Window
        /// </summary>
        public BusinessTourWindow()
        {
            InitializeComponent();
            // Storyboard_Completed casts DataContext back to BusinessWelcomeScreenVM, so replacing
            // it with another type turns every completion into a no-op.
            this.DataContext = new BusinessWelcomeScreenVM();
            myClock = null;
            businessTourStart = true;
            // Keyboard.Focus only succeeds on a focusable element, and the call waits for Loaded
            // because the control must be in a live visual tree to receive focus.
            this.Focusable = true;
            this.Loaded += (s, e) => Keyboard.Focus(this);
            this.MouseLeftButtonDown += this.BusinessTourWindow_MouseLeftButtonDown;

        }

        private void BusinessTourWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            // The completed clock is kept in myClock. A sender that is not an AnimationClock
            // leaves myClock null, which blocks the call below.
            myClock = sender as AnimationClock;
            BusinessWelcomeScreenVM welcomeScreenVM = this.DataContext as BusinessWelcomeScreenVM;
            // The next storyboard starts only when the completion came from an animation clock,
            // the view model is still the data context, and the tour flag set in the constructor
            // is still true.
            if (myClock != null && welcomeScreenVM != null && businessTourStart)
            {
                welcomeScreenVM.RunStoryboard();
            }        
        }
        private void wbMobileApp_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Uri _pageUrl = new Uri("https://www.youtube.com/embed/9-H0DeE7v58");
                if (_pageUrl.IsAbsoluteUri)
                {
                }
            }
            catch { }
        }
    }
}
