using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using EvmeFen;
using EvmeFen.RetailOrderCategorization.ViewModel;
using Garmevo.Interface;

namespace EvmeFen.RetailOrderCategorization.Views
{
    /// <summary>
    /// Interaction logic for ActivateCategoriesDialog.xaml
    /// </summary>
    public partial class ActivateCategoriesDialog : Window
    {
        private readonly ActivateCategoriesDialogViewModel viewModel;
        /// <summary>
        /// A value of zero or less turns auto-close off.
        /// </summary>
        private readonly int minCloseDelayMs;
        private DispatcherTimer autoCloseTimer;

        /// <summary>
        /// Constructor for regular ROC linking flow
        /// </summary>
        public ActivateCategoriesDialog() : this(false, 0, false)
        {
        }

        /// <summary>
        /// Constructor for Check Orders flow
        /// </summary>
        /// <param name="isCheckOrdersMode">Whether dialog is in Check Orders mode</param>
        /// <param name="minCloseDelayMs">Minimum delay before auto-closing dialog</param>
        /// <param name="isConnectionErrorMode">Whether dialog is showing connection error message</param>
        public ActivateCategoriesDialog(bool isCheckOrdersMode, int minCloseDelayMs, bool isConnectionErrorMode = false)
        {
            this.minCloseDelayMs = minCloseDelayMs;
            this.viewModel = new ActivateCategoriesDialogViewModel(isCheckOrdersMode, minCloseDelayMs, isConnectionErrorMode);
            this.InitializeComponent();
            this.DataContext = viewModel;
            this.viewModel.RequestClose += OnRequestClose;

            // The timer only starts once the window has loaded, so the minimum delay counts from
            // when it is shown.
            if (isCheckOrdersMode)
            {
                // Defer auto-close until after the dialog is loaded/shown.
                this.Loaded += OnLoaded;
            }


            // Owner is set before showing, so the size is taken here, before the window first
            // appears.
            this.SourceInitialized += OnSourceInitialized;
            // Cleanup timer and detach event handlers when window is closed
            this.Closed += OnClosed;
        }

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            // Cover the owner window, or the work area if there is no owner
            CenterToOwnerOrScreen();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (minCloseDelayMs > 0)
            {
                autoCloseTimer = new DispatcherTimer
                {
                    Interval = TimeSpan.FromMilliseconds(minCloseDelayMs)
                };
                autoCloseTimer.Tick += (s, args) =>
                {
                    // Stopped first so the Tick cannot fire again while the window closes.
                    autoCloseTimer.Stop();
                    autoCloseTimer = null;

                    // If RequestClose wasn't raised yet, close directly.
                    this.Close();
                };
                autoCloseTimer.Start();
            }
        }

        private void OnClosed(object sender, EventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.RequestClose -= OnRequestClose;
            }

            // Detach Loaded to avoid delayed handler firing after closure.
            this.Loaded -= OnLoaded;
            this.SourceInitialized -= OnSourceInitialized;

            // Also cleanup timer if window is closed before timer fires.
            if (autoCloseTimer != null)
            {
                autoCloseTimer.Stop();
                autoCloseTimer = null;
            }

            this.Closed -= OnClosed;
        }

        private void OnRequestClose(bool result)
        {
            // Setting DialogResult closes the window, which then runs OnClosed.
            this.DialogResult = result;
        }

        private void CenterToOwnerOrScreen()
        {
            if (Owner != null)
            {
                // The dialog is sized to cover the owner exactly, not centred on it.
                Left = Owner.Left;
                Top = Owner.Top;
                Width = Owner.Width;
                Height = Owner.Height;
            }
            else
            {
                var workArea = SystemParameters.WorkArea;
                Left = workArea.Left;
                Top = workArea.Top;
                Width = workArea.Width;
                Height = workArea.Height;
            }
        }
    }
}
