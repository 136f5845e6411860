using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Animation;
using EvmeFen.MobileandAlerts.ViewModel;

namespace EvmeFen.MobileandAlerts.Views
{
    /// <summary>
    /// Interaction logic for MobileTourWindow.xaml
    /// </summary>
    public partial class MobileTourWindow
    {
        #region Private Member Variables
        /// <summary>
        /// Holds the sender of the animation's CurrentStateInvalidated event as an AnimationClock,
        /// or null when the sender is not one.
        /// </summary>
        private Object myClock;
        private bool mobileTourStart;
        #endregion

        /// <summary>
        /// Initialises members of class MobileTourWindow and specifies UI settings
        /// </summary>
        public MobileTourWindow()
        {
            InitializeComponent();
            this.DataContext = new MobileTourWindowVm(this);
            this.myClock = null;
            this.mobileTourStart = true;
        }
        
        /// <summary>
        /// When Sample Quicken Mobile Tour window is being closed this function will be called automatically to reset the tour step to 1
        /// and then perform the closing operation
        /// </summary>
        /// <param name="e"> Provides destroy window data.</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            var mobileTourVM = this.DataContext as MobileTourWindowVm;

            // Moves the animation to its end value and then stops it before the window goes away.
            this.moveStoryBoard.SkipToFill();
            this.moveStoryBoard.Stop();

            if (mobileTourVM != null)
            {
                // Resets the tour step in the view model when the window closes, so the tour
                // restarts from the beginning next time.
                mobileTourVM.ResetMobileTourStep();
            }

            this.mobileTourStart = false;

            base.OnClosing(e);
        }

        /// <summary>
        /// Called when storyboard finishes one cycle
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Storyboard_Completed(object sender, EventArgs e)
        {
            this.myClock = sender as AnimationClock;
        }

    }
}
