/*
 * Draws a stacked bar chart by hand in OnRender. There is one equal-width column per quarter, and
 * each fund's positive value is stacked bottom-up. The chart also draws horizontal gridlines, an
 * optional dashed uncalled-commitment step line and year separator ticks. The axis scale comes
 * from RawMaxForData and NiceMaxAndStep, which YAxisStrip also calls, so labels drawn elsewhere
 * line up with gridlines drawn here. HitTest repeats the render's column and stacking math to map
 * the pointer back to one segment, and OnMouseMove shows a non-interactive popup with that fund,
 * amount and quarter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Effects;
using EvmeFen.EntityDashboard.Models;

namespace EvmeFen.EntityDashboard.View.Cards
{
    // Custom-drawn stacked bar chart: one bar per quarter, stacked by fund. No third-party charting control.
    public class StackedBarChart : FrameworkElement
    {
        /// <summary>
        /// The popup and its three text lines are built once in the constructor and reused;
        /// OnMouseMove only swaps their text and the popup offsets.
        /// </summary>
        private readonly Popup _tipPopup;
        private readonly TextBlock _tipNameText;
        private readonly TextBlock _tipAmountText;
        private readonly TextBlock _tipQuarterText;

        public StackedBarChart()
        {
            _tipNameText = new TextBlock
            {
                FontSize = 13,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(Color.FromRgb(0x20, 0x22, 0x26))
            };
            _tipAmountText = new TextBlock
            {
                FontSize = 12,
                Foreground = new SolidColorBrush(Color.FromRgb(0x40, 0x44, 0x4a)),
                Margin = new Thickness(0, 2, 0, 0)
            };
            _tipQuarterText = new TextBlock
            {
                FontSize = 11,
                Foreground = new SolidColorBrush(Color.FromRgb(0x7a, 0x82, 0x91)),
                Margin = new Thickness(0, 2, 0, 0)
            };

            StackPanel stack = new StackPanel { Orientation = Orientation.Vertical };
            stack.Children.Add(_tipNameText);
            stack.Children.Add(_tipAmountText);
            stack.Children.Add(_tipQuarterText);

            Border bubble = new Border
            {
                Background = Brushes.White,
                BorderBrush = new SolidColorBrush(Color.FromRgb(0xde, 0xe2, 0xe7)),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(4),
                Padding = new Thickness(10, 8, 10, 8),
                Child = stack,
                SnapsToDevicePixels = true,
                Effect = new DropShadowEffect
                {
                    BlurRadius = 10,
                    ShadowDepth = 2,
                    Direction = 270,
                    Opacity = 0.18,
                    Color = Colors.Black
                }
            };

            // Relative placement with this chart as target makes the offsets chart-local, matching
            // e.GetPosition(this). With StaysOpen true, the popup closes only when OnMouseMove
            // misses or OnMouseLeave sets IsOpen to false.
            _tipPopup = new Popup
            {
                Child = bubble,
                AllowsTransparency = true,
                StaysOpen = true,
                Placement = PlacementMode.Relative,
                PlacementTarget = this,
                IsHitTestVisible = false
            };
        }

        // Component identifier used for Mixpanel tracking; set by the parent card.
        internal string TrackingComponent { get; set; }

        #region Dependency Properties

        /// <summary>
        /// AffectsRender makes assigning a new Series trigger OnRender; changing the existing list
        /// or its arrays in place does not.
        /// </summary>
        public static readonly DependencyProperty SeriesProperty =
            DependencyProperty.Register(nameof(Series), typeof(IList<CapitalCallSeries>), typeof(StackedBarChart),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty QuarterLabelsProperty =
            DependencyProperty.Register(nameof(QuarterLabels), typeof(IList<string>), typeof(StackedBarChart),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Defaults to 4 bars per year.
        /// </summary>
        public static readonly DependencyProperty BarsPerYearProperty =
            DependencyProperty.Register(nameof(BarsPerYear), typeof(int), typeof(StackedBarChart),
                new FrameworkPropertyMetadata(4, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty UncalledCommitmentProperty =
            DependencyProperty.Register(nameof(UncalledCommitment), typeof(double[]), typeof(StackedBarChart),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        // Stacked, per-fund capital call series. One entry per fund; Values is parallel to QuarterLabels.
        public IList<CapitalCallSeries> Series
        {
            get { return (IList<CapitalCallSeries>)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }

        // Quarter labels, shown in the hover tooltip.
        public IList<string> QuarterLabels
        {
            get { return (IList<string>)GetValue(QuarterLabelsProperty); }
            set { SetValue(QuarterLabelsProperty, value); }
        }

        // Bars per year; drives the year separator placement.
        public int BarsPerYear
        {
            get { return (int)GetValue(BarsPerYearProperty); }
            set { SetValue(BarsPerYearProperty, value); }
        }

        // Optional per-quarter uncalled commitment line. Null or empty means no line drawn.
        public double[] UncalledCommitment
        {
            get { return (double[])GetValue(UncalledCommitmentProperty); }
            set { SetValue(UncalledCommitmentProperty, value); }
        }

        #endregion

        /// <summary>
        /// Sums only positive values per quarter. A series whose Values is null or shorter than q
        /// adds nothing at that quarter. Returns 0 for null or empty Series.
        /// </summary>
        private double ComputeMaxQuarterTotal(int quarterCount)
        {
            IList<CapitalCallSeries> series = Series;
            if (series == null || series.Count == 0) { return 0; }

            double max = 0;
            for (int q = 0; q < quarterCount; q++)
            {
                double sum = 0;
                for (int s = 0; s < series.Count; s++)
                {
                    double[] values = series[s].Values;
                    if (values != null && q < values.Length && values[q] > 0) { sum += values[q]; }
                }
                if (sum > max) { max = sum; }
            }
            return max;
        }

        // "Nice" max and step for a raw data max: 1, 2, or 5 multiplied by a power of ten, preferring roughly five ticks when the decade fits.
        internal static void NiceMaxAndStep(double rawMax, out double niceMax, out double step)
        {
            // Non-positive input yields max 1 and step 1. Example for rawMax 730: step 100 gives
            // 800, which is 8 ticks (rejected), and step 200 gives 800, which is 4 ticks
            // (accepted), so the result is max 800 with step 200.
            if (rawMax <= 0)
            {
                niceMax = 1;
                step = 1;
                return;
            }

            // Preferred: max is 4 to 6 times the step.
            for (int exp = -2; exp <= 9; exp++)
            {
                // Steps are tried in ascending order from 0.01 upward, so the smallest step that
                // lands 4 to 6 ticks wins, giving the tightest max.
                double decade = Math.Pow(10, exp);
                foreach (double mult in new double[] { 1, 2, 5 })
                {
                    double candidateStep = mult * decade;
                    double candidateMax = Math.Ceiling(rawMax / candidateStep) * candidateStep;
                    double ticks = candidateMax / candidateStep;
                    if (ticks >= 4.0 && ticks <= 6.0)
                    {
                        niceMax = candidateMax;
                        step = candidateStep;
                        return;
                    }
                }
            }

            // Relaxed fallback: any nice max with 1..6 ticks.
            for (int exp = -2; exp <= 9; exp++)
            {
                // Reached when no step gives 4 to 6 ticks. Example for rawMax 1.5: step 0.2 gives
                // 8 ticks and 0.5 gives 3, so the first pass fails; this pass then accepts step
                // 0.5, giving max 1.5.
                double decade = Math.Pow(10, exp);
                foreach (double mult in new double[] { 1, 2, 5 })
                {
                    double candidateStep = mult * decade;
                    double candidateMax = Math.Ceiling(rawMax / candidateStep) * candidateStep;
                    double ticks = candidateMax / candidateStep;
                    if (ticks >= 1.0 && ticks <= 6.0)
                    {
                        niceMax = candidateMax;
                        step = candidateStep;
                        return;
                    }
                }
            }

            // Only reached when even the largest step, 5e9, needs more than 6 ticks, that is
            // rawMax above 3e10; the axis then has a single interval.
            niceMax = rawMax;
            step = rawMax;
        }

        // Max Y axis value covering both the distribution summed per quarter and the uncalled commitment line.
        internal static double RawMaxForData(IList<CapitalCallSeries> s, double[] uncalled, int qCount)
        {
            // Takes the larger of the highest per-quarter positive stack total and the highest
            // uncalled value within the first qCount quarters. Negatives never count because
            // dataMax starts at 0. Example: stacks of 300 and 500 with uncalled 620 give 620.
            double dataMax = 0;
            if (s != null)
            {
                for (int q = 0; q < qCount; q++)
                {
                    double sum = 0;
                    for (int i = 0; i < s.Count; i++)
                    {
                        double[] values = s[i].Values;
                        if (values != null && q < values.Length && values[q] > 0) { sum += values[q]; }
                    }
                    if (sum > dataMax) { dataMax = sum; }
                }
            }

            if (uncalled != null)
            {
                for (int q = 0; q < uncalled.Length && q < qCount; q++)
                {
                    if (uncalled[q] > dataMax) { dataMax = uncalled[q]; }
                }
            }

            return dataMax;
        }

        internal static double NiceMaxForData(IList<CapitalCallSeries> s, double[] uncalled, int qCount)
        {
            double rawMax = RawMaxForData(s, uncalled, qCount);
            // Returns 0 rather than NiceMaxAndStep's 1 when there is no positive data, so callers
            // can treat 0 as nothing to draw.
            if (rawMax <= 0) { return 0; }
            double niceMax, niceStep;
            NiceMaxAndStep(rawMax, out niceMax, out niceStep);
            return niceMax;
        }

        // Y axis tick step, shared with YAxisStrip so the gridlines (drawn here) and axis labels stay aligned.
        internal static double NiceStepForData(IList<CapitalCallSeries> s, double[] uncalled, int qCount)
        {
            double rawMax = RawMaxForData(s, uncalled, qCount);
            // Recomputes the raw max independently; it pairs with NiceMaxForData because
            // NiceMaxAndStep gives the same result for the same input.
            if (rawMax <= 0) { return 0; }
            double niceMax, niceStep;
            NiceMaxAndStep(rawMax, out niceMax, out niceStep);
            return niceStep;
        }

        #region Rendering

        protected override void OnRender(DrawingContext dc)
        {
            double width = ActualWidth;
            double height = ActualHeight;
            if (width <= 0 || height <= 0) { return; }

            // The white background is painted before the data checks, so an empty chart still
            // shows as a blank white area.
            dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, width, height));

            IList<CapitalCallSeries> localSeries = Series;
            if (localSeries == null || localSeries.Count == 0) { return; }

            // The quarter count comes from the first series' Values length, or 24 when that array
            // is null. Longer arrays in other series are cut to this count.
            int quarterCount = localSeries[0].Values != null ? localSeries[0].Values.Length : 24;
            double[] localUncalled = UncalledCommitment;
            double maxValue = NiceMaxForData(localSeries, localUncalled, quarterCount);
            double niceStep = NiceStepForData(localSeries, localUncalled, quarterCount);
            if (maxValue <= 0) { return; }

            // Columns have no gaps between them. Example: width 480 with 24 quarters gives 20 px
            // per column.
            double segmentWidth = width / quarterCount;
            const double topPadding = 4;
            // maxValue maps to y = 4 rather than 0, while zero maps to the bottom edge.
            double usableHeight = Math.Max(0, height - topPadding);

            // Horizontal gridlines at the same step value as the Y axis so they line up with every tick label.
            Pen gridPen = new Pen(new SolidColorBrush(Color.FromRgb(0xec, 0xef, 0xf3)), 1);
            gridPen.Freeze();

            // Gridlines are placed at fractions i/steps of the usable height. Because niceMax is a
            // whole multiple of the step, these match i times the step. Example: max 800, step 200
            // gives 4 steps and 5 lines, at 0, 200, 400, 600 and 800.
            int steps = niceStep > 0 ? (int)Math.Round(maxValue / niceStep) : 4;
            for (int i = 0; i <= steps; i++)
            {
                double value = steps > 0 ? (double)i / steps : 0;
                double gridY = height - (value * usableHeight);
                dc.DrawLine(gridPen, new Point(0, gridY), new Point(width, gridY));
            }

            // Stacked bars: iterate quarters outer, series inner, so a quarter's series stack vertically in one column.
            for (int q = 0; q < quarterCount; q++)
            {
                double segmentX = q * segmentWidth;
                // currentTop starts at the baseline, and each drawn segment moves it up by that
                // segment's height.
                double currentTop = height;

                for (int s = 0; s < localSeries.Count; s++)
                {
                    double[] svalues = localSeries[s].Values;
                    if (svalues == null || q >= svalues.Length) { continue; }
                    double sv = svalues[q];
                    // Zero and negative values are skipped, matching the positive-only totals that
                    // set the scale, so a stack never rises above maxValue.
                    if (sv <= 0) { continue; }

                    double segmentHeight = (sv / maxValue) * usableHeight;
                    // Segments under half a pixel are neither drawn nor allowed to move
                    // currentTop; HitTest skips the same segments, so hovering stays aligned with
                    // what is drawn.
                    if (segmentHeight < 0.5) { continue; }

                    // A series' own Brush wins; otherwise the colour comes from
                    // AssetAllocationCard.GetBrushForClass keyed by SeriesIdx.
                    Brush bb = localSeries[s].Brush ?? AssetAllocationCard.GetBrushForClass(localSeries[s].SeriesIdx);
                    dc.DrawRectangle(bb, null, new Rect(segmentX, currentTop - segmentHeight, segmentWidth, segmentHeight));
                    currentTop -= segmentHeight;
                }
            }

            // Uncalled commitment line, when data is present: a dashed stepped line across the top of each quarter segment.
            if (localUncalled != null && localUncalled.Length > 0)
            {
                // The line is drawn only if at least one quarter within the chart's range has a
                // positive uncalled value.
                bool hasData = false;
                for (int q = 0; q < localUncalled.Length && q < quarterCount; q++)
                {
                    if (localUncalled[q] > 0) { hasData = true; break; }
                }
                if (hasData)
                {
                    Pen uncalledPen = new Pen(new SolidColorBrush(Color.FromRgb(0x1f, 0x3d, 0x7a)), 0.875)
                    {
                        DashStyle = new System.Windows.Media.DashStyle(new double[] { 4, 2 }, 0)
                    };
                    uncalledPen.Freeze();

                    // Builds a stepped line: each quarter adds a horizontal run at its level, and
                    // neighbouring runs are joined by a vertical stroke at their shared edge.
                    // Example: 100 then 60 draws a run at 100 across column 0, a drop at x =
                    // segmentWidth, then a run at 60 across column 1. Missing trailing entries sit
                    // at 0, and negatives are clamped to 0.
                    StreamGeometry uncalledGeom = new StreamGeometry();
                    using (StreamGeometryContext ctx = uncalledGeom.Open())
                    {
                        bool started = false;
                        for (int q = 0; q < quarterCount; q++)
                        {
                            double val = q < localUncalled.Length ? localUncalled[q] : 0;
                            if (val < 0) { val = 0; }
                            double yy = height - (val / maxValue) * usableHeight;
                            double segStart = q * segmentWidth;
                            double segEnd = (q + 1) * segmentWidth;

                            if (!started)
                            {
                                // The figure is neither filled nor closed, so only the open
                                // polyline is stroked.
                                ctx.BeginFigure(new Point(segStart, yy), false, false);
                                started = true;
                            }
                            else
                            {
                                ctx.LineTo(new Point(segStart, yy), true, false);
                            }
                            ctx.LineTo(new Point(segEnd, yy), true, false);
                        }
                    }
                    uncalledGeom.Freeze();
                    dc.DrawGeometry(null, uncalledPen, uncalledGeom);
                }
            }

            Pen yearSeparatorPen = new Pen(new SolidColorBrush(Color.FromRgb(0x7a, 0x82, 0x91)), 1);
            yearSeparatorPen.Freeze();

            // BarsPerYear is clamped to at least 1 so the year math below never divides by zero.
            int safeBarsPerYear = Math.Max(1, BarsPerYear);
            int yearCount = quarterCount / safeBarsPerYear;
            // Thins the separators as the year count grows. Example: 24 quarters at 4 per year is
            // 6 years, so step 1 puts ticks at years 1 to 5, that is after columns 4, 8, 12, 16
            // and 20. No tick is drawn at either edge, and a trailing partial year adds none.
            // YearLabelStrip uses the same formula.
            int yearStep = yearCount <= 8 ? 1 : yearCount <= 15 ? 2 : yearCount <= 30 ? 5 : 10;
            for (int i = yearStep; i < yearCount; i += yearStep)
            {
                double sepX = i * safeBarsPerYear * segmentWidth;
                // Each separator is a 6 px tick rising from the bottom edge.
                dc.DrawLine(yearSeparatorPen, new Point(sepX, height), new Point(sepX, height - 6));
            }
        }

        #endregion

        #region Hover Tooltip

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);

            Point p = e.GetPosition(this);

            string name;
            string amount;
            string quarter;
            // Every mouse move re-runs the full hit test; a miss closes the popup.
            if (!HitTest(p.X, p.Y, out name, out amount, out quarter))
            {
                if (_tipPopup.IsOpen) { _tipPopup.IsOpen = false; }
                return;
            }

            // Text is assigned only when it changes, which avoids re-measuring the bubble while
            // the pointer stays on one segment.
            if (_tipNameText.Text != name) { _tipNameText.Text = name; }
            if (_tipAmountText.Text != amount) { _tipAmountText.Text = amount; }
            if (_tipQuarterText.Text != quarter) { _tipQuarterText.Text = quarter; }

            bool wasOpen = _tipPopup.IsOpen;
            // The bubble sits 16 px right of the pointer and 104 px above it. Example: pointer
            // (100, 150) gives offsets (116, 46).
            _tipPopup.HorizontalOffset = p.X + 16;
            // Places the bubble above the pointer.
            _tipPopup.VerticalOffset = p.Y - 80 - 12 - 12;
            if (!_tipPopup.IsOpen) { _tipPopup.IsOpen = true; }

            // Track once per hover session, not on every incremental move.
            if (!wasOpen && TrackingComponent != null)
            {
                CfeMixpanel.Track("InvestmentPartnershipsSubtab", TrackingComponent, "hover", "chartTooltip");
            }
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Closes the tooltip when the pointer leaves the chart, since StaysOpen keeps it open
            // otherwise.
            if (_tipPopup.IsOpen) { _tipPopup.IsOpen = false; }
        }

        // Maps a pixel to quarter, series, and value. Uses the same NiceMaxForData and segment math as OnRender.
        private bool HitTest(double xHit, double yHit, out string name, out string amount, out string quarter)
        {
            // All three outputs are empty strings whenever the method returns false.
            name = string.Empty;
            amount = string.Empty;
            quarter = string.Empty;

            IList<CapitalCallSeries> localSeries = Series;
            IList<string> labels = QuarterLabels;
            double width = ActualWidth;
            double height = ActualHeight;

            if (localSeries == null || localSeries.Count == 0 || width <= 0 || height <= 0) { return false; }

            int quarterCount = localSeries[0].Values != null ? localSeries[0].Values.Length : 24;
            // Uses the same quarter count and the same scale as OnRender, including
            // UncalledCommitment, so pixel positions match the drawn bars.
            double maxValue = NiceMaxForData(localSeries, UncalledCommitment, quarterCount);
            if (maxValue <= 0) { return false; }

            double segmentWidth = width / quarterCount;
            // Truncation maps x to its column; x equal to the width gives quarterCount, which is
            // rejected.
            int q = (int)(xHit / segmentWidth);
            if (q < 0 || q >= quarterCount) { return false; }

            const double topPadding = 4;
            double usableHeight = Math.Max(0, height - topPadding);

            // Walk the stack bottom-up; the first segment the pointer is inside wins.
            double currentTop = height;
            for (int s = 0; s < localSeries.Count; s++)
            {
                double[] svalues = localSeries[s].Values;
                if (svalues == null || q >= svalues.Length) { continue; }
                double sv = svalues[q];
                if (sv <= 0) { continue; }

                double segmentHeight = (sv / maxValue) * usableHeight;
                if (segmentHeight < 0.5) { continue; }

                double segmentTop = currentTop - segmentHeight;
                // The bounds are inclusive, so a pixel on the edge shared by two segments matches
                // the lower one first.
                if (yHit >= segmentTop && yHit <= currentTop)
                {
                    name = localSeries[s].Name ?? string.Empty;
                    // Formats the amount as currency with no decimals in the current culture; for
                    // example, 1234.4 becomes "$1,234" under en-US.
                    amount = string.Format(CultureInfo.CurrentCulture, "{0:C0}", sv);
                    quarter = (labels != null && q < labels.Count) ? labels[q] : string.Empty;
                    return true;
                }
                currentTop = segmentTop;
            }

            return false;
        }

        #endregion
    }
}
