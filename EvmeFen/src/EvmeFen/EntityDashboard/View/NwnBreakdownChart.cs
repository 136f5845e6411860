/*
 * Draws one of three charts of net worth by year from a NetWorthNeighborhoodViewModel and shows a
 * hover tooltip over it. OnRender picks the chart: a stacked change-bar chart with a Total sum box
 * when IsNetWorthChange is set, a liquid/illiquid stacked bar chart when IsLiquidIlliquid is set,
 * and otherwise a stacked area chart of each series' share of net worth. Each drawing path records
 * the pixel geometry it produced in the _ht fields, along with the mode flags. OnMouseMove reads
 * those fields back to map the pointer to a value, so tooltips always reflect the most recent
 * render. Any PropertyChanged event from the bound view model triggers a full redraw.
 */
using EvmeFen.EntityDashboard.ViewModel.Cards;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace EvmeFen.EntityDashboard.View
{
    /// <summary>
    /// Paints all of its content directly into the DrawingContext in OnRender, with no child
    /// elements. The only other visual is one ToolTip that this element owns and positions itself.
    /// </summary>
    public class NwnBreakdownChart : FrameworkElement
    {
        /// <summary>
        /// AffectsRender makes assigning a different view model redraw the chart. OnVmChanged then
        /// moves the PropertyChanged subscription from the old instance to the new one.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(
                "ViewModel",
                typeof(NetWorthNeighborhoodViewModel),
                typeof(NwnBreakdownChart),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnVmChanged));

        // ── Hit-test state captured during rendering ──────────────────
        private List<double> _htAges;
        /// <summary>
        /// One row per entry of _htAges. Each row holds nSeries + 1 cumulative fractions starting
        /// at 0, so series s covers the range from [s] to [s + 1].
        /// </summary>
        private double[][] _htStacks;
        /// <summary>
        /// Plot-area origin in DIPs, written by whichever drawing path ran last. The mouse handler
        /// uses it to turn pointer X into an age.
        /// </summary>
        private double _htOx;
        private double _htOy;
        /// <summary>
        /// Plot-area size in DIPs. Together with the origin it bounds the region where the pointer
        /// can hit.
        /// </summary>
        private double _htW;
        private double _htH;
        /// <summary>
        /// Visible age window from the last render, used to turn pointer X back into an age.
        /// </summary>
        private int _htViewAgeMin;
        private int _htViewAgeMax;
        /// <summary>
        /// Every band drawn in change mode. This includes each series segment of each yearly bar
        /// and each segment of the Total sum box, which is flagged with IsTotalBar.
        /// </summary>
        private List<ChangeBarInfo> _htChangeBars;
        /// <summary>
        /// Width of one yearly bar. Hover counts as a hit within half of this width plus 1px of a
        /// bar's center.
        /// </summary>
        private double _htChangeBarW;
        /// <summary>
        /// Zero-line pixel of the sum box, recorded by the last change-mode render.
        /// </summary>
        private double _htChangeYZero;
        /// <summary>
        /// Dollars-to-pixels scale of the main change chart, recorded by the last change-mode
        /// render.
        /// </summary>
        private double _htChangeYScale;
        /// <summary>
        /// Horizontal extent of the Total sum box. Any pointer X inside it is handled by the
        /// total-bar tooltip branch.
        /// </summary>
        private double _htTotalBarLeft;
        private double _htTotalBarRight;
        /// <summary>
        /// Net of all series totals plus the pre-window value, as shown by the tooltip on the black
        /// net line.
        /// </summary>
        private double _htTotalNetValue;
        /// <summary>
        /// Mode flags from the last render. OnMouseMove checks liquid mode first, then change mode,
        /// and otherwise falls back to the percentage chart.
        /// </summary>
        private bool _htIsChangeMode;
        /// <summary>
        /// Pixel Y of the yearly net-change polyline, keyed by calendar year. Years inside the
        /// changed range with no change map to the zero line.
        /// </summary>
        private Dictionary<int, double> _htYearlyLinePx;
        /// <summary>
        /// Year before which changes are folded into the pre-window bar, and the summed value of
        /// those changes. _htPreYear stays 0 when no such bar was drawn.
        /// </summary>
        private int _htPreYear;
        private double _htPreValue;
        /// <summary>Each series' drawn total, which the total-bar tooltip shows.</summary>
        private double[] _htSeriesTotal;
        /// <summary>
        /// Liquid-mode hit data: one entry per drawn year column, in ascending year order.
        /// </summary>
        private bool _htIsLiquidMode;
        private List<LiquidBandInfo> _htLiquidBands;
        /// <summary>
        /// Screen rectangle of each liquid-mode legend label, paired with the descriptive text its
        /// tooltip shows.
        /// </summary>
        private List<Tuple<Rect, string>> _htLiquidLegend;
        /// <summary>
        /// Tracks whether the tooltip is open, so IsOpen is only written when the state actually
        /// changes.
        /// </summary>
        private bool _tipOpen;
        /// <summary>
        /// NaN means no net line was drawn. The tooltip branch then skips the line test and goes
        /// straight to the segments.
        /// </summary>
        private double _htTotalNetLinePy = double.NaN;
        /// <summary>
        /// A single ToolTip is reused for every hover. Only its Content and offsets change between
        /// moves.
        /// </summary>
        private readonly System.Windows.Controls.ToolTip _tip = new System.Windows.Controls.ToolTip();

        public NwnBreakdownChart()
        {
            // Relative placement makes the offsets set in OnMouseMove count from this element's
            // top-left corner, which matches e.GetPosition(this).
            _tip.Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;
            _tip.PlacementTarget = this;
            _tip.HasDropShadow = true;
        }

        private static void OnVmChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the property is registered only on this type.
            var chart = (NwnBreakdownChart)d;
            // Unsubscribing first stops a replaced view model from continuing to redraw this
            // chart.
            if (e.OldValue is NetWorthNeighborhoodViewModel oldVm)
                oldVm.PropertyChanged -= chart.OnVmPropertyChanged;
            if (e.NewValue is NetWorthNeighborhoodViewModel newVm)
                newVm.PropertyChanged += chart.OnVmPropertyChanged;
        }

        private void OnVmPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Every property change redraws, whatever the property name, because the handler does
            // not look at e.PropertyName.
            InvalidateVisual();
        }

        public NetWorthNeighborhoodViewModel ViewModel
        {
            get => (NetWorthNeighborhoodViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        // ── Tooltips ──────────────────────────────────────────────────
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Each hover branch either shows a tooltip or closes it before returning, so a stale
            // text never lingers when the pointer moves onto empty space.
            base.OnMouseMove(e);
            Point pos = e.GetPosition(this);
            // The 14px offset down and to the right keeps the tooltip from sitting under the
            // pointer.
            _tip.HorizontalOffset = pos.X + 14;
            _tip.VerticalOffset = pos.Y + 14;

            if (_htIsLiquidMode)
            {
                // With no bands drawn or no view model there is nothing to describe, so any open
                // tooltip is closed.
                if (_htLiquidBands == null || _htLiquidBands.Count == 0 || ViewModel == null)
                {
                    CloseTip();
                    return;
                }
                // Legend labels are tested before the bars, so a label that lies over a column
                // wins.
                if (_htLiquidLegend != null)
                {
                    foreach (var entry in _htLiquidLegend)
                    {
                        if (entry.Item1.Contains(pos))
                        {
                            ShowTip(entry.Item2);
                            return;
                        }
                    }
                }
                string inflationNote = ViewModel.AdjustForInflation ? " (inflation adjusted)" : "";
                // Bands are scanned in year order and the first column whose X range contains the
                // pointer is used. Each column is drawn 0.5px wider than a year, so at a shared
                // edge the earlier year wins.
                foreach (var band in _htLiquidBands)
                {
                    if (pos.X < band.X0 || pos.X > band.X1) continue;

                    // Min and Max normalize each pair of pixels, because a negative value draws
                    // its band below its base and swaps which pixel is on top. At a boundary
                    // shared by two bands, the one tested first wins.
                    double liqLo = Math.Min(band.YBase, band.YSplit);
                    double liqHi = Math.Max(band.YBase, band.YSplit);
                    double illLo = Math.Min(band.YSplit, band.YTop);
                    double illHi = Math.Max(band.YSplit, band.YTop);
                    // Tax-deferred sits between YTop (top of liquid plus illiquid) and
                    // YTaxDeferredTop.
                    double tdLo = Math.Min(band.YTop, band.YTaxDeferredTop);
                    double tdHi = Math.Max(band.YTop, band.YTaxDeferredTop);
                    if (pos.Y >= liqLo && pos.Y <= liqHi)
                    {
                        ShowTip(string.Format("{0} · Liquid: {1}{2}", band.Year, FormatChangeDollars(band.Liquid), inflationNote));
                        return;
                    }
                    if (pos.Y >= illLo && pos.Y <= illHi)
                    {
                        ShowTip(string.Format("{0} · Illiquid: {1}{2}", band.Year, FormatChangeDollars(band.Illiquid), inflationNote));
                        return;
                    }
                    if (pos.Y >= tdLo && pos.Y <= tdHi)
                    {
                        ShowTip(string.Format("{0} · Tax-Deferred: {1}{2}", band.Year, FormatChangeDollars(band.TaxDeferred), inflationNote));
                        return;
                    }
                    // Once a column matches, the scan ends whether or not a segment matched. A
                    // pointer above or below that column's bars therefore closes the tooltip.
                    if (band.SelSecSlices == null) break;
                    foreach (var slice in band.SelSecSlices)
                    {
                        double sLo = Math.Min(slice.YBottom, slice.YTop);
                        double sHi = Math.Max(slice.YBottom, slice.YTop);
                        if (pos.Y >= sLo && pos.Y <= sHi)
                        {
                            ShowTip(string.Format("{0} · {1}: {2}{3}", band.Year, slice.Name, FormatChangeDollars(slice.Value), inflationNote));
                            return;
                        }
                    }
                    break;
                }
                CloseTip();
                return;
            }

            if (_htIsChangeMode)
            {
                // The vertical bounds check covers both the yearly bars and the sum box, since
                // both share the plot's top and height.
                if (_htChangeBars == null || _htChangeBars.Count == 0 || ViewModel == null || pos.Y < _htOy || pos.Y > _htOy + _htH)
                {
                    CloseTip();
                    return;
                }
                var changeSeries = ViewModel.BreakdownChangeData;

                // Total bar at the right of the chart
                if (pos.X >= _htTotalBarLeft && pos.X <= _htTotalBarRight)
                {
                    // The net line is tested with a 4px tolerance before the segments beneath it,
                    // so it takes priority where it crosses a segment.
                    if (!double.IsNaN(_htTotalNetLinePy) && Math.Abs(pos.Y - _htTotalNetLinePy) <= 4)
                    {
                        ShowTip(string.Format("Net total change: {0}", FormatChangeDollars(_htTotalNetValue)));
                        return;
                    }
                    foreach (var bar in _htChangeBars)
                    {
                        if (!bar.IsTotalBar || pos.Y < bar.PixelTop || pos.Y > bar.PixelBottom) continue;
                        // A SeriesIndex equal to the series count marks the pre-window bar, which
                        // has no entry in the series list.
                        if (changeSeries == null || bar.SeriesIndex >= changeSeries.Count)
                        {
                            ShowTip(string.Format("Pre-{0} net worth: {1}", _htPreYear, FormatChangeDollars(_htPreValue)));
                            return;
                        }
                        var entrySeries = changeSeries[bar.SeriesIndex];
                        // The total the bar was drawn from: nominal deltas when present, over the
                        // visible window only.
                        ShowTip(string.Format("{0}: {1} total", entrySeries.Name, FormatChangeDollars(_htSeriesTotal[bar.SeriesIndex])));
                        return;
                    }
                    CloseTip();
                    return;
                }

                if (pos.X < _htOx || pos.X > _htOx + _htW)
                {
                    CloseTip();
                    return;
                }
                // Maps X back to an age and rounds it, because bars are centered on whole ages.
                // For example, with ages 20 to 80, a pointer at 25% of the width gives 35, and
                // YearOfBirth is then added.
                double span = _htViewAgeMax - _htViewAgeMin;
                int year = (int)Math.Round(_htViewAgeMin + (pos.X - _htOx) / _htW * span) + ViewModel.YearOfBirth;
                string changeInflationNote = ViewModel.AdjustForInflation ? " (inflation adjusted)" : "";

                // Yearly net change line
                if (_htYearlyLinePx != null && _htYearlyLinePx.TryGetValue(year, out double lineY) && Math.Abs(pos.Y - lineY) <= 4)
                {
                    // The tooltip recomputes the year's total from current YearDeltaDollars rather
                    // than from the drawn pixels. A year with no deltas shows $0.
                    double yearTotal = 0;
                    if (changeSeries != null)
                    {
                        foreach (var cs in changeSeries)
                        {
                            if (cs.YearDeltaDollars.TryGetValue(year, out double delta))
                                yearTotal += delta;
                        }
                    }
                    ShowTip(string.Format("Total {0} change: {1}{2}", year, FormatChangeDollars(yearTotal), changeInflationNote));
                    return;
                }

                // A hit needs three things: the bar for the rounded year, the pointer within half
                // a bar width plus 1px of its center, and the pointer between its top and bottom
                // pixels.
                foreach (var bar in _htChangeBars)
                {
                    if (bar.IsTotalBar || bar.Year != year) continue;
                    if (Math.Abs(pos.X - bar.CenterX) > _htChangeBarW / 2 + 1) continue;
                    if (pos.Y < bar.PixelTop || pos.Y > bar.PixelBottom) continue;
                    double barDelta = 0;
                    // barDelta stays 0 when the series has no entry for the year.
                    if (changeSeries != null && bar.SeriesIndex < changeSeries.Count)
                        changeSeries[bar.SeriesIndex].YearDeltaDollars.TryGetValue(bar.Year, out barDelta);
                    // The name falls back to "?" when the series list has shrunk since the last
                    // render.
                    string name = changeSeries != null && bar.SeriesIndex < changeSeries.Count ? changeSeries[bar.SeriesIndex].Name : "?";
                    ShowTip(string.Format("{0}: {1} in {2}{3}", name, FormatChangeDollars(barDelta), year, changeInflationNote));
                    return;
                }
                CloseTip();
                return;
            }

            // Percentage-of-net-worth chart
            if (_htAges == null || _htAges.Count == 0 || ViewModel == null ||
                pos.X < _htOx || pos.X > _htOx + _htW || pos.Y < _htOy || pos.Y > _htOy + _htH)
            {
                CloseTip();
                return;
            }
            double ageSpan = _htViewAgeMax - _htViewAgeMin;
            // Converts pointer X to a fractional age. The nearest recorded point is then found by
            // a linear scan, and the first point wins a tie.
            double hoverAge = _htViewAgeMin + (pos.X - _htOx) / _htW * ageSpan;
            int nearest = 0;
            double bestDist = Math.Abs(_htAges[0] - hoverAge);
            for (int i = 1; i < _htAges.Count; i++)
            {
                double dist = Math.Abs(_htAges[i] - hoverAge);
                if (dist < bestDist)
                {
                    bestDist = dist;
                    nearest = i;
                }
            }
            // Converts pointer Y to a fraction of the 0–100% axis, clamped to [0, 1]. The top edge
            // gives 1 and the bottom edge gives 0.
            double frac = 1.0 - (pos.Y - _htOy) / _htH;
            frac = Math.Max(0, Math.Min(1, frac));
            var breakdown = ViewModel.BreakdownData;
            if (breakdown == null)
            {
                CloseTip();
                return;
            }
            // Each test uses a half-open range, so a pointer exactly on a boundary belongs to the
            // upper series. The tooltip shows the band's height: for example, lo 0.30 and hi 0.42
            // display "12.0%".
            for (int si = 0; si < breakdown.Count; si++)
            {
                double lo = _htStacks[nearest][si];
                double hi = _htStacks[nearest][si + 1];
                if (frac >= lo && frac < hi)
                {
                    // The age is truncated before adding the birth year, matching how the stacks
                    // were built.
                    int yearAt = (int)_htAges[nearest] + ViewModel.YearOfBirth;
                    ShowTip(string.Format("{0}: {1:F1}% in {2}", breakdown[si].Name, (hi - lo) * 100, yearAt));
                    return;
                }
            }
            CloseTip();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving the element always hides the tooltip, because no further moves will arrive
            // to update it.
            CloseTip();
        }

        private void ShowTip(string text)
        {
            // Content is replaced on every call, but IsOpen is set only when the tooltip is
            // closed, so moving between segments just retypes the text.
            _tip.Content = text;
            if (!_tipOpen)
            {
                _tip.IsOpen = true;
                _tipOpen = true;
            }
        }

        private void CloseTip()
        {
            if (_tipOpen)
            {
                _tip.IsOpen = false;
                _tipOpen = false;
            }
        }

        // ── Layout (DIP) ──────────────────────────────────────────────
        private const double MarginL = 68;
        /// <summary>
        /// The left margin leaves room for the y-axis labels. The 90 DIP right margin holds the
        /// in-chart series labels, or in change mode the sum box placed 8 DIP past the plot
        /// together with its tick labels.
        /// </summary>
        private const double MarginR = 90;
        private const double MarginT = 18;
        private const double MarginB = 4;

        protected override void OnRender(DrawingContext dc)
        {
            double w = ActualWidth, h = ActualHeight;
            // Below 40×20 DIP nothing is drawn, not even the background.
            if (w < 40 || h < 20) return;

            var vm = ViewModel;
            // Without a view model the axes cover ages 0 to 100.
            int viewAgeMin = vm?.ViewAgeMin ?? 0;
            int viewAgeMax = vm?.ViewAgeMax ?? 100;

            // The plot size is clamped to at least 1 DIP so the scale factors below stay positive.
            double chartW = Math.Max(1, w - MarginL - MarginR);
            double chartH = Math.Max(1, h - MarginT - MarginB);
            double ox = MarginL, oy = MarginT;
            double ageSpan = viewAgeMax - viewAgeMin;

            var labelTf = new Typeface(new FontFamily("Segoe UI"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            var labelBrush = new SolidColorBrush(Color.FromRgb(119, 126, 141));
            var gridPen = new Pen(new SolidColorBrush(Color.FromRgb(198, 212, 208)), 1);
            var minorGridPen = new Pen(new SolidColorBrush(Color.FromRgb(223, 234, 232)), 1);
            var axisPen = new Pen(new SolidColorBrush(Color.FromRgb(176, 194, 189)), 1);
            // Frozen pens can be reused across the many draw calls in this pass.
            gridPen.Freeze(); minorGridPen.Freeze(); axisPen.Freeze();

            // Paints the whole element white, then the plot area in a light tint.
            dc.DrawRectangle(new SolidColorBrush(Colors.White), null, new Rect(0, 0, w, h));
            dc.DrawRectangle(new SolidColorBrush(Color.FromRgb(244, 248, 247)), null, new Rect(ox, oy, chartW, chartH));

            // The mode flags and the cleared _htAges are set before drawing, so hover reads the
            // matching hit data even if the drawing path returns early.
            if (vm != null && vm.IsNetWorthChange)
            {
                _htAges = null; _htIsChangeMode = true; _htIsLiquidMode = false;
                DrawChangeBarChart(dc, vm, ox, oy, chartW, chartH, labelTf, labelBrush,
                                   gridPen, minorGridPen, axisPen,
                                   viewAgeMin, viewAgeMax, ageSpan);
                return;
            }
            _htIsChangeMode = false;

            // Liquid mode resets _htAges too, so the percentage hit test cannot run on stale ages.
            if (vm != null && vm.IsLiquidIlliquid)
            {
                _htAges = null;
                _htIsLiquidMode = true;
                DrawLiquidStepChart(dc, vm, ox, oy, chartW, chartH, labelTf, labelBrush,
                                    gridPen, axisPen, viewAgeMin, viewAgeMax, ageSpan);
                return;
            }
            _htIsLiquidMode = false;

            // ── Y-axis percentage gridlines ──
            string[] yLabels = { "0%", "25%", "50%", "75%", "100%" };
            double[] yFracs = { 0, 0.25, 0.5, 0.75, 1.0 };
            for (int i = 0; i < yFracs.Length; i++)
            {
                double py = oy + chartH * (1.0 - yFracs[i]);
                dc.DrawLine(gridPen, new Point(ox, py), new Point(ox + chartW, py));
                var ft = new FormattedText(yLabels[i], System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, labelTf, 10, labelBrush);
                dc.DrawText(ft, new Point(ox - ft.Width - 5, py - ft.Height / 2));
            }

            // ── X-axis gridlines ──
            // Decade gridlines, plus minor gridlines at the 5-year midpoints.
            for (int decade = viewAgeMin; decade <= viewAgeMax; decade += 10)
            {
                double px = ox + chartW * (decade - viewAgeMin) / ageSpan;
                dc.DrawLine(gridPen, new Point(px, oy), new Point(px, oy + chartH));
            }
            for (int fiveYear = viewAgeMin + 5; fiveYear < viewAgeMax; fiveYear += 10)
            {
                double px = ox + chartW * (fiveYear - viewAgeMin) / ageSpan;
                dc.DrawLine(minorGridPen, new Point(px, oy), new Point(px, oy + chartH));
            }

            dc.DrawRectangle(null, axisPen, new Rect(ox, oy, chartW, chartH));

            // Cleared here so that the early returns below leave no stale hit data. OnMouseMove
            // then closes the tooltip.
            _htAges = null;
            if (vm == null) return;

            var points = vm.PlottablePoints;
            var series = vm.BreakdownData;
            if (points == null || points.Count == 0 || series == null || series.Count == 0) return;

            int yob = vm.YearOfBirth;
            int nSeries = series.Count;

            // Only show years from the first one where NW is at least NwMinVisible (10 000 USD)
            const double NwMinVisible = 10_000.0;
            var visibleAges = new List<double>(points.Count);
            var visibleNws = new List<double>(points.Count);
            bool pastThreshold = false;
            foreach (var p in points)
            {
                if (p.Item1 < viewAgeMin || p.Item1 > viewAgeMax) continue;
                if (!pastThreshold && p.Item2 < NwMinVisible) continue;
                pastThreshold = true;
                visibleAges.Add(p.Item1);
                visibleNws.Add(p.Item2);
            }
            if (visibleAges.Count == 0) return;

            // Each row holds running sums of every series' YearFractions for the calendar year,
            // with a missing year counting as 0.
            var stacks = new double[visibleAges.Count][];
            for (int i = 0; i < visibleAges.Count; i++)
            {
                stacks[i] = new double[nSeries + 1];
                int year = (int)visibleAges[i] + yob;
                for (int s = 0; s < nSeries; s++)
                {
                    double frac = 0;
                    var dict = series[s].YearFractions;
                    // The year comes from the truncated age, so fractional ages share their
                    // whole-year entry.
                    if (dict != null && dict.ContainsKey(year)) frac = dict[year];
                    stacks[i][s + 1] = stacks[i][s] + frac;
                }
                double total = stacks[i][nSeries];
                // Only totals above 1 are rescaled. Fractions of 0.6 and 0.7 sum to 1.3 and become
                // 0.46 and 1.0, while a total below 1 leaves the top of the chart unfilled.
                if (total > 1.0)
                    for (int s = 1; s <= nSeries; s++) stacks[i][s] = Math.Min(stacks[i][s] / total, 1.0);
            }

            // Hit-test state is published only after the stacks are complete, and it aliases these
            // lists rather than copying them.
            _htAges = visibleAges;
            _htStacks = stacks;
            _htOx = ox; _htOy = oy; _htW = chartW; _htH = chartH;
            _htViewAgeMin = viewAgeMin; _htViewAgeMax = viewAgeMax;

            // X axis year labels above the chart (oy - 14 = MarginT - 14)
            {
                int firstYear = (int)visibleAges[0] + yob;
                int lastYear = (int)visibleAges[visibleAges.Count - 1] + yob;
                double firstX = ox + chartW * (visibleAges[0] - viewAgeMin) / ageSpan;
                double lastX = ox + chartW * (visibleAges[visibleAges.Count - 1] - viewAgeMin) / ageSpan;
                double tickY = oy - 14;
                const int EDGE_GAP = 5;

                // Edge labels: first visible year and last visible year
                if (lastYear - firstYear >= EDGE_GAP)
                {
                    var ftFirst = new FormattedText(firstYear.ToString(CultureInfo.InvariantCulture),
                        System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, labelTf, 10, labelBrush);
                    dc.DrawText(ftFirst, new Point(firstX, tickY));
                }
                var ftLast = new FormattedText(lastYear.ToString(CultureInfo.InvariantCulture),
                    System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, labelTf, 10, labelBrush);
                dc.DrawText(ftLast, new Point(lastX - ftLast.Width, tickY));

                // All decade labels (years divisible by 10)
                for (int decadeYear = ((firstYear / 10) + 1) * 10; decadeYear < lastYear; decadeYear += 10)
                {
                    double rawAge = decadeYear - yob;
                    if (rawAge <= viewAgeMin || rawAge >= viewAgeMax) continue;
                    double tickX = ox + chartW * (rawAge - viewAgeMin) / ageSpan;
                    var ft = new FormattedText(decadeYear.ToString(CultureInfo.InvariantCulture),
                        System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, labelTf, 10, labelBrush);
                    dc.DrawText(ft, new Point(tickX - ft.Width / 2, tickY));
                }
            }

            // Clipping keeps the area polygons inside the plot frame. The matching Pop comes after
            // the series loop.
            dc.PushClip(new RectangleGeometry(new Rect(ox, oy, chartW, chartH)));

            for (int s = 0; s < nSeries; s++)
            {
                var brush = new SolidColorBrush(series[s].SeriesColor);
                brush.Freeze();

                // Each series becomes one closed, filled polygon. It runs forward along the top
                // boundary (stack s + 1) and back along the bottom boundary (stack s).
                var geo = new StreamGeometry();
                using (var ctx = geo.Open())
                {
                    bool first = true;
                    for (int i = 0; i < visibleAges.Count; i++)
                    {
                        double x = ox + chartW * (visibleAges[i] - viewAgeMin) / ageSpan;
                        double yTop = oy + chartH * (1.0 - stacks[i][s + 1]);
                        if (first) { ctx.BeginFigure(new Point(x, yTop), true, true); first = false; }
                        else ctx.LineTo(new Point(x, yTop), true, false);
                    }
                    for (int i = visibleAges.Count - 1; i >= 0; i--)
                    {
                        double x = ox + chartW * (visibleAges[i] - viewAgeMin) / ageSpan;
                        double yBot = oy + chartH * (1.0 - stacks[i][s]);
                        ctx.LineTo(new Point(x, yBot), true, false);
                    }
                }
                geo.Freeze();
                dc.DrawGeometry(brush, null, geo);
            }

            dc.Pop();

            // In-chart series labels at the right end
            const double IN_CHART_LABEL_W = 82;
            double labelRight = ox + chartW + 5;
            int lastIdx = visibleAges.Count - 1;
            for (int s = 0; s < nSeries; s++)
            {
                // The match is by exact, case-sensitive name.
                if (series[s].Name == "Unassigned") continue;
                double yTopEdge = oy + chartH * (1.0 - stacks[lastIdx][s + 1]);
                double yBotEdge = oy + chartH * (1.0 - stacks[lastIdx][s]);
                double bandPx = yBotEdge - yTopEdge;
                if (bandPx < 7) continue;
                var brush = new SolidColorBrush(series[s].SeriesColor);
                brush.Freeze();
                var ft = new FormattedText(series[s].Name, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    labelTf, 10, brush);
                ft.MaxTextWidth = IN_CHART_LABEL_W;
                ft.LineHeight = 12;
                dc.DrawText(ft, new Point(labelRight, (yTopEdge + yBotEdge) / 2 - ft.Height / 2));
            }

            // Draw "Unassigned" label at earliest visible year in its band
            int unassignedSi = -1;
            // Only the first series named "Unassigned" is labeled.
            for (int si = 0; si < nSeries; si++) { if (series[si].Name == "Unassigned") { unassignedSi = si; break; } }
            if (unassignedSi >= 0)
            {
                // Find earliest visible year whose band is taller than 14px
                var qualifyingIndices = new List<int>();
                // Only the earliest point whose band is taller than 14px is used, which leaves
                // room for the 10-pt text.
                for (int i = 0; i < visibleAges.Count; i++)
                {
                    double bandPx = chartH * (stacks[i][unassignedSi + 1] - stacks[i][unassignedSi]);
                    if (bandPx > 14) qualifyingIndices.Add(i);
                }
                if (qualifyingIndices.Count > 0)
                {
                    int earliestIdx = qualifyingIndices[0];
                    double unassignedX = ox + chartW * (visibleAges[earliestIdx] - viewAgeMin) / ageSpan;
                    // White label, 2px below the top edge of the colored band
                    var ft = new FormattedText("Unassigned", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                        labelTf, 10, System.Windows.Media.Brushes.White);
                    // The label starts at that point's X, but at least 3px inside the plot's left
                    // edge. It sits 2px below the band's top.
                    double labelX = Math.Max(ox + 3, unassignedX);
                    double yTopEdge = oy + chartH * (1.0 - stacks[earliestIdx][unassignedSi + 1]);
                    double labelY = yTopEdge + 2;
                    dc.DrawText(ft, new Point(labelX, labelY));
                }
            }
        }

        private static double NiceTickStep(double range, int desiredTicks = 5)
        {
            // Returns a 1, 2, 5 or 10 multiple of a power of ten near range / desiredTicks. A
            // range of 37,000 gives raw 7,400, magnitude 1,000 and residual 7.4, which rounds to a
            // step of 10,000. A range of 12,000 gives residual 2.4 and a step of 2,000. A
            // non-positive range returns 1.
            if (range <= 0d) return 1d;
            double raw = range / desiredTicks;
            double mag = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double residual = raw / mag;
            double nice = residual <= 1.5 ? 1d : residual <= 3.0 ? 2d : residual <= 7.0 ? 5d : 10d;
            return nice * mag;
        }

        private static string FormatChangeDollars(double dollars)
        {
            // Shortens to T, B, M or k with up to two decimals, using the current culture's
            // decimal separator. For example, −1,234,567 becomes "-$1.23M" and 1,500 becomes
            // "$1.5k".
            if (dollars == 0) return "$0";
            bool neg = dollars < 0;
            double abs = Math.Abs(dollars);
            string prefix = neg ? "-$" : "$";
            if (abs >= 1_000_000_000_000d) return prefix + (abs / 1_000_000_000_000d).ToString("0.##") + "T";
            if (abs >= 1_000_000_000d) return prefix + (abs / 1_000_000_000d).ToString("0.##") + "B";
            if (abs >= 1_000_000d) return prefix + (abs / 1_000_000d).ToString("0.##") + "M";
            if (abs >= 1_000d) return prefix + (abs / 1_000d).ToString("0.##") + "k";
            return prefix + abs.ToString("0.##");
        }

        private void DrawLiquidStepChart(
            DrawingContext dc,
            NetWorthNeighborhoodViewModel vm,
            double ox, double oy,
            double chartW, double chartH,
            Typeface tf, Brush labelBrush,
            Pen gridPen, Pen axisPen,
            int viewAgeMin, int viewAgeMax, double ageSpan)
        {
            // Draws one stacked column per year in dollars: liquid, illiquid and tax-deferred,
            // with selected securities stacked above or below zero. It records each column's pixel
            // boundaries and the legend label rectangles for hover.
            int yob = vm.YearOfBirth;
            var nwByYear = vm.NwByYear;
            var liquidByYear = vm.LiquidByYear;
            var taxDeferredByYear = vm.TaxDeferredByYear;
            var selSecsSeries = vm.SelectedSecsSeries;
            // Ages become calendar years by adding the year of birth. Both loops walk calendar
            // years.
            int viewYearMin = viewAgeMin + yob;
            int viewYearMax = viewAgeMax + yob;

            // Build _htLiquidBands for hit-testing (populated while drawing the bars)
            _htLiquidBands = new List<LiquidBandInfo>();
            // Starting at 1 and 0 keeps the range non-zero and always includes the zero line, even
            // with no data.
            double yMax = 1, yMin = 0;
            int firstYear = -1, lastYear = -1;
            // The first pass only sizes the y axis. It uses net worth, liquid, net worth minus the
            // negative selected-security total, and that negative total itself.
            for (int y = viewYearMin; y <= viewYearMax; y++)
            {
                if (nwByYear.TryGetValue(y, out double nwV))
                {
                    if (firstYear < 0) firstYear = y;
                    lastYear = y;
                    liquidByYear.TryGetValue(y, out double liqV);
                    // Every dollar value passes through AdjustNominalForYear for its year in both
                    // passes, so the axis and the columns use the same values.
                    nwV = vm.AdjustNominalForYear(nwV, y);
                    liqV = vm.AdjustNominalForYear(liqV, y);
                    double totalSelSecsNeg = 0;
                    for (int si = 0; si < selSecsSeries.Count; si++)
                    {
                        selSecsSeries[si].ByYear.TryGetValue(y, out double sv);
                        sv = vm.AdjustNominalForYear(sv, y);
                        if (sv < 0) totalSelSecsNeg += sv;
                    }
                    double illiqV = nwV - totalSelSecsNeg;
                    if (nwV > yMax) yMax = nwV;
                    if (liqV > yMax) yMax = liqV;
                    if (illiqV > yMax) yMax = illiqV;
                    if (nwV < yMin) yMin = nwV;
                    if (liqV < yMin) yMin = liqV;
                    if (totalSelSecsNeg < yMin) yMin = totalSelSecsNeg;
                }
            }
            double yRange = yMax - yMin;
            // The top gets 8% headroom. The bottom is padded only when the data goes negative;
            // otherwise zero sits on the bottom edge. For example, with yMax 500k and yMin 0, the
            // top is 540k and zero lands at oy + chartH.
            double yTopPad = yMax + yRange * 0.08;
            double yBotPad = yMin < 0 ? yMin - yRange * 0.08 : 0;
            double yRangeN = Math.Max(1e-9, yTopPad - yBotPad);
            double yPxScale = chartH / yRangeN;
            // Value v maps to yZeroPx − v × yPxScale. yRangeN is floored at 1e-9 so the division
            // stays finite.
            double yZeroPx = oy + yTopPad * yPxScale;

            // Y-axis nominal dollar gridlines
            double lqTickStep = NiceTickStep(yRange, 5);
            var lqMinorGridPen = new Pen(new SolidColorBrush(Color.FromRgb(223, 234, 232)), 1);
            lqMinorGridPen.Freeze();
            for (double gridVal = Math.Ceiling(yBotPad / lqTickStep) * lqTickStep;
                 gridVal <= yTopPad + lqTickStep * 0.01;
                 gridVal += lqTickStep)
            {
                double py = yZeroPx - gridVal * yPxScale;
                if (py < oy - 1 || py > oy + chartH + 1) continue;
                bool lqIsMajor = Math.Abs(gridVal) < lqTickStep * 0.01;
                dc.DrawLine(lqIsMajor ? gridPen : lqMinorGridPen, new Point(ox, py), new Point(ox + chartW, py));
                var lqYLbl = new FormattedText(FormatChangeDollars(gridVal),
                    System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    tf, 10, labelBrush);
                dc.DrawText(lqYLbl, new Point(ox - lqYLbl.Width - 5, py - lqYLbl.Height / 2));
            }


            // X-axis decade gridlines (matching style of Net Worth % chart)
            for (int decade = viewAgeMin; decade <= viewAgeMax; decade += 10)
            {
                double xg = ox + chartW * (decade - viewAgeMin) / ageSpan;
                dc.DrawLine(gridPen, new Point(xg, oy), new Point(xg, oy + chartH));
            }

            // Chart border
            dc.DrawRectangle(null, axisPen, new Rect(ox, oy, chartW, chartH));

            // Band colors
            var liqColor = Color.FromRgb(27, 94, 32);            // dk green
            var illiqColor = Color.FromRgb(128, 203, 196);       // med teal
            var tdColor = Color.FromRgb(224, 165, 48);           // orange/amber
            // Purple family for SelSecs (lightest → darkest)
            var selSecsColors = new Color[]
            {
                Color.FromRgb(209, 196, 233),  // Deep Purple 50
                Color.FromRgb(179, 157, 219),  // Deep Purple 200
                Color.FromRgb(149, 117, 205),  // Deep Purple 300
                Color.FromRgb(126,  87, 194),  // Deep Purple 400
                Color.FromRgb( 94,  53, 177),  // Deep Purple 600
            };
            var liqBrush = new SolidColorBrush(liqColor);
            var illiqBrush = new SolidColorBrush(illiqColor);
            var tdBrush = new SolidColorBrush(tdColor);
            liqBrush.Freeze(); illiqBrush.Freeze(); tdBrush.Freeze();

            // X-axis year labels
            if (firstYear >= 0)
            {
                // Y position for X-axis year labels — same as %-of-NW chart
                double xLabelY = oy - 14;
                // X positions of min and max data years
                double firstX = ox + chartW * (firstYear - yob - viewAgeMin) / ageSpan;
                double lastX = ox + chartW * (lastYear - yob - viewAgeMin) / ageSpan;

                // Edge year labels (min and max data years)
                if (lastYear - firstYear >= 5)
                {
                    var ftFirst = new FormattedText(firstYear.ToString(CultureInfo.InvariantCulture),
                        System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, tf, 10, labelBrush);
                    dc.DrawText(ftFirst, new Point(firstX, xLabelY));
                }
                var ftLast = new FormattedText(lastYear.ToString(CultureInfo.InvariantCulture),
                    System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, tf, 10, labelBrush);
                dc.DrawText(ftLast, new Point(lastX - ftLast.Width, xLabelY));

                // Interior decade year labels — same as %-of-NW chart
                for (int decYear = ((firstYear / 10) + 1) * 10; decYear < lastYear; decYear += 10)
                {
                    double rawAge = decYear - yob;
                    if (rawAge <= viewAgeMin || rawAge >= viewAgeMax) continue;
                    double tickX = ox + chartW * (rawAge - viewAgeMin) / ageSpan;
                    var ft = new FormattedText(decYear.ToString(CultureInfo.InvariantCulture),
                        System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, tf, 10, labelBrush);
                    dc.DrawText(ft, new Point(tickX - ft.Width / 2, xLabelY));
                }
            }

            // ── Stacked bars, one per year ──
            dc.PushClip(new RectangleGeometry(new Rect(ox, oy, chartW, chartH)));
            // Each column starts at its age's X and spans one year, so columns are left-aligned.
            // The extra 0.5px hides hairline gaps between neighbors.
            double yearW = chartW / ageSpan;

            for (int y = viewYearMin; y <= viewYearMax; y++)
            {
                // Years without a net-worth entry get no column. A missing liquid or tax-deferred
                // entry counts as 0.
                if (!nwByYear.TryGetValue(y, out double nw)) continue;
                liquidByYear.TryGetValue(y, out double liq);
                double td = taxDeferredByYear.TryGetValue(y, out double tdVal) ? tdVal : 0;
                nw = vm.AdjustNominalForYear(nw, y);
                liq = vm.AdjustNominalForYear(liq, y);
                td = vm.AdjustNominalForYear(td, y);

                // Sum all visible SelSecs values at this year
                double totalSelSec = 0;
                var selSecsVals = new double[selSecsSeries.Count];
                for (int si = 0; si < selSecsSeries.Count; si++)
                {
                    selSecsSeries[si].ByYear.TryGetValue(y, out double sv);
                    sv = vm.AdjustNominalForYear(sv, y);
                    selSecsVals[si] = sv;
                    totalSelSec += sv;
                }
                // Illiquid is the remainder, so the stack always totals net worth. For example,
                // net worth 100, liquid 30, tax-deferred 20 and selected 10 give illiquid 40, with
                // bands at 0–30, 30–70, 70–90 and 90–100.
                double illiq = nw - liq - td - totalSelSec;
                double age = y - yob;

                double leftX = ox + chartW * (age - viewAgeMin) / ageSpan;
                double rightX = leftX + yearW + 0.5;
                // Skip years entirely outside the chart
                if (rightX < ox || leftX > ox + chartW) continue;

                double zeroPx = yZeroPx;
                double pxLiq = yZeroPx - liq * yPxScale;
                double pxLiqIll = yZeroPx - (liq + illiq) * yPxScale;
                double pxTop = yZeroPx - (liq + illiq + td) * yPxScale;

                // Liquid band (from zero to liquid)
                if (Math.Abs(liq) >= 0.01)
                    dc.DrawRectangle(liqBrush, null, new Rect(leftX, Math.Min(zeroPx, pxLiq), Math.Max(0, rightX - leftX), Math.Abs(pxLiq - zeroPx)));
                // Illiquid band (between liquid and illiquid cumulative)
                if (Math.Abs(illiq) >= 0.01)
                    dc.DrawRectangle(illiqBrush, null, new Rect(leftX, Math.Min(pxLiq, pxLiqIll), Math.Max(0, rightX - leftX), Math.Abs(pxLiqIll - pxLiq)));
                // Tax-deferred band
                if (Math.Abs(td) >= 0.01)
                    dc.DrawRectangle(tdBrush, null, new Rect(leftX, Math.Min(pxLiqIll, pxTop), Math.Max(0, rightX - leftX), Math.Abs(pxTop - pxLiqIll)));

                // SelSecs bands — positives stack above the tax-deferred band, negatives below zero
                var selSecsSlices = new List<SelSecSliceInfo>(selSecsSeries.Count);
                double cumUp = pxTop;
                double cumDown = zeroPx;
                for (int si = 0; si < selSecsSeries.Count; si++)
                {
                    double sv = selSecsVals[si];
                    var sliceColor = selSecsColors[si % selSecsColors.Length];
                    double yBot, yTop;
                    if (sv >= 0) { yBot = cumUp; yTop = cumUp - sv * yPxScale; cumUp = yTop; }
                    else { yTop = cumDown; yBot = cumDown - sv * yPxScale; cumDown = yBot; }
                    if (Math.Abs(sv) >= 0.01)
                    {
                        var sb = new SolidColorBrush(sliceColor);
                        sb.Freeze();
                        dc.DrawRectangle(sb, null, new Rect(leftX, Math.Min(yBot, yTop), Math.Max(0, rightX - leftX), Math.Abs(yTop - yBot)));
                    }
                    // Every slice is recorded, even when too small to draw, so list order matches
                    // series order. YBottom always ends up as the larger pixel value.
                    selSecsSlices.Add(new SelSecSliceInfo { Name = selSecsSeries[si].Name, Value = sv, YBottom = yBot, YTop = yTop, Color = sliceColor });
                }

                // Store band info for hit-testing
                _htLiquidBands.Add(new LiquidBandInfo
                {
                    Year = y,
                    X0 = leftX,
                    X1 = rightX,
                    YTop = pxLiqIll,
                    YSplit = pxLiq,
                    YBase = zeroPx,
                    Liquid = liq,
                    Illiquid = illiq,
                    YTaxDeferredTop = pxTop,
                    TaxDeferred = td,
                    SelSecSlices = selSecsSlices
                });
            }
            dc.Pop();

            // ── In-chart legend labels at right end (Liquid, Illiquid, TaxDeferred, selected securities) ──
            _htLiquidLegend = new List<Tuple<Rect, string>>();
            if (_htLiquidBands.Count > 0)
            {
                // Find the last year's band for label placement
                LiquidBandInfo lastBand = _htLiquidBands[_htLiquidBands.Count - 1];
                // Each entry: (name, preferredMidY, color, tooltip)
                var lqLabels = new List<Tuple<string, double, Color, string>>();
                lqLabels.Add(Tuple.Create("Liquid", (lastBand.YSplit + lastBand.YBase) / 2, liqColor,
                    "Bank and Cash Accounts, Cash and Cash-Equivalents in Investment accounts, and Quoted securities"));
                lqLabels.Add(Tuple.Create("Illiquid", (lastBand.YTop + lastBand.YSplit) / 2, illiqColor,
                    "Asset, Liability and Loan accounts plus non-Quoted securities in Investment accounts"));
                if (vm.BreakoutTaxDeferred)
                    lqLabels.Add(Tuple.Create("Tax-Deferred", (lastBand.YTaxDeferredTop + lastBand.YTop) / 2, tdColor,
                        "401K, IRA, and other tax-deferred accounts"));
                if (vm.BreakoutSelectedSecs && lastBand.SelSecSlices != null)
                {
                    foreach (var slice in lastBand.SelSecSlices)
                        lqLabels.Add(Tuple.Create(slice.Name, (slice.YTop + slice.YBottom) / 2, slice.Color, "Selected Security"));
                }
                // Anti-overlap: sort by midY, then push apart with 11px min gap
                var sortedLqLabels = lqLabels.OrderBy(e => e.Item2).ToList();
                var lqYPositions = sortedLqLabels.Select(e => e.Item2).ToList();
                for (int li = 1; li < lqYPositions.Count; li++)
                    if (lqYPositions[li] < lqYPositions[li - 1] + 11) lqYPositions[li] = lqYPositions[li - 1] + 11;
                for (int li = lqYPositions.Count - 2; li >= 0; li--)
                    if (lqYPositions[li] > lqYPositions[li + 1] - 11) lqYPositions[li] = lqYPositions[li + 1] - 11;
                // Labels start 4px right of the last column and may extend to 2px inside the
                // plot's right edge, with a width of at least 20px. Each is a single line trimmed
                // with an ellipsis.
                double labelLeft = lastBand.X1 + 4;
                double labelRight = Math.Max(labelLeft + 20, ox + chartW - 2);
                for (int li = 0; li < sortedLqLabels.Count; li++)
                {
                    var brush = new SolidColorBrush(sortedLqLabels[li].Item3);
                    brush.Freeze();
                    var ft = new FormattedText(sortedLqLabels[li].Item1, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                        tf, 10, brush);
                    ft.MaxTextWidth = labelRight - labelLeft;
                    ft.MaxLineCount = 1;
                    ft.Trimming = TextTrimming.CharacterEllipsis;
                    double labelY = lqYPositions[li];
                    dc.DrawText(ft, new Point(labelLeft, labelY - ft.Height / 2));
                    // The recorded rectangle uses the trimmed text's measured size, which is what
                    // hover tests against.
                    _htLiquidLegend.Add(Tuple.Create(new Rect(labelLeft, labelY - ft.Height / 2, ft.Width, ft.Height), sortedLqLabels[li].Item4));
                }
            }
        }

        // ── Net Worth Change Bar Chart ────────────────────────────────

        private void DrawChangeBarChart(
            DrawingContext dc,
            NetWorthNeighborhoodViewModel vm,
            double ox, double oy,
            double chartW, double chartH,
            Typeface tf, Brush labelBrush,
            Pen gridPen, Pen minorGridPen, Pen axisPen,
            int viewAgeMin, int viewAgeMax, double ageSpan)
        {
            // Draws one stacked bar per year of signed per-series changes, plus a net-change
            // polyline and a Total sum box to the right of the plot. It records bars, line points,
            // totals and the pre-window value for the tooltip.
            int yob = vm.YearOfBirth;
            var series = vm.BreakdownChangeData;
            var nwByYear = vm.NwByYear;
            int viewYearMin = viewAgeMin + yob;
            int viewYearMax = viewAgeMax + yob;

            // Compute Y range from actual data
            double yMax = 1, yMin = -1;
            for (int y = viewYearMin; y <= viewYearMax; y++)
            {
                double pos = 0, neg = 0;
                if (series != null)
                {
                    foreach (var s in series)
                    {
                        if (s.YearDeltaDollars.TryGetValue(y, out double d))
                        {
                            if (d > 0) pos += d; else neg += d;
                        }
                    }
                }
                if (pos > yMax) yMax = pos;
                if (neg < yMin) yMin = neg;
            }
            double dataRange = yMax - yMin;
            // Both ends get 12% of the data range as padding. For example, yMax 50k and yMin −20k
            // give a range of 70k, a pad of 8.4k, and an axis from −28.4k to 58.4k.
            double yMaxPad = dataRange * 0.12;
            double yMinPad = dataRange * 0.12;
            double yTop = yMax + yMaxPad;   // top of chart display range
            double yBot = yMin - yMinPad;   // bottom of chart display range
            double yRangeN = yTop - yBot;
            double yPxScale = chartH / yRangeN;
            // Pixel of value 0. A value v maps to yDataZeroPx − v × yPxScale.
            double yDataZeroPx = oy + yTop * yPxScale;

            // Y-axis dollar gridlines
            double tickStep = NiceTickStep(dataRange, 5);
            // zero line (value 0) should be prominent; others standard
            double changeGridThickness = 1.0;
            var changeAxisPen = new Pen(new SolidColorBrush(Color.FromRgb(223, 234, 232)), changeGridThickness);
            changeAxisPen.Freeze();
            for (double gridVal = Math.Ceiling(yBot / tickStep) * tickStep;
                 gridVal <= yTop + tickStep * 0.01;
                 gridVal += tickStep)
            {
                // This form of the value-to-pixel mapping gives the same result as the zero-based
                // mapping used for the bars.
                double py = oy + chartH * (1.0 - (gridVal - yBot) / yRangeN);
                if (py < oy - 1 || py > oy + chartH + 1) continue;
                bool isMajor = Math.Abs(gridVal) < tickStep * 0.01;
                dc.DrawLine(isMajor ? gridPen : changeAxisPen, new Point(ox, py), new Point(ox + chartW, py));
                var ft = new FormattedText(FormatChangeDollars(gridVal),
                    System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    tf, 10, labelBrush);
                dc.DrawText(ft, new Point(ox - ft.Width - 5, py - ft.Height / 2));
            }

            // X-axis gridlines at decade intervals, minor lines at the 5-year midpoints
            for (int decade = viewAgeMin; decade <= viewAgeMax; decade += 10)
            {
                double px = ox + chartW * (decade - viewAgeMin) / ageSpan;
                dc.DrawLine(gridPen, new Point(px, oy), new Point(px, oy + chartH));
            }
            for (int fiveYear = viewAgeMin + 5; fiveYear < viewAgeMax; fiveYear += 10)
            {
                double px = ox + chartW * (fiveYear - viewAgeMin) / ageSpan;
                dc.DrawLine(minorGridPen, new Point(px, oy), new Point(px, oy + chartH));
            }

            dc.DrawRectangle(null, axisPen, new Rect(ox, oy, chartW, chartH));

            // X-axis labels: find actual data year range from NW data
            int nwFirstYear = int.MaxValue, nwLastYear = int.MinValue;
            foreach (var k in nwByYear.Keys)
            {
                if (k >= viewYearMin && k <= viewYearMax)
                { if (k < nwFirstYear) nwFirstYear = k; if (k > nwLastYear) nwLastYear = k; }
            }
            if (nwFirstYear == int.MaxValue) { nwFirstYear = viewYearMin; nwLastYear = viewYearMax; }
            double xLabelY = oy - 14;
            if (nwLastYear - nwFirstYear >= 5)
            {
                double firstX = ox + chartW * (nwFirstYear - yob - viewAgeMin) / ageSpan;
                var ftFirst = new FormattedText(nwFirstYear.ToString(CultureInfo.InvariantCulture),
                    System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, tf, 10, labelBrush);
                dc.DrawText(ftFirst, new Point(firstX, xLabelY));
            }
            double lastX = ox + chartW * (nwLastYear - yob - viewAgeMin) / ageSpan;
            var ftLast = new FormattedText(nwLastYear.ToString(CultureInfo.InvariantCulture),
                System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, tf, 10, labelBrush);
            dc.DrawText(ftLast, new Point(lastX - ftLast.Width, xLabelY));
            for (int decYear = ((nwFirstYear / 10) + 1) * 10; decYear < nwLastYear; decYear += 10)
            {
                double age = decYear - yob;
                if (age <= viewAgeMin || age >= viewAgeMax) continue;
                double tickX = ox + chartW * (age - viewAgeMin) / ageSpan;
                var ft = new FormattedText(decYear.ToString(CultureInfo.InvariantCulture),
                    System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, tf, 10, labelBrush);
                dc.DrawText(ft, new Point(tickX - ft.Width / 2, xLabelY));
            }

            // With no series, the axes and labels are already drawn. Clearing the bars makes hover
            // close the tooltip.
            if (series == null || series.Count == 0) { _htChangeBars = null; return; }

            dc.PushClip(new RectangleGeometry(new Rect(ox, oy, chartW, chartH)));
            // Bars take 72% of one year's width, at least 1px, and are centered on their age.
            double barW = Math.Max(1, chartW / ageSpan * 0.72);

            var bars = new List<ChangeBarInfo>();
            var yearlyLinePx = new Dictionary<int, double>();

            for (int year = viewYearMin; year <= viewYearMax; year++)
            {
                double age = year - yob;
                double centerX = ox + chartW * (age - viewAgeMin) / ageSpan;
                // Bars whose center lies more than one bar width outside the plot are skipped.
                // Bars near the edges are cut off by the clip.
                if (centerX < ox - barW || centerX > ox + chartW + barW) continue;

                // Stack positives upward from zero, negatives downward
                double posAccum = 0, negAccum = 0;
                for (int si = 0; si < series.Count; si++)
                {
                    // Missing or zero deltas are skipped. Series order sets the stacking order on
                    // both sides of zero.
                    if (!series[si].YearDeltaDollars.TryGetValue(year, out double d) || d == 0) continue;
                    double bandTopCoord, bandBottomCoord;
                    if (d > 0)
                    {
                        // Positive deltas stack up from zero and negative ones down. Deltas of
                        // +30, −10 and +20 give bands 0–30 and 30–50 above zero and 0 to −10
                        // below.
                        bandTopCoord = oy + chartH * (1.0 - (posAccum + d - yBot) / yRangeN);
                        bandBottomCoord = oy + chartH * (1.0 - (posAccum - yBot) / yRangeN);
                        posAccum += d;
                    }
                    else
                    {
                        bandTopCoord = oy + chartH * (1.0 - (negAccum - yBot) / yRangeN);
                        bandBottomCoord = oy + chartH * (1.0 - (negAccum + d - yBot) / yRangeN);
                        negAccum += d;
                    }
                    // A minimum height of 1px keeps tiny changes visible and hoverable. The
                    // recorded bottom includes this minimum.
                    double bandH = Math.Max(1, bandBottomCoord - bandTopCoord);
                    var bb = new SolidColorBrush(series[si].SeriesColor);
                    bb.Freeze();
                    dc.DrawRectangle(bb, null, new Rect(centerX - barW / 2, bandTopCoord, barW, bandH));
                    bars.Add(new ChangeBarInfo { Year = year, SeriesIndex = si, PixelTop = bandTopCoord, PixelBottom = bandTopCoord + bandH, CenterX = centerX });
                }

                // Store yearly net change line position, kept within the stacked bar
                if (posAccum != 0 || negAccum != 0)
                {
                    // The line point is the year's net, kept between the top of the positive stack
                    // and the bottom of the negative stack. When the stack is at least 2px tall it
                    // is also kept 1px inside, and then clamped to the plot.
                    double linePy = yDataZeroPx - posAccum * yPxScale;
                    double linePy2 = yDataZeroPx - negAccum * yPxScale;
                    double linePyNet = yDataZeroPx - (posAccum + negAccum) * yPxScale;
                    double avgPy = Math.Max(linePy, Math.Min(linePy2, linePyNet));
                    if (linePy2 - linePy >= 2) avgPy = Math.Max(linePy + 1, Math.Min(linePy2 - 1, avgPy));
                    yearlyLinePx[year] = Math.Max(oy, Math.Min(oy + chartH, avgPy));
                }
            }

            // Years without any change between the first and last changed year sit on the zero line
            if (yearlyLinePx.Count > 1)
            {
                int minY = yearlyLinePx.Keys.Min();
                int maxY = yearlyLinePx.Keys.Max();
                for (int gy = minY + 1; gy < maxY; gy++)
                    if (!yearlyLinePx.ContainsKey(gy)) yearlyLinePx[gy] = yDataZeroPx;
            }

            // Draw yearly net change line (dark grey, line width 2, rounded joins)
            var yearlyPen = new Pen(new SolidColorBrush(Color.FromArgb(220, 96, 96, 96)), 2.0);
            yearlyPen.LineJoin = PenLineJoin.Round;
            yearlyPen.Freeze();
            bool lineOpen = false;
            var lineGeo = new StreamGeometry();
            using (var gc = lineGeo.Open())
            {
                // Ordering by year is needed because dictionary enumeration order is not sorted.
                // The figure is left open and unfilled.
                foreach (var kv in yearlyLinePx.OrderBy(kv2 => kv2.Key))
                {
                    double age = kv.Key - yob;
                    double lx = ox + chartW * (age - viewAgeMin) / ageSpan;
                    double ly = kv.Value;
                    if (!lineOpen) { gc.BeginFigure(new Point(lx, ly), false, false); lineOpen = true; }
                    else gc.LineTo(new Point(lx, ly), true, false);
                }
            }
            if (lineOpen) { lineGeo.Freeze(); dc.DrawGeometry(null, yearlyPen, lineGeo); }

            // ── Sum bar: total change (no gridlines) ──
            const double ccbTotalBarW = 30;
            // The sum box is 30 DIP wide and sits 8 DIP right of the plot, inside the right
            // margin.
            double ccbTotalBarX = ox + chartW + 8;
            // Compute all-year totals: pos + neg separately for Y axis range
            double allPos = 0, allNeg = 0;
            double[] seriesTotal = new double[series.Count];
            for (int si = 0; si < series.Count; si++)
            {
                // Totals prefer YearDeltaNominal when it is present and fall back to
                // YearDeltaDollars, counting only years inside the window. They can therefore
                // differ from the sum of the visible bars, which use YearDeltaDollars.
                foreach (var kv in series[si].YearDeltaNominal ?? series[si].YearDeltaDollars)
                    if (kv.Key >= viewYearMin && kv.Key <= viewYearMax) seriesTotal[si] += kv.Value;
            }
            _htSeriesTotal = seriesTotal;
            // Changes before the first visible year are summed into a pre-window bar
            _htPreYear = 0; _htPreValue = 0;
            {
                int earliestYear = int.MaxValue;
                foreach (var pt in vm.PlottablePoints)
                {
                    if (pt.Item1 < viewAgeMin || pt.Item1 > viewAgeMax) continue;
                    int yr = yob + (int)pt.Item1;
                    if (yr < earliestYear) earliestYear = yr;
                }
                if (earliestYear != int.MaxValue)
                {
                    double preVal = 0;
                    for (int si = 0; si < series.Count; si++)
                        foreach (var kv in series[si].YearDeltaNominal ?? series[si].YearDeltaDollars)
                            if (kv.Key < earliestYear) preVal += kv.Value;
                    if (Math.Abs(preVal) >= 0.01) { _htPreYear = earliestYear; _htPreValue = preVal; }
                }
            }
            // Per-series totals are split by sign, and the pre-window value adds to whichever side
            // its sign picks.
            for (int si = 0; si < series.Count; si++)
            {
                if (seriesTotal[si] > 0) allPos += seriesTotal[si]; else allNeg += seriesTotal[si];
            }
            // Pre-window bar value contributes to total pos/neg range
            if (_htPreValue > 0) allPos += _htPreValue; else allNeg += _htPreValue;
            // The sum bar shares the main chart's zero line
            double afterMaxY = yDataZeroPx;
            double afterH = Math.Max(1, afterMaxY - oy);
            double afterBelowH = Math.Max(1, oy + chartH - afterMaxY);
            // Scale so the stacked totals fit above and below the zero line
            double densityCap_sum = allPos > 0 ? afterH / (allPos * 1.12) : double.MaxValue;
            double densityCap_n = allNeg < 0 ? afterBelowH / (-allNeg * 1.12) : double.MaxValue;
            // For example, 200px above zero with 100k positive gives 200 / 112k, and 50px below
            // with −10k gives 50 / 11.2k. The smaller, about 0.0018 px per dollar, is used.
            double ccbYPxScale = Math.Min(densityCap_sum, densityCap_n);
            if (double.IsInfinity(ccbYPxScale) || ccbYPxScale <= 0)
                ccbYPxScale = chartH / Math.Max(1, (allPos - allNeg) * 1.12);
            // Detect whether the last / first five years have no change at all
            bool isLastChange = true;
            for (int yy = viewYearMax - 4; yy <= viewYearMax && isLastChange; yy++)
                foreach (var s in series)
                    if (s.YearDeltaDollars.TryGetValue(yy, out double v) && v != 0) { isLastChange = false; break; }
            bool isFirstChange = false;
            if (!isLastChange) { isFirstChange = true; for (int yy = viewYearMin; yy <= viewYearMin + 4 && isFirstChange; yy++) foreach (var s in series) if (s.YearDeltaDollars.TryGetValue(yy, out double v) && v != 0) { isFirstChange = false; break; } }
            // When one edge of the window is empty, up to 16 of the largest series totals by
            // magnitude get name labels there. They go right of the last net-worth year's bar or
            // left of the first.
            if (isLastChange || isFirstChange)
            {
                // Label up to 16 largest contributors in the empty area
                int ncSeries = series.Count;
                int ncRefYear = isLastChange ? nwLastYear : nwFirstYear;
                double ncAge = ncRefYear - yob;
                double ncRefX = ox + chartW * (ncAge - viewAgeMin) / ageSpan;
                double labelLeft = isLastChange ? ncRefX + barW / 2 + 4 : ox + 2;
                double labelRight = isLastChange ? (ox + chartW - 2) : (ncRefX - barW / 2 - 4);
                double ncLabelMaxW = Math.Max(20, labelRight - labelLeft);
                var ncTopSet = new System.Collections.Generic.HashSet<int>(
                    Enumerable.Range(0, ncSeries)
                        .Where(si => Math.Abs(seriesTotal[si]) >= 0.01)
                        .OrderByDescending(si => Math.Abs(seriesTotal[si])).Take(16));
                var ncBarMidY = new System.Collections.Generic.Dictionary<int, double>();
                double ncPosR = 0, ncNegR = 0;
                // This repeats the sum box's stacking to give each label its preferred height at
                // the sum-box scale. The pre-window bar gets no label.
                for (int si = 0; si < ncSeries; si++)
                {
                    double d = seriesTotal[si];
                    if (Math.Abs(d) < 0.01) continue;
                    double topY, botY;
                    if (d > 0) { botY = afterMaxY - (ncPosR + d) * ccbYPxScale; topY = afterMaxY - ncPosR * ccbYPxScale; ncPosR += d; }
                    else { topY = afterMaxY - ncNegR * ccbYPxScale; botY = afterMaxY - (ncNegR + d) * ccbYPxScale; ncNegR += d; }
                    if (ncTopSet.Contains(si)) ncBarMidY[si] = (topY + botY) / 2;
                }
                // Sort labels by Y, apply 11px min gap + anti-overlap
                var ncSortedIdx = ncBarMidY.OrderBy(kv => kv.Value).Select(kv => new { si = kv.Key, midY = kv.Value }).ToList();
                var ncAdjY = ncSortedIdx.Select(x => x.midY).ToList();
                // Labels are spread downward to keep at least 11px between neighbors, in order of
                // preferred height.
                for (int i = 1; i < ncAdjY.Count; i++) if (ncAdjY[i] < ncAdjY[i - 1] + 11) ncAdjY[i] = ncAdjY[i - 1] + 11;
                for (int i = ncAdjY.Count - 2; i >= 0; i--) if (ncAdjY[i] > ncAdjY[i + 1] - 11) ncAdjY[i] = ncAdjY[i + 1] - 11;
                // Right-aligned text on the right edge ends against the sum box side; on the left
                // edge it starts at the plot edge.
                System.Windows.TextAlignment ncTa = isLastChange ? TextAlignment.Right : TextAlignment.Left;
                for (int i = 0; i < ncSortedIdx.Count; i++)
                {
                    int si = ncSortedIdx[i].si; double labelY = ncAdjY[i];
                    // Labels pushed within 5px of the plot's top or bottom are dropped, not drawn
                    // half outside.
                    if (labelY < oy + 5 || labelY > oy + chartH - 5) continue;
                    var brush = new SolidColorBrush(series[si].SeriesColor); brush.Freeze();
                    var ft = new FormattedText(series[si].Name, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                        tf, 10, brush);
                    ft.MaxTextWidth = ncLabelMaxW; ft.LineHeight = 12;
                    ft.TextAlignment = ncTa;
                    ft.MaxLineCount = 1; ft.Trimming = TextTrimming.CharacterEllipsis;
                    dc.DrawText(ft, new Point(labelLeft, labelY - ft.Height / 2));
                }
            }
            // Pops the plot clip. Everything after this draws in the right margin.
            dc.Pop();


            // Draw sum box: fill + border rect + baseline + dollar ticks on its right edge
            var boxBorderPen = axisPen;
            var sumBoxBrush = new SolidColorBrush(Color.FromRgb(244, 248, 247));
            sumBoxBrush.Freeze();
            // Filled background
            dc.DrawRectangle(sumBoxBrush, null, new Rect(ccbTotalBarX, oy, ccbTotalBarW, chartH));
            // Border rectangle
            dc.DrawRectangle(null, boxBorderPen, new Rect(ccbTotalBarX, oy, ccbTotalBarW, chartH));
            // Baseline (y=0) within the sum box (if in range)
            if (afterMaxY >= oy && afterMaxY <= oy + chartH)
                dc.DrawLine(gridPen, new Point(ccbTotalBarX, afterMaxY), new Point(ccbTotalBarX + ccbTotalBarW, afterMaxY));
            // Draw per-series stacked bars inside the sum box
            {
                // Totals stack in series order, positives up and negatives down from the shared
                // zero pixel, at the sum-box scale. Each segment is recorded with IsTotalBar and
                // Year 0.
                double posRunBar = 0, negRunBar = 0;
                for (int si = 0; si < series.Count; si++)
                {
                    double d = seriesTotal[si];
                    if (Math.Abs(d) < 0.01) continue;
                    double barTop, barBot;
                    if (d > 0) { barTop = afterMaxY - (posRunBar + d) * ccbYPxScale; barBot = afterMaxY - posRunBar * ccbYPxScale; posRunBar += d; }
                    else { barTop = afterMaxY - negRunBar * ccbYPxScale; barBot = afterMaxY - (negRunBar + d) * ccbYPxScale; negRunBar += d; }
                    double barH = Math.Max(1, barBot - barTop);
                    var bb = new SolidColorBrush(series[si].SeriesColor); bb.Freeze();
                    dc.DrawRectangle(bb, null, new Rect(ccbTotalBarX, barTop, ccbTotalBarW, barH));
                    // Bar hit layer: single PixelTop/PixelBottom so hover/tooltip work
                    bars.Add(new ChangeBarInfo { Year = 0, SeriesIndex = si, IsTotalBar = true, PixelTop = barTop, PixelBottom = barTop + barH, CenterX = ccbTotalBarX + ccbTotalBarW/2 });
                }
                // Pre-window bar — blue-grey, part of total
                if (Math.Abs(_htPreValue) >= 0.01)
                {
                    double d = _htPreValue;
                    double barTop, barBot;
                    if (d > 0) { barTop = afterMaxY - (posRunBar + d) * ccbYPxScale; barBot = afterMaxY - posRunBar * ccbYPxScale; posRunBar += d; }
                    else { barTop = afterMaxY - negRunBar * ccbYPxScale; barBot = afterMaxY - (negRunBar + d) * ccbYPxScale; negRunBar += d; }
                    double barH = Math.Max(1, barBot - barTop);
                    var pb = new SolidColorBrush(Color.FromRgb(120, 144, 156)); pb.Freeze();
                    dc.DrawRectangle(pb, null, new Rect(ccbTotalBarX, barTop, ccbTotalBarW, barH));
                    bars.Add(new ChangeBarInfo { Year = 0, SeriesIndex = series.Count, IsTotalBar = true, PixelTop = barTop, PixelBottom = barTop + barH, CenterX = ccbTotalBarX + ccbTotalBarW/2 });
                }
                // Dollar ticks on the right edge of the sum box (sum box scale)
                {
                    // The dollar values at the box's top and bottom edges set the tick range.
                    // Ticks point outward from the right edge, and their labels sit 6px out.
                    double cutDollar = afterH / ccbYPxScale;
                    double cutDollarB = -afterBelowH / ccbYPxScale;
                    double totalRangeSpan = cutDollar - cutDollarB;
                    double totalTickStep = NiceTickStep(totalRangeSpan, 5);
                    for (double gridVal = Math.Ceiling(cutDollarB / totalTickStep) * totalTickStep; gridVal <= cutDollar + totalTickStep * 0.01; gridVal += totalTickStep)
                    {
                        double py = afterMaxY - gridVal * ccbYPxScale;
                        if (py < oy - 1 || py > oy + chartH + 1) continue;
                        dc.DrawLine(axisPen, new Point(ccbTotalBarX + ccbTotalBarW, py), new Point(ccbTotalBarX + ccbTotalBarW + 4, py));
                        // Draw label to the right of the axis tick
                        var ft = new FormattedText(FormatChangeDollars(gridVal), System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, tf, 10, labelBrush);
                        dc.DrawText(ft, new Point(ccbTotalBarX + ccbTotalBarW + 6, py - ft.Height / 2));
                    }
                    // "Total" label above the sum box
                    {
                        var totFt = new FormattedText("Total", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, tf, 10, labelBrush);
                        dc.DrawText(totFt, new Point(ccbTotalBarX + (ccbTotalBarW - totFt.Width) / 2, oy - 14));
                    }
                    // Net total change line (always in black)
                    double totalNet = allPos + allNeg;
                    double netLineY = Math.Max(oy, Math.Min(oy + chartH, afterMaxY - totalNet * ccbYPxScale));
                    if (Math.Abs(totalNet) >= 1.0)
                    {
                        double lhw = 4; // end caps
                        double netLineL = ccbTotalBarX - lhw, netLineR = ccbTotalBarX + ccbTotalBarW + lhw;
                        var netPen = new Pen(new SolidColorBrush(Color.FromRgb(0, 0, 0)), 1.33);
                        netPen.Freeze();
                        dc.DrawLine(netPen, new Point(netLineL, netLineY), new Point(netLineR, netLineY));
                        _htTotalNetLinePy = netLineY; _htTotalNetValue = totalNet;
                    }
                    else { _htTotalNetLinePy = double.NaN; }
                    _htTotalBarLeft = ccbTotalBarX; _htTotalBarRight = ccbTotalBarX + ccbTotalBarW;
                }
            }
            // Always populate _htChangeBars and legend info so hover/tooltip works
            _htChangeBars = bars;
            _htChangeBarW = barW;
            _htChangeYZero = afterMaxY;
            _htChangeYScale = yPxScale;
            _htOx = ox; _htOy = oy; _htW = chartW; _htH = chartH;
            _htViewAgeMin = viewAgeMin; _htViewAgeMax = viewAgeMax;
            _htYearlyLinePx = yearlyLinePx;
        }

        /// <summary>
        /// One drawn rectangle in change mode. PixelTop is above PixelBottom on screen. Total-box
        /// segments have Year 0 and IsTotalBar set, and the pre-window segment uses the series
        /// count as its index.
        /// </summary>
        private struct ChangeBarInfo
        {
            public int Year;
            public int SeriesIndex;
            public double PixelTop;
            public double PixelBottom;
            public double CenterX;
            public bool IsTotalBar;
        }

        /// <summary>
        /// One year's column in liquid mode: its X span, the pixel boundaries between bands, and
        /// the liquid, illiquid and tax-deferred values after adjustment.
        /// </summary>
        private struct LiquidBandInfo
        {
            public int Year;
            public double X0;
            public double X1;
            public double YTop;
            public double YSplit;
            public double YBase;
            public double Liquid;
            public double Illiquid;
            public double YTaxDeferredTop;
            public double TaxDeferred;
            public List<SelSecSliceInfo> SelSecSlices;
        }

        /// <summary>
        /// One selected-security slice of a column, with its signed value and the color it was
        /// drawn in. YBottom is always the larger pixel value, whether the slice stacks up or down.
        /// </summary>
        private struct SelSecSliceInfo
        {
            public string Name;
            public double Value;
            public double YBottom;
            public double YTop;
            public Color Color;
        }
    }

}
