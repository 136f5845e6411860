using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EvmeFen.EntityDashboard.Models;
using EvmeFen.EntityDashboard.ViewModel.Cards;

namespace EvmeFen.EntityDashboard.View.Cards
{
    /// <summary>
    /// Asset Allocation card — entity selector at the top and a card menu behind the gear button.
    /// </summary>
    public partial class AssetAllocationCard : UserControl
    {
        // ────────────────────────────────────────────────────────────────────
        // Color lookup table: class IDs 12-21 are custom asset classes,
        // cycled from this fixed 10-entry palette.
        // ────────────────────────────────────────────────────────────────────
        private static readonly Color[] s_customPalette = new[]
        {
            Color.FromRgb(255,  99, 132), // 12 — strong rose
            Color.FromRgb(255, 159,  64), // 13 — vivid orange
            Color.FromRgb(255, 205,  86), // 14 — warm gold
            Color.FromRgb( 75, 192, 192), // 15 — teal
            Color.FromRgb( 54, 162, 235), // 16 — sky blue
            Color.FromRgb(153, 102, 255), // 17 — medium purple
            Color.FromRgb(201, 203, 207), // 18 — distinct gray
            Color.FromRgb(255, 140,   0), // 19 — dark orange
            Color.FromRgb(148, 103, 189), // 20 — grape purple
            Color.FromRgb(197, 176, 213), // 21 — lilac
        };

        // ────────────────────────────────────────────────────────────────────
        // Cached brush map: class ID → SolidColorBrush, built lazily.
        // Standard assets (0–10) override palette; custom use cycling palette.
        // ────────────────────────────────────────────────────────────────────
        private static readonly Dictionary<int, SolidColorBrush> s_brushMap =
            new Dictionary<int, SolidColorBrush>
            {
                [0]  = new SolidColorBrush(Color.FromRgb(180, 180, 180)), // Other
                [1]  = new SolidColorBrush(Color.FromRgb( 70, 130, 180)), // Cash
                [2]  = new SolidColorBrush(Color.FromRgb( 46, 139,  87)), // Stocks
                [3]  = new SolidColorBrush(Color.FromRgb(144, 238, 144)), // Bonds
                [4]  = new SolidColorBrush(Color.FromRgb(100, 149, 237)), // Mutual Funds
                [5]  = new SolidColorBrush(Color.FromRgb(255, 165,   0)), // Gold/Metals
                [7]  = new SolidColorBrush(Color.FromRgb(210, 105,  30)), // Real Estate
                [10] = new SolidColorBrush(Color.FromRgb(135, 206, 250)), // Bank Account
                // Custom classes 12+ are populated via GetBrushForClass below.
            };

        public AssetAllocationCard()
        {
            this.InitializeComponent();
            // Catches ScrollChanged from any ScrollViewer inside the card, so scrolling anywhere
            // in it is tracked.
            this.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(this.OnScrollChanged));
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Extent or viewport changes with no offset change are not recorded as a scroll.
            if (e.VerticalChange != 0 || e.HorizontalChange != 0)
            {
                CfeMixpanel.Track("EntitiesSubtab", "AssetAllocationCard", "scroll");
            }
        }

        private void GearButton_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            if (button.ContextMenu != null)
            {
                button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                button.ContextMenu.PlacementTarget = button;
                button.ContextMenu.IsOpen = true;
                CfeMixpanel.Track("EntitiesSubtab", "AssetAllocationCard", "dotMenu", "open");
            }
        }

        private void EntityComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var vm = this.DataContext as AssetAllocationViewModel;
            // Needs both a view model and an EntitySelectorItem; otherwise the selection is
            // ignored.
            if (vm != null && ((System.Windows.Controls.ComboBox)sender).SelectedItem is EntitySelectorItem item)
            {
                vm.SelectedEntity = item;
            }
        }

        // ─── Helpers ───

        /// <summary>
        /// Returns the canonical <see cref="SolidColorBrush"/> for the given asset class ID.
        /// Standard classes (0–10) have fixed colors; custom assets (12–21) cycle through
        /// a 10-entry palette by index so every custom class has a distinct color.
        /// </summary>
        internal static SolidColorBrush GetBrushForClass(int classId)
        {
            // The map holds fixed brushes for 0–5, 7 and 10; 6, 8, 9 and 11 fall through to the
            // DarkGray fallback below.
            if (s_brushMap.TryGetValue(classId, out var brush))
            {
                return brush;
            }

            // Custom class: cycle through the 10-entry palette by index.
            if (classId >= 12 && classId <= 21)
            {
                // Classes 12–21 map one-to-one onto the 10 entries, e.g. 15 gives index 3; the
                // modulo only matters if the range and palette length ever differ.
                int paletteIndex = (classId - 12) % s_customPalette.Length;
                var cycled = new SolidColorBrush(s_customPalette[paletteIndex]);
                // The map is static and written here without a lock, so this is meant for the UI
                // thread; every later call for the same class returns the same brush instance.
                s_brushMap[classId] = cycled;   // cache for future lookups
                return cycled;
            }

            // Unknown or off-range class — fall back to DarkGray.
            return Brushes.DarkGray;
        }
    }
}
