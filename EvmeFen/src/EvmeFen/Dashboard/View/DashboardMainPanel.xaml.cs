using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using EvmeFen.Dashboard.Helper;

namespace EvmeFen.Dashboard.View
{
    /// <summary>
    /// The home tab dashboard: a borderless window owned by the host's window, laid over the area
    /// the host gives it, showing the dashboard tiles.
    /// </summary>
    public partial class DashboardMainPanel : Window
    {
        public DashboardMainPanel(IntPtr hostWindow)
        {
            InitializeComponent();
            new WindowInteropHelper(this).Owner = hostWindow;
            DashboardHelper.Instance.DashboardChanged += OnDashboardChanged;
            Closed += (sender, e) => DashboardHelper.Instance.DashboardChanged -= OnDashboardChanged;
            OnDashboardChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Places the panel over the host's area, in screen coordinates.
        /// </summary>
        public void UpdateWindowPosition(int left, int top, int width, int height)
        {
            Left = left;
            Top = top;
            Width = Math.Max(0, width);
            Height = Math.Max(0, height);
        }

        private void OnDashboardChanged(object sender, EventArgs e)
        {
            TilesList.ItemsSource = DashboardHelper.Instance.Tiles;
            Background = DashboardHelper.Instance.IsWhiteBackground ? Brushes.White : SystemColors.WindowBrush;
        }
    }
}
