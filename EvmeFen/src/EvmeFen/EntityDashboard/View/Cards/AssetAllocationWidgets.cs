/*
 * Draws an asset allocation as one horizontal bar split into colored segments, and shows the
 * hovered segment's name and percentage as a tooltip. OnRender and HitTestSegment size segments
 * the same way: each gets its share of the summed percentages, and the last is stretched to the
 * right edge, so hover hits line up with what is drawn. The bar and the AssetColorConverter both
 * take colors from AssetAllocationCard.GetBrushForClass, so a class ID gets the same brush
 * everywhere.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using EvmeFen.EntityDashboard.Models;
using EvmeFen.EntityDashboard.ViewModel.Cards;

namespace EvmeFen.EntityDashboard.View.Cards
{
    /// <summary>
    /// Horizontal segmented progress bar for the Asset Allocation card.
    /// Binds to <see cref="AssetClassSegment"/> collection and draws each segment
    /// as a rectangle whose width and color come from the shared helpers.
    /// </summary>
    public class SegmentBar : FrameworkElement
    {
        public SegmentBar()
        {
            // Starting the tooltip as an empty string keeps it a string, which the (string) casts
            // in OnMouseMove rely on.
            this.ToolTip = string.Empty;
            ToolTipService.SetInitialShowDelay(this, 240);
        }

        /// <summary>
        /// AffectsRender redraws the bar when a new list is assigned; changing items inside the
        /// same list does not redraw it, because the property value itself stays the same.
        /// </summary>
        public static readonly DependencyProperty SegmentsProperty =
            DependencyProperty.Register(nameof(Segments), typeof(IList<AssetClassSegment>),
                typeof(SegmentBar), new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public IList<AssetClassSegment> Segments
        {
            get => (IList<AssetClassSegment>)GetValue(SegmentsProperty);
            set => SetValue(SegmentsProperty, value);
        }

        protected override void OnRender(DrawingContext dc)
        {
            var w = ActualWidth;
            var h = ActualHeight;

            var segments = Segments;
            // With no data or no size, the whole area is filled light gray as an empty track.
            if (segments == null || segments.Count == 0 || w <= 0 || h <= 0)
            {
                dc.DrawRectangle(Brushes.LightGray, null, new Rect(0, 0, w, h));
                return;
            }

            // Total percentage must be > 0 to scale widths
            double totalPct = 0.0;
            foreach (var seg in segments)
            {
                totalPct += seg.Percentage;
            }

            // If the percentages sum to zero or less, nothing is drawn at all, not even the gray
            // track; this also avoids dividing by zero below.
            if (totalPct <= 0)
            {
                return;
            }

            double x = 0.0;
            for (int i = 0; i < segments.Count; i++)
            {
                var seg = segments[i];
                // Example: percentages 60, 30 and 10 on a 200-wide bar give totalPct 100 and
                // widths 120 and 60; the last becomes 200 - 180 = 20, absorbing any floating-point
                // rounding.
                double barWidth = (seg.Percentage / totalPct) * w;

                // Ensure the last segment ends exactly at width boundary
                if (i == segments.Count - 1)
                {
                    barWidth = w - x;
                }

                if (barWidth < 0.5)
                {
                    // Skip pixel-thin slivers but still advance X
                    x += barWidth;
                    continue;
                }

                var brush = AssetAllocationCard.GetBrushForClass(seg.ClassId);
                dc.DrawRectangle(brush, null, new Rect(x, 0, barWidth, h));

                x += barWidth;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var segment = this.HitTestSegment(e.GetPosition(this).X);
            // Formats as, for example, "Stocks: 60.0%" in the current culture; outside any segment
            // the text is empty.
            var tooltip = segment != null
                ? string.Format(CultureInfo.CurrentCulture, "{0}: {1:F1}%", segment.ClassName, segment.Percentage)
                : string.Empty;

            if (!string.Equals((string)ToolTip, tooltip, StringComparison.Ordinal))
            {
                // The usage event fires only when the tooltip goes from empty to text, so moving
                // between adjacent segments changes the text without logging again.
                bool wasEmpty = string.IsNullOrEmpty((string)ToolTip);
                ToolTip = tooltip;
                if (!string.IsNullOrEmpty(tooltip) && wasEmpty)
                {
                    CfeMixpanel.Track("EntitiesSubtab",
                        "AssetAllocationCard", "hover", "chartTooltip");
                }

                ToolTipService.SetIsEnabled(this, false);
                ToolTipService.SetIsEnabled(this, true);
            }
        }

        /// <summary>
        /// Repeats the width math of OnRender so hover positions map to the drawn rectangles;
        /// unlike OnRender it does not skip slivers, but it never returns a segment whose
        /// percentage is zero or below.
        /// </summary>
        private AssetClassSegment HitTestSegment(double xHit)
        {
            var segments = this.Segments;
            double w = this.ActualWidth;
            if (segments == null || segments.Count == 0 || w <= 0)
            {
                return null;
            }

            double totalPct = 0.0;
            foreach (var segment in segments)
            {
                totalPct += segment.Percentage;
            }

            if (totalPct <= 0)
            {
                return null;
            }

            double x = 0.0;
            for (int i = 0; i < segments.Count; i++)
            {
                double barWidth = (segments[i].Percentage / totalPct) * w;
                if (i == segments.Count - 1)
                {
                    barWidth = w - x;
                }

                // The half-open range [x, x + width) gives a point on a shared edge to the
                // right-hand segment.
                if (xHit >= x && xHit < x + barWidth && segments[i].Percentage > 0)
                {
                    return segments[i];
                }

                x += barWidth;
            }

            return null;
        }
    }

    /// <summary>
    /// XAML converter that maps an asset class ID to its <see cref="SolidColorBrush"/>.
    /// </summary>
    public class AssetColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed int is accepted; null or any other type yields DarkGray, the same
            // fallback GetBrushForClass uses for unknown IDs.
            if (value is int classId)
            {
                return AssetAllocationCard.GetBrushForClass(classId);
            }

            return Brushes.DarkGray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The conversion is one-way, so bindings using this converter must not write back.
            throw new NotSupportedException();
        }
    }
}
