using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using EvmeFen.FeedbackMechanism.ViewModel;
using CyroLix.ClientConfig.Model;

namespace EvmeFen.FeedbackMechanism.View
{
    /// <summary>
    /// Interaction logic for FeedbackMechanismWindow.xaml
    /// </summary>
    public partial class FeedbackMechanismWindow : Window
    {
           /// <summary>
           /// Screen coordinates of the right and bottom edges the window is anchored to; the
           /// window is placed so its own bottom-right corner sits 5 units inside them.
           /// </summary>
           private readonly int right;

        private readonly int bottom;

        /// <summary>
        /// data for animation
        /// </summary>
        private Storyboard storyBoard;

        /// <summary>
        /// Set once the closing animation has started
        /// </summary>
        private bool closeAnimationStarted;

        /// <summary>
        /// Set once the closing animation has completed, so the next close goes through
        /// </summary>
        private bool closeAnimationDone;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedbackMechanismWindow" /> class.
        /// </summary>
        /// <param name="featureData"></param>
        /// <param name="dontAskText"></param>
        /// <param name="right">right location of the window</param>
        /// <param name="bottom">bottom location of the window</param>

        public FeedbackMechanismWindow(FeatureData featureData, string dontAskText, int right, int bottom)
        {
            // InitializeComponent must run before the view model is created, because the view
            // model calls SetWaterMarkerText, which uses named elements from the XAML.
            this.InitializeComponent();

            this.right = right;
            this.bottom = bottom;

            this.Loaded += this.FeedbackMechanismWindow_Loaded;
            this.Closing += this.FeedbackMechanismWindow_Closing;

            // The view model holds this window so its commands can close it and set the watermark;
            // a null featureData is replaced by an empty FeatureData there.
            this.DataContext = new FeedbackMechanismViewModel(this, featureData, dontAskText);
        }

        /// <summary>
        /// Handle resizing
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // SizeToContent lets the height change whenever rows are shown or hidden, so the
            // bottom-right anchor is recomputed on every resize. For example, with bottom 1000 and
            // a height of 300, Top becomes 695.
            this.Top = this.bottom - 5 - this.ActualHeight;
            this.Left = this.right - 5 - this.ActualWidth;
        }

               /// <summary>
        ///  Handle window loaded event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event e</param>
        private void FeedbackMechanismWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The slide-in starts at the anchor's right edge and moves left by one window width
            // over half a second, while the opacity fades in over 0.7 seconds.
            this.storyBoard = new Storyboard();
            DoubleAnimation animation = new DoubleAnimation
            {
                From = this.right,
                To = this.right - this.ActualWidth,
                Duration = TimeSpan.FromSeconds(0.5)
            };

            Storyboard.SetTarget(animation, this);
            Storyboard.SetTargetProperty(animation, new PropertyPath(Window.LeftProperty));
            this.storyBoard.Children.Add(animation);

            DoubleAnimation opacityAnimation = new DoubleAnimation
            {
                From = 0,
                To = 1,
                Duration = TimeSpan.FromSeconds(0.7),
            };

            Storyboard.SetTarget(opacityAnimation, this);
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(Window.OpacityProperty));
            this.storyBoard.Children.Add(opacityAnimation);

            this.storyBoard.Begin();
        }

        /// <summary>
        ///  Handle window Closing event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event e</param>
        private void FeedbackMechanismWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A close request is cancelled until the slide-out and fade-out animation has played;
            // the window is then closed when that animation completes.
            if (this.closeAnimationDone)
            {
                return;
            }

            e.Cancel = true;
            if (this.closeAnimationStarted)
            {
                return;
            }

            this.closeAnimationStarted = true;
           DoubleAnimation animation = new DoubleAnimation
            {
                From = this.right - this.ActualWidth,
                To = this.right + this.ActualWidth,
                Duration = TimeSpan.FromSeconds(1)
            };

            Storyboard.SetTarget(animation, this);
            Storyboard.SetTargetProperty(animation, new PropertyPath(Window.LeftProperty));
            // The closing animations get a storyboard of their own, so they do not rely on Loaded
            // having run first.
            this.storyBoard = new Storyboard();
            this.storyBoard.Children.Add(animation);

            DoubleAnimation opacityAnimation = new DoubleAnimation
            {
                From = 1,
                To = 0,
                Duration = TimeSpan.FromSeconds(0.5),
            };

            Storyboard.SetTarget(opacityAnimation, this);
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(Window.OpacityProperty));
            this.storyBoard.Children.Add(opacityAnimation);

            this.storyBoard.Completed += (s, args) =>
            {
                this.closeAnimationDone = true;
                this.Close();
            };
            this.storyBoard.Begin(this);
        }
        /// <summary>
        /// Dragging with the left button moves the window, because WindowStyle None removes the
        /// title bar.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Set the watermark text and set the focus back to the textbox
        /// </summary>
        /// <param name="waterMarkerText"></param>
        public void SetWaterMarkerText(string waterMarkerText)
        {
            // The watermark only shows while the text box is empty, because of the DataTrigger in
            // the XAML; focusing the box lets the user start typing straight away.
            this.WaterMarker.Text = waterMarkerText;
            this.FeedbackTextBox.Focus();
        }
    }
}
