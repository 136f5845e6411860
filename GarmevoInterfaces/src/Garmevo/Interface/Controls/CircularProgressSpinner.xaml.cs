/*
 * Spins the SpinnerRotate transform continuously while the control is visible. Visibility changes
 * start or stop the animation, and unloading stops it. The stored storyboard doubles as the
 * running flag, so Start does nothing while one exists and Stop clears it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Garmevo.Interface.Controls
{
    public partial class CircularProgressSpinner : UserControl
    {
        private Storyboard _spinStoryboard;

        public CircularProgressSpinner()
        {
            InitializeComponent();
        }

        private void Start()
        {
            if (_spinStoryboard != null)
            {
                return;
            }

            // One full 0 to 360 degree turn per second, repeating until stopped.
            var spinAnimation = new DoubleAnimation
            {
                From = 0,
                To = 360,
                Duration = new Duration(TimeSpan.FromMilliseconds(1000)),
                RepeatBehavior = RepeatBehavior.Forever
            };
            Storyboard.SetTargetName(spinAnimation, nameof(SpinnerRotate));
            Storyboard.SetTargetProperty(spinAnimation, new PropertyPath(System.Windows.Media.RotateTransform.AngleProperty));

            _spinStoryboard = new Storyboard();
            _spinStoryboard.Children.Add(spinAnimation);

            // Passing true makes the storyboard controllable, which Stop(this) needs; the target
            // name is resolved in this control's name scope.
            _spinStoryboard.Begin(this, true);
        }

        private void Stop()
        {
            _spinStoryboard?.Stop(this);
            // Cleared so the next Start builds a fresh storyboard.
            _spinStoryboard = null;
        }

        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            Stop();
        }

        private void HandleVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                Start();
            }
            else
            {
                Stop();
            }
        }
    }
}
