/*
 * Holds a window hidden until an attached host control reports a non-zero native host handle, then
 * shows it centered, auto-sized and in the configured window state. The LoadingElement change
 * callback moves a value-changed listener on the control's QuickenHostHandle from the old control
 * to the new one. When the handle becomes non-zero and Program.AppLoadHelper allows the main
 * window, a thread-pool work item sleeps 750 ms. It then posts the window setup back to the
 * behavior's dispatcher. Minimum sizes from AppSettingsHelper are applied only after Show.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using System.Windows.Interactivity;
using ObviLio.Controls;

namespace ObviLio.Behaviors
{
    [ExcludeFromCodeCoverage]
    public class DelayWindowVisibilityBehavior : Behavior<Window>
    {
        #region Constants
        private const string LOADING_ELEMENT_PROPERTY_NAME = "LoadingElement";
        /// <summary>
        /// Milliseconds slept on a pool thread before the window is shown.
        /// </summary>
        private const int VISIBILITY_DELAY_TIME = 750;
        #endregion

        #region Constructor

        public DelayWindowVisibilityBehavior()
        {
            // The state applied when the window is finally shown; markup can set InitialVisibility
            // to another WindowState.
            this.InitialVisibility = WindowState.Maximized;
        }
        #endregion

        #region Event Handlers

        private void OnQuickenHostHandlePropertyChanged(object sender, EventArgs eventArgs)
        {
            //Validating for quickenhost handle and send the window to show .
            WaitCallback callback = delegate (object x)
            {
                // Sleeping on a pool thread keeps the UI thread free to process messages during
                // the delay.
                Thread.Sleep(VISIBILITY_DELAY_TIME);
                // Window properties may only be changed on the UI thread, so the setup is posted
                // to the dispatcher rather than run here.
                Dispatcher.BeginInvoke(new Action(
                    delegate
                    {
                        this.AssociatedObject.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                        this.AssociatedObject.ShowActivated = true;
                        this.AssociatedObject.ShowInTaskbar = true;
                        // NaN clears any explicit Width and Height, leaving the window's size to
                        // layout.
                        this.AssociatedObject.Width = double.NaN;
                        this.AssociatedObject.Height = double.NaN;
                        this.AssociatedObject.WindowState = this.InitialVisibility;

                        this.AssociatedObject.Show();
                        // The minimums, 750 by 480, are applied only once the window has been
                        // shown.
                        this.AssociatedObject.MinWidth = AppSettingsHelper.MinimumWindowWidth;
                        this.AssociatedObject.MinHeight = AppSettingsHelper.MinimumWindowHeight;

                    }));
            };
            // Wait until the quicken host handle is set. Then start min window size timer.
            if (this.LoadingElement.QuickenHostHandle != IntPtr.Zero && Program.AppLoadHelper.ShouldShowMainWindow())
            {
                ThreadPool.QueueUserWorkItem(callback);
            }

        }
        #endregion

        #region Properties

        public static readonly DependencyProperty LoadingElementProperty = DependencyProperty.Register(
            LOADING_ELEMENT_PROPERTY_NAME, typeof(QuickenHostControl), typeof(DelayWindowVisibilityBehavior),
            new PropertyMetadata(null, OnLoadingElementPropertyValueChanged));

        public QuickenHostControl LoadingElement
        {
            get { return (QuickenHostControl)GetValue(LoadingElementProperty); }
            set { SetValue(LoadingElementProperty, value); }
        }

        public WindowState InitialVisibility { get; set; }

        private static void OnLoadingElementPropertyValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var delayWindowVisibilityBehavior = d as DelayWindowVisibilityBehavior;
            if (delayWindowVisibilityBehavior != null)
            {
                if (e.OldValue != null)
                {
                    var quickenHost = e.OldValue as QuickenHostControl;
                    if (quickenHost != null)
                    {
                        var dependencyPropertyDescriptor =
                            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(
                                QuickenHostControl.QuickenHostHandleProperty, typeof(QuickenHostControl));
                        // Unhooking the old control stops a replaced control from still triggering
                        // a show through this behavior.
                        dependencyPropertyDescriptor.RemoveValueChanged(quickenHost,
                            delayWindowVisibilityBehavior.OnQuickenHostHandlePropertyChanged);
                    }
                }
                if (e.NewValue != null)
                {
                    var quickenHost = e.NewValue as QuickenHostControl;
                    if (quickenHost != null)
                    {
                        var dependencyPropertyDescriptor =
                            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(
                                QuickenHostControl.QuickenHostHandleProperty, typeof(QuickenHostControl));
                        // AddValueChanged holds a strong reference to the handler, so the control
                        // keeps this behavior alive until RemoveValueChanged runs.
                        dependencyPropertyDescriptor.AddValueChanged(quickenHost,
                            delayWindowVisibilityBehavior.OnQuickenHostHandlePropertyChanged);
                    }
                }
            }
        }
        #endregion
    }
}
