/*
 * Draws a log-scaled chart of net worth against age straight into the drawing context. It paints a
 * background, an optional community-shading grid with sound bite icons, gridlines and axes,
 * optional reference curves and the user's net-worth dots, then places labels outside the clipped
 * plot area. OnRender stores the plot rectangle, dot positions and icon bounds in fields that
 * OnMouseMove reads later to pick a tooltip, so hover results always reflect the last render.
 * Community counts, column totals and sound bites are loaded lazily by EnsureCommunityData and
 * cached until the view model is replaced or reports a CommunityDataVersion change. Any view model
 * property change invalidates the visual.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using EvmeFen.EntityDashboard.ViewModel.Cards;

namespace EvmeFen.EntityDashboard.View
{
    /// <summary>
    /// Net worth vs. age WPF-native chart.
    /// Log-Y, 0–100 age.
    /// z-order: USP curves → dots → mainChartClip → USP labels → user label.
    /// </summary>
    public class NwnChart : FrameworkElement
    {
        /// <summary>
        /// The Y axis spans log10 dollars from 4 to 9, so $10K sits at the bottom and $1B at the
        /// top; ChartY clamps values outside this range to the edges.
        /// </summary>
        private const double LogMin = 4.0;
        private const double LogMax = 9.0;
        private const int    AgeMinDef = 0;
        private const int    AgeMaxDef = 100;
        /// <summary>
        /// Pixel margins around the plot area; the wide right margin holds the inline curve labels
        /// and the "Your Net Worth" label drawn at ox + chartW + 5.
        /// </summary>
        private const double MarginL = 68, MarginR = 90, MarginT = 10, MarginB = 36;

        /// <summary>
        /// The visible age window, read from the view model at the start of each OnRender and
        /// reused by the hover mapping in OnMouseMove.
        /// </summary>
        private int _viewAgeMin = AgeMinDef;
        private int _viewAgeMax = AgeMaxDef;

        /// <summary>
        /// The plot rectangle from the last render, kept so OnMouseMove can map a pointer position
        /// back to an age and a log value.
        /// </summary>
        private double _chartOx, _chartOy, _chartW, _chartH;

        // ── Community-shading palette — 4 Sage gray levels ───────────────
        private static readonly Brush[] s_communityShade;
        /// <summary>
        /// The array is indexed by the level from CommunityShadeLevel; slot 0 is null and is never
        /// drawn, because level 0 cells are skipped before drawing.
        /// </summary>
        static NwnChart()
        {
            s_communityShade = new Brush[]
            {
                null,                         // 0 — no shade
                Freeze(new SolidColorBrush(Color.FromRgb(230, 239, 236))),  // Sage 92 ~3%
                Freeze(new SolidColorBrush(Color.FromRgb(205, 226, 220))),  // Sage 75 ~10%
                Freeze(new SolidColorBrush(Color.FromRgb(170, 207, 198))),  // Sage 48 ~32%
                Freeze(new SolidColorBrush(Color.FromRgb(127, 180, 170))),  // Sage 25 ~100%
            };
        }

        /// <summary>
        /// A frozen brush is read-only, so one instance can be shared by every chart and every
        /// render.
        /// </summary>
        private static Brush Freeze(SolidColorBrush b) { b.Freeze(); return b; }

        // ── Per-cell hit bounds for sound bite icons (body coords) ────────────
        private struct IconHit { public Rect Bounds; public int W, A; }
        /// <summary>
        /// With a 24 px icon and a 1.5 px inset on each side, a cell must be at least 27 px wide
        /// and 27 px high to get an icon.
        /// </summary>
        private const double IconSize   = 24;
        private const double IconMargin = 1.5;
        private const double IconMinCellW = IconSize + IconMargin * 2;
        private const double IconMinCellH = IconSize + IconMargin * 2;
        /// <summary>
        /// Rebuilt on every render: it is cleared before the shading layer and then filled with
        /// each drawn icon's padded bounds plus its wealth (W) and age (A) bucket indices.
        /// </summary>
        private readonly System.Collections.Generic.List<IconHit> _iconHitList = new System.Collections.Generic.List<IconHit>();
        /// <summary>
        /// The icon image is loaded at most once per process; the tried flag stops retries after a
        /// failure, which leaves the image null so icons are skipped.
        /// </summary>
        private static ImageSource s_soundBiteIcon;
        private static bool s_soundBiteIconTried;

        public NetWorthNeighborhoodViewModel ViewModel
        {
            get { return (NetWorthNeighborhoodViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// AffectsRender makes assigning a new view model trigger a redraw; OnVmChanged moves the
        /// PropertyChanged subscription to the new model.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(
                nameof(ViewModel),
                typeof(NetWorthNeighborhoodViewModel),
                typeof(NwnChart),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnVmChanged));

        /// <summary>
        /// Unsubscribes from the old model before subscribing to the new one, so a replaced model
        /// no longer drives redraws here, and drops the cached community data so
        /// EnsureCommunityData reloads it from the new model.
        /// </summary>
        private static void OnVmChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chart  = (NwnChart)d;
            var oldVm  = e.OldValue as NetWorthNeighborhoodViewModel;
            var newVm  = e.NewValue as NetWorthNeighborhoodViewModel;
            if (oldVm != null) oldVm.PropertyChanged -= chart.OnVmPropertyChanged;
            if (newVm != null) newVm.PropertyChanged += chart.OnVmPropertyChanged;
            chart._communityData    = null;  // force reload on next OnRender
            chart._communityColTotals = null;
            chart._communitySoundBites = null;
            chart._communityIconBites  = null;
        }

        /// <summary>
        /// Relative placement means the HorizontalOffset and VerticalOffset set in OnMouseMove are
        /// measured from this element's top-left corner, so the tip follows the pointer.
        /// </summary>
        public NwnChart()
        {
            _dotTip.Placement          = System.Windows.Controls.Primitives.PlacementMode.Relative;
            _dotTip.PlacementTarget    = this;
            _dotTip.HasDropShadow      = true;
        }

        /// <summary>
        /// Only a CommunityDataVersion change clears the caches; any other property change just
        /// redraws using the cached grid.
        /// </summary>
        private void OnVmPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(NetWorthNeighborhoodViewModel.CommunityDataVersion))
            {
                _communityData = null;  // rebuild on next render
                _communityColTotals = null;
                _communitySoundBites = null;
                _communityIconBites = null;
            }
            InvalidateVisual();
        }

        // ── Hover tooltip ────────────────────────────────────────────────────────

        private struct DotHit
        {
            /// <summary>
            /// Pixel position from the last render, plus the age, the birth year plus whole age,
            /// and the dollar value shown in the tooltip.
            /// </summary>
            public double Px, Py, Age, Nw;
            public int    Year;
        }

        private System.Collections.Generic.List<DotHit> _dotHitList = new System.Collections.Generic.List<DotHit>();
        private readonly ToolTip _dotTip = new ToolTip();
        /// <summary>
        /// Tracks whether the tip is open, so ShowTip opens it only once and CloseTip only closes a
        /// tip that is open.
        /// </summary>
        private bool             _tipOpen;

        /// <summary>
        /// Hit tests run in priority order: user dots first, then sound bite icons, then the shaded
        /// community cell under the pointer. The first match shows its tooltip and returns; when
        /// nothing matches, the tip closes.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point screen = e.GetPosition(this);

            // The offsets are set before any hit test, so an already open tip moves with the
            // pointer even when only its content changes.
            _dotTip.HorizontalOffset = screen.X + 14;
            _dotTip.VerticalOffset   = screen.Y + 14;

            // Proximity to user net worth dot (within 8 px)
            foreach (var hd in _dotHitList)
            {
                double dx = screen.X - hd.Px, dy = screen.Y - hd.Py;
                // Compares squared distance with 64, which is a radius of 8 px, to avoid a square
                // root; for example dx = 5 and dy = 6 give 61, which counts as a hit.
                if (dx * dx + dy * dy <= 64)
                {
                    ShowTip($"Age {(int)hd.Age}  ·  {hd.Year}  ·  {FormatNw(hd.Nw)}");
                    return;
                }
            }

            // Per-bucket sound bite icon hit test
            foreach (var ih in _iconHitList)
            {
                Rect b = ih.Bounds;
                if (!b.Contains(screen)) continue;
                // The null-conditional yields null if the icon-bite array is gone, and empty cells
                // are skipped, so the loop moves on to any other overlapping icon.
                var cell = _communityIconBites?[ih.W, ih.A];
                if (cell == null || cell.Length == 0) continue;
                var quoted = new System.Collections.Generic.List<string>(cell.Length);
                foreach (var evt in cell)
                    quoted.Add(evt == "..." ? evt : "\"" + evt + "\"");
                ShowTip(quoted.ToArray());
                return;
            }

            // Community shading — shown when no net worth dot is hovered
            var vm = ViewModel;
            // Runs only when shading is enabled and loaded and the pointer lies inside the stored
            // plot rectangle, edges included.
            if (vm != null && vm.ShowGarmevoNeighbors && _communityData != null &&
                screen.X >= _chartOx && screen.X <= _chartOx + _chartW &&
                screen.Y >= _chartOy && screen.Y <= _chartOy + _chartH)
            {
                // Inverts the X mapping: with a 20–70 view and chartW 500, a pointer 100 px into
                // the plot gives 20 + 0.2 × 50 = 30.
                double hAge   = _viewAgeMin + (screen.X - _chartOx) / _chartW * (_viewAgeMax - _viewAgeMin);
                int    ageB   = NwnCommunityBuckets.AgeBucketForAge(hAge);
                // Inverts the Y mapping: the top edge gives 9, the bottom edge gives 4, and the
                // vertical midpoint gives 6.5.
                double logVal = LogMin + (1.0 - (screen.Y - _chartOy) / _chartH) * (LogMax - LogMin);
                int    wealthB = WealthBucketForLog(logVal);

                int total = _communityColTotals[ageB];
                // The count is forced to 0 for an empty column, so such cells take the "none"
                // message and never divide by zero.
                int count = total > 0 ? _communityData[wealthB, ageB] : 0;

                // Age buckets are five years wide and start at zero; for example bucket 3 reads
                // "15–19", and the last bucket reads as open-ended "N+".
                int    ageStart = ageB * 5;
                string ageLabel = ageB == NwnCommunityBuckets.AgeBucketCount - 1
                    ? $"{ageStart}+"
                    : $"{ageStart}–{ageStart + 5 - 1}";
                string wealthRange = NwnCommunityBuckets.WealthBucketRangeLabels[wealthB];

                // Hovering a cell uses the sound bite array, while the icon tooltip uses the icon
                // bite array; when the cell has a drawn icon (atIcon), its bites are left out of
                // this tooltip.
                string[] iconBites = _communitySoundBites?[wealthB, ageB];
                bool atIcon = System.Linq.Enumerable.Any(_iconHitList, ih => ih.W == wealthB && ih.A == ageB);

                if (total == 0 || count == 0)
                {
                    var noneLines = new System.Collections.Generic.List<string>
                    {
                        $"At ages {ageLabel}, none of the participating",
                        $"users had a net worth of {wealthRange}",
                    };
                    if (iconBites != null && !atIcon)
                    {
                        foreach (string s in iconBites)
                            noneLines.Add(s == "..." ? s : "\"" + s + "\"");
                    }
                    if (_isIllustrativeMode) noneLines.Add("(Illustrative data)");
                    ShowTip(noneLines.ToArray());
                    return;
                }

                // The share is taken within the hovered age column; for example 7 of 30 users
                // gives 23.3, shown as "23%", and anything under 1 shows as "< 1%".
                double pct = 100.0 * count / total;
                string pctLabel = pct < 1 ? "< 1%" : $"{pct:F0}%";
                var tipLines = new System.Collections.Generic.List<string>
                {
                    $"At ages {ageLabel}, {pctLabel} of participating",
                    $"users had a net worth of {wealthRange}",
                };
                if (iconBites != null && !atIcon)
                {
                    foreach (string s in iconBites)
                        tipLines.Add(s == "..." ? s : "\"" + s + "\"");
                }
                if (_isIllustrativeMode) tipLines.Add("(Illustrative data)");
                ShowTip(tipLines.ToArray());
                return;
            }

            CloseTip();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            CloseTip();
        }

        /// <summary>
        /// Null lines are dropped first. A single remaining line becomes plain string content;
        /// otherwise the lines are joined into one TextBlock separated by LineBreaks. The content
        /// is replaced on every call while the tip stays open.
        /// </summary>
        private void ShowTip(params string[] lines)
        {
            var nonNull = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(lines, l => l != null));
            if (nonNull.Count == 1)
            {
                _dotTip.Content = nonNull[0];
            }
            else
            {
                var tb = new TextBlock();
                for (int li = 0; li < nonNull.Count; li++)
                {
                    if (li > 0) tb.Inlines.Add(new LineBreak());
                    tb.Inlines.Add(new Run(nonNull[li]));
                }
                _dotTip.Content = tb;
            }
            if (!_tipOpen)
            {
                _dotTip.PlacementTarget = this;
                _dotTip.IsOpen          = true;
                _tipOpen                = true;
            }
        }

        private void CloseTip()
        {
            if (_tipOpen) { _dotTip.IsOpen = false; _tipOpen = false; }
        }

        /// <summary>
        /// Returns the first bucket whose lower log bound is at or below logVal, which relies on
        /// WealthLowerLog running from the highest bucket at index 0 downward; a value below every
        /// bound falls into the last bucket.
        /// </summary>
        private static int WealthBucketForLog(double logVal)
        {
            for (int i = 0; i < NwnCommunityBuckets.WealthBucketCount; i++)
                if (logVal >= NwnCommunityBuckets.WealthLowerLog[i]) return i;
            return NwnCommunityBuckets.WealthBucketCount - 1;
        }

        /// <summary>
        /// Picks the unit by magnitude: 2,345,678 gives "$2.35M" and 45,600 gives "$46K". Negative
        /// values fall through to plain whole dollars.
        /// </summary>
        private static string FormatNw(double dollars)
        {
            if (dollars >= 1_000_000_000) return $"${dollars / 1_000_000_000.0:F2}B";
            if (dollars >= 1_000_000)     return $"${dollars / 1_000_000.0:F2}M";
            if (dollars >= 1_000)         return $"${dollars / 1_000.0:F0}K";
            return $"${dollars:F0}";
        }

        /// <summary>
        /// Cached per view model: counts indexed [wealth, age], per-age-column totals, and two
        /// per-cell string arrays. A null data array means everything is reloaded on the next
        /// render.
        /// </summary>
        private int[,]           _communityData;
        private int[]            _communityColTotals;
        private string[,][]      _communitySoundBites;
        private string[,][]      _communityIconBites;
        /// <summary>
        /// Starts true and is then set from the provider's retrieval result; while true, the
        /// watermark is drawn and tooltips gain an "(Illustrative data)" line.
        /// </summary>
        private bool             _isIllustrativeMode = true;

        /// <summary>
        /// Draw order sets the z-order, and the method draws nothing when the element is under 60
        /// px in either direction.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            double w = ActualWidth;
            double h = ActualHeight;
            if (w < 60 || h < 60) return;

            var vm = ViewModel;
            // Copied into fields so that DrawCurve, DrawInlineLabel and the hover mapping all use
            // the same window as this render.
            _viewAgeMin = vm?.ViewAgeMin ?? AgeMinDef;
            _viewAgeMax = vm?.ViewAgeMax ?? AgeMaxDef;

            // The 1 px floor keeps the plot size positive, so the scale factors below never divide
            // by zero.
            double chartW = Math.Max(1, w - MarginL - MarginR);
            double chartH = Math.Max(1, h - MarginT - MarginB);
            double ox     = MarginL;
            double oy     = MarginT;

            // Store for hover hit-testing
            _chartOx = ox; _chartOy = oy; _chartW = chartW; _chartH = chartH;

            var bgBrush     = new SolidColorBrush(Color.FromRgb(244, 248, 247));
            var gridPen     = new Pen(new SolidColorBrush(Color.FromRgb(198, 212, 208)), 1);
            var axisPen     = new Pen(new SolidColorBrush(Color.FromRgb(176, 194, 189)), 1);
            var timesBrush  = new SolidColorBrush(Color.FromRgb(119, 126, 141));
            // Freezing the pens makes them read-only for the rest of the render.
            gridPen.Freeze();
            axisPen.Freeze();

            // Fonts for axis labels: Segoe UI 11pt
            var timesTypeface    = new Typeface(new FontFamily("Segoe UI"),
                                    FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            var timesItalicTf    = new Typeface(new FontFamily("Segoe UI"),
                                    FontStyles.Italic, FontWeights.Normal, FontStretches.Normal);

            // Background
            dc.DrawRectangle(new SolidColorBrush(Colors.White), null, new Rect(0, 0, w, h));
            dc.DrawRectangle(bgBrush, null, new Rect(ox, oy, chartW, chartH));

            // Community shading — bottommost z-order
            _iconHitList.Clear();
            // The icon hit list is cleared just above even when shading is off, so icon hits from
            // an earlier render cannot linger.
            if (vm != null && vm.ShowGarmevoNeighbors)
            {
                EnsureCommunityData(vm);
                DrawCommunityShadingLayer(dc, ox, oy, chartW, chartH);
            }

            // Y gridlines (log, 4 decades)
            double[] logVals   = { 4, 5, 6, 7, 8, 9 };
            string[] logLabels = { "$10K", "$100K", "$1M", "$10M", "$100M", "$1B" };
            // Each gridline's y is oy + chartH × (1 − (v − 4) / 5); for example with oy 10, chartH
            // 300 and v = 6, that gives 10 + 300 × 0.6 = 190.
            for (int li = 0; li < logVals.Length; li++)
            {
                double ly2 = oy + chartH * (1.0 - (logVals[li] - LogMin) / (LogMax - LogMin));
                dc.DrawLine(gridPen, new Point(ox, ly2), new Point(ox + chartW, ly2));

                var ft = new FormattedText(
                    logLabels[li],
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    timesTypeface,
                    11, timesBrush);
                // The label is right-aligned 5 px left of the plot and vertically centred on its
                // gridline.
                dc.DrawText(ft, new Point(ox - ft.Width - 5, ly2 - ft.Height / 2));
            }

            // Minor Y gridlines at 0.5
            var minorGridPen = new Pen(new SolidColorBrush(Color.FromRgb(223, 234, 232)), 1);
            minorGridPen.Freeze();
            // Minor lines mark half-decades, drawn at the same scale as the major lines.
            foreach (double v in new[] { 4.5, 5.5, 6.5, 7.5, 8.5 })
            {
                double y2 = oy + chartH * (1.0 - (v - LogMin) / (LogMax - LogMin));
                dc.DrawLine(minorGridPen, new Point(ox, y2), new Point(ox + chartW, y2));
            }

            // X-axis: fixed intervals of 10 years from the view minimum
            for (int age = _viewAgeMin; age <= _viewAgeMax; age += 10)
            {
                // Lines step by ten from the view minimum; with a 25–85 view they fall at 25, 35,
                // … 85, and the maximum gets a line only when the span is a multiple of ten.
                double gx = ox + chartW * (age - _viewAgeMin) / (_viewAgeMax - _viewAgeMin);
                dc.DrawLine(gridPen, new Point(gx, oy), new Point(gx, oy + chartH));

                var ft = new FormattedText(
                    age.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    timesTypeface,
                    11, timesBrush);
                dc.DrawText(ft, new Point(gx - ft.Width / 2, oy + chartH + 5));
            }
            // Minor X gridlines
            var minorGridPenX = new Pen(new SolidColorBrush(Color.FromRgb(223, 234, 232)), 1);
            minorGridPenX.Freeze();
            // Minor lines sit midway between the major lines and stop strictly before the view
            // maximum.
            for (int age = _viewAgeMin + 5; age < _viewAgeMax; age += 10)
            {
                double gx = ox + chartW * (age - _viewAgeMin) / (_viewAgeMax - _viewAgeMin);
                dc.DrawLine(minorGridPenX, new Point(gx, oy), new Point(gx, oy + chartH));
            }

            // Axis title "Age"
            var ageText = new FormattedText(
                "Age",
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                timesTypeface,
                11, timesBrush);
            dc.DrawText(ageText, new Point(ox + chartW / 2 - ageText.Width / 2, oy + chartH + 17));

            // Y-axis title (rotated -90°, italic + "— log scale" suffix)
            string yLabel = vm != null && vm.AdjustForInflation ? $"Net Worth ({DateTime.Today.Year} {System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol}) — Log Scale" : "Net Worth — log scale";
            var yText = new FormattedText(
                yLabel,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                timesItalicTf,
                11, timesBrush);
            // After rotating −90° about the origin, drawing at negative x moves the text down the
            // left edge. The x of −(plot vertical centre + half the text width) centres the title
            // on the plot, and y = 2 keeps it 2 px from the left border.
            dc.PushTransform(new RotateTransform(-90, 0, 0));
            dc.DrawText(yText, new Point(-(oy + chartH / 2 + yText.Width / 2), 2));
            dc.Pop();

            // Plot area border
            dc.DrawRectangle(null, axisPen, new Rect(ox, oy, chartW, chartH));

            // Curve brushes (blue fade)
            var brushBand = new SolidColorBrush(Color.FromRgb(184, 207, 245));
            var brush25   = new SolidColorBrush(Color.FromRgb(107, 150, 232));
            var brush90   = new SolidColorBrush(Color.FromRgb(43,  95,  196));
            var brush99   = new SolidColorBrush(Color.FromRgb(26,  58,  143));
            var brush999  = new SolidColorBrush(Color.FromRgb(10,  26,  92));
            var brushUser = new SolidColorBrush(Color.FromRgb(37,  99,  235));  // Blue 600
            var brushDot  = new SolidColorBrush(Color.FromRgb(22,  163, 74));   // Emerald 600

            // ── Clipped plot area (mainChartClip equivalent) ──────────────
            var chartArea = new Rect(ox, oy, chartW, chartH);
            // The clip keeps the watermark, curves and dots inside the plot; it must be popped
            // before the labels, which are drawn in the right margin outside it.
            dc.PushClip(new RectangleGeometry(chartArea));

            // "Illustrative" outline behind the chart — drawn first, so it reads as a
            // background watermark rather than a stroke over the curves. Positioned near the
            // upper-left of the chart, rotated -45°, stroked in semi-transparent purple with no fill.
            if (vm != null && vm.ShowGarmevoNeighbors && _isIllustrativeMode)
            {
                // The watermark font size is 15% of the plot height, clamped to 14–30; for example
                // chartH 400 gives 60, which is clamped to 30.
                double illSize = Math.Max(14, Math.Min(30, chartH * 0.15));
                var illTypeface = new Typeface(new FontFamily("Segoe UI"), FontStyles.Normal,
                                               FontWeights.SemiBold, FontStretches.Normal);
                var illFt = new FormattedText("Illustrative",
                    System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    illTypeface, illSize, Brushes.Transparent);
                var illOutlinePen = new Pen(
                    new SolidColorBrush(Color.FromArgb(160, 165, 110, 210)),
                    1.5);
                illOutlinePen.Freeze();
                var ptFt = new FormattedText("Participant Data",
                    System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    illTypeface, illSize, Brushes.Transparent);
                // Both lines are centred in a block as wide as the wider line. The block is placed
                // relative to the plot's top-left corner and then rotated about that corner.
                double blockW = Math.Max(illFt.Width, ptFt.Width);
                double lineH  = illFt.Height * 1.15;
                double illX   = ox - blockW * 0.52 + 4;
                double illY   = oy + blockW * 0.40;
                var g1 = illFt.BuildGeometry(new Point(illX + (blockW - illFt.Width) / 2, illY));
                var g2 = ptFt.BuildGeometry(new Point(illX + (blockW - ptFt.Width) / 2, illY + lineH));
                var combined = new GeometryGroup();
                combined.Children.Add(g1);
                combined.Children.Add(g2);
                dc.PushTransform(new RotateTransform(-45, ox, oy));
                dc.DrawGeometry(null, illOutlinePen, combined);
                dc.Pop();
            }
            // Curves are drawn from the lowest percentile up, with the median drawn last so it
            // sits on top.
            if (vm != null && vm.ShowUSPercentiles)
            {
                // Reference curves: percentiles 1.5px dashed, median 2px solid; full thickness within ages 35–85
                const double refAgeMin = 35.0, refAgeMax = 85.0;
                DrawCurve(dc, vm.USP25Curve,    ox, oy, chartW, chartH, brushBand, 1.5, 4, 4, refAgeMin, refAgeMax);
                DrawCurve(dc, vm.USP75Curve,    ox, oy, chartW, chartH, brush25,  1.5, 4, 4, refAgeMin, refAgeMax);
                DrawCurve(dc, vm.USP90Curve,    ox, oy, chartW, chartH, brush90,  1.5, 4, 4, refAgeMin, refAgeMax);
                DrawCurve(dc, vm.USP99Curve,    ox, oy, chartW, chartH, brush99,  1.5, 4, 4, refAgeMin, refAgeMax);
                DrawCurve(dc, vm.USP999Curve,   ox, oy, chartW, chartH, brush999, 1.5, 4, 4, refAgeMin, refAgeMax);
                DrawCurve(dc, vm.USMedianCurve, ox, oy, chartW, chartH, brushUser, 2, 0, 0, refAgeMin, refAgeMax);
            }

            // User net worth dots — collected for tooltip hit-testing
            _dotHitList.Clear();
            // Remembers the last plotted point so the "Your Net Worth" label can be aligned with
            // it after the clip is popped.
            Tuple<double, double> lastPt = null;
            if (vm != null)
            {
                var pts = vm.PlottablePoints;
                if (pts != null)
                foreach (var pt in pts)
                {
                    // Points outside the age window, or with zero or negative dollars (NaN from
                    // ChartY), are neither drawn nor hit-testable; dollar values beyond the axis
                    // range are pinned to the plot edge.
                    if (pt.Item1 < _viewAgeMin || pt.Item1 > _viewAgeMax) continue;
                    double px = ox + chartW * (pt.Item1 - _viewAgeMin) / (_viewAgeMax - _viewAgeMin);
                    double py = ChartY(pt.Item2, oy, chartH);
                    if (double.IsNaN(py)) continue;
                    dc.DrawEllipse(brushDot, null, new Point(px, py), 3.5, 3.5);
                    // The year is the birth year plus the truncated age, for example 1980 + 42.7
                    // gives 2022.
                    _dotHitList.Add(new DotHit { Px = px, Py = py, Age = pt.Item1, Year = vm.YearOfBirth + (int)pt.Item1, Nw = pt.Item2 });
                    lastPt = pt;
                }
            }

            dc.Pop(); // end mainChartClip

            // ── z-order 3+: USP inline labels ──
            if (vm != null && vm.ShowUSPercentiles)
            {
                // When the breakdown is expanded, only the "Top 0.1%" and "Median" labels are
                // drawn.
                if (!vm.IsBreakdownExpanded)
                {
                    DrawInlineLabel(dc, vm.USP25Curve,    ox, oy, chartW, chartH, "25th",    brushBand, timesTypeface);
                    DrawInlineLabel(dc, vm.USP75Curve,    ox, oy, chartW, chartH, "75th",    brush25,  timesTypeface);
                    DrawInlineLabel(dc, vm.USP90Curve,    ox, oy, chartW, chartH, "Top 10%", brush90,  timesTypeface);
                    DrawInlineLabel(dc, vm.USP99Curve,    ox, oy, chartW, chartH, "Top 1%",  brush99,  timesTypeface);
                }
                DrawInlineLabel(dc, vm.USP999Curve,   ox, oy, chartW, chartH, "Top 0.1%", brush999, timesTypeface);
                DrawInlineLabel(dc, vm.USMedianCurve, ox, oy, chartW, chartH, "Median", brushUser, timesTypeface);
            }

            // ── z-order 4: "Your Net Worth" label ──
            if (lastPt != null)
            {
                // Places the label in the right margin, level with the latest plotted dot.
                double ly2 = ChartY(lastPt.Item2, oy, chartH);
                if (!double.IsNaN(ly2))
                {
                    var userLabel = new FormattedText(
                        "Your Net Worth",
                        System.Globalization.CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        timesTypeface,
                        11, brushDot);
                    dc.DrawText(userLabel, new Point(ox + chartW + 5, ly2 - userLabel.Height / 2));
                }
            }
        }

        // ── Community shading ───────────────────────────────────────

        private void EnsureCommunityData(NetWorthNeighborhoodViewModel vm)
        {
            // Returns at once while the data is cached. A failed TryRetrieveCommunityData switches
            // the chart to illustrative mode, but GetData is still used either way. The column
            // totals sum each age column across all wealth buckets and serve as denominators for
            // both the shading and the tooltip percentages.
            if (_communityData != null) return;
            _isIllustrativeMode = !vm.CommunityProvider.TryRetrieveCommunityData();
            _communityData      = vm.CommunityProvider.GetData();
            _communitySoundBites = vm.CommunitySoundBites;
            _communityIconBites  = vm.CommunityIconBites;

            // Pre-compute column totals
            _communityColTotals = new int[NwnCommunityBuckets.AgeBucketCount];
            for (int a = 0; a < NwnCommunityBuckets.AgeBucketCount; a++)
                for (int w = 0; w < NwnCommunityBuckets.WealthBucketCount; w++)
                    _communityColTotals[a] += _communityData[w, a];
        }

        private void DrawCommunityShadingLayer(DrawingContext dc,
            double ox, double oy, double chartW, double chartH)
        {
            // The view span is also the denominator for x, so each five-year column scales with
            // the zoomed window.
            double viewSpan = _viewAgeMax - _viewAgeMin;

            // Wealth rows: i=0 is highest bucket, index 11 is lowest
            for (int wi = 0; wi < NwnCommunityBuckets.WealthBucketCount; wi++)
            {
                // Row wi runs from the previous bucket's lower bound, or LogMax for the top row,
                // down to its own lower bound; it is then clamped to the plot, and rows wholly
                // outside are skipped.
                double logHi = wi == 0
                    ? LogMax
                    : NwnCommunityBuckets.WealthLowerLog[wi - 1];
                double logLo = NwnCommunityBuckets.WealthLowerLog[wi];

                double yTop = oy + chartH * (1.0 - (logHi - LogMin) / (LogMax - LogMin));
                double yBot = oy + chartH * (1.0 - (logLo - LogMin) / (LogMax - LogMin));
                double yTop_ = Math.Max(oy, yTop);
                double yBot_ = Math.Min(oy + chartH, yBot);
                if (yBot_ <= yTop_) continue;

                for (int ai = 0; ai < NwnCommunityBuckets.AgeBucketCount; ai++)
                {
                    if (_communityColTotals[ai] == 0) continue;
                    int count = _communityData[wi, ai];
                    if (count == 0) continue;

                    // Columns are five-year ranges clipped to the view; for example bucket 4
                    // covers 20–25, so with a 22–70 view it is drawn from 22.
                    double ageMin  = ai * 5.0;
                    double ageMax  = ageMin + 5.0;
                    double clipMin = Math.Max(ageMin, _viewAgeMin);
                    double clipMax = Math.Min(ageMax, _viewAgeMax);
                    if (clipMax <= clipMin) continue;

                    double x1 = ox + chartW * (clipMin - _viewAgeMin) / viewSpan;
                    double x2 = ox + chartW * (clipMax - _viewAgeMin) / viewSpan;

                    // Shades by the cell's share of its age column; for example 12 of 100 gives
                    // 0.12, which is level 3.
                    double proportion = (double)count / _communityColTotals[ai];
                    int level = CommunityShadeLevel(proportion);
                    if (level == 0) continue;

                    dc.DrawRectangle(s_communityShade[level], null,
                        new Rect(x1, yTop_, x2 - x1, yBot_ - yTop_));
                }
            }

            // Sound bite icons. Each wealth/age cell with an event log gets a
            // 24×24 icon inset by 1.5px from the cell's lower-right corner, clamped to
            // the plot area. Cells too small (< 28px wide or high) to fit the icon are skipped.
            if (_communityIconBites == null) return;
            // The tried flag is set before loading, so a missing or broken asset is attempted only
            // once.
            if (!s_soundBiteIconTried)
            {
                s_soundBiteIconTried = true;
                try
                {
                    var bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.UriSource = new Uri(
                        "pack://application:,,,/EvmeFen;component/EntityDashboard/View/Resources/SoundBites.png",
                        UriKind.Absolute);
                    // OnLoad reads the whole image during EndInit, which allows the bitmap to be
                    // frozen and shared by all charts.
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.EndInit();
                    bmp.Freeze();
                    s_soundBiteIcon = bmp;
                }
                catch { /* asset missing — skip icons silently */ }
            }
            if (s_soundBiteIcon == null) return;

            for (int wi = 0; wi < NwnCommunityBuckets.WealthBucketCount; wi++)
            {
                double logHi = wi == 0 ? LogMax : NwnCommunityBuckets.WealthLowerLog[wi - 1];
                double logLo = NwnCommunityBuckets.WealthLowerLog[wi];

                double yTop = oy + chartH * (1.0 - (logHi - LogMin) / (LogMax - LogMin));
                double yBot = oy + chartH * (1.0 - (logLo - LogMin) / (LogMax - LogMin));
                double yTop_ = Math.Max(oy, yTop);
                double yBot_ = Math.Min(oy + chartH, yBot);
                double cellH = yBot_ - yTop_;
                // The row height is checked once per row before any columns are considered.
                if (cellH < IconMinCellH) continue;

                for (int ai = 0; ai < NwnCommunityBuckets.AgeBucketCount; ai++)
                {
                    // Only cells that have an icon bite array get an icon.
                    if (_communityIconBites[wi, ai] == null) continue;

                    double ageMin  = ai * 5.0;
                    double ageMax  = ageMin + 5.0;
                    double clipMin = Math.Max(ageMin, _viewAgeMin);
                    double clipMax = Math.Min(ageMax, _viewAgeMax);
                    if (clipMax <= clipMin) continue;

                    double x1 = ox + chartW * (clipMin - _viewAgeMin) / viewSpan;
                    double x2 = ox + chartW * (clipMax - _viewAgeMin) / viewSpan;
                    double cellW = x2 - x1;
                    if (cellW < IconMinCellW) continue;

                    // Puts the icon in the cell's lower-right corner, inset by the margin on both
                    // axes.
                    double iconX = x2 - IconMargin - IconSize;
                    double iconY = yBot_ - IconMargin - IconSize;
                    dc.DrawImage(s_soundBiteIcon, new Rect(iconX, iconY, IconSize, IconSize));
                    // The hit bounds are padded by 2 px on every side, giving a 28 × 28 target
                    // around the 24 px image.
                    _iconHitList.Add(new IconHit
                    {
                        Bounds = new Rect(iconX - 2, iconY - 2, IconSize + 4, IconSize + 4),
                        W = wi, A = ai
                    });
                }
            }
        }

        /// <summary>
        /// Thresholds fall at half-decade steps of the share (0.0316 ≈ 10^−1.5, 0.316 ≈ 10^−0.5); a
        /// zero or negative share gives level 0, which is never drawn.
        /// </summary>
        private static int CommunityShadeLevel(double proportion)
        {
            if (proportion >= 0.316) return 4;   // ~32%
            if (proportion >= 0.100) return 3;   // ~10%
            if (proportion >= 0.0316) return 2;  // ~3%
            if (proportion >  0)      return 1;  // below ~3%
            return 0;
        }

        /// <summary>
        /// Returns NaN for zero or negative dollars, where log10 is undefined, and otherwise clamps
        /// to the plot. For example, $1M gives log 6, a fraction of 0.4, and y = oy + 0.6 × chartH.
        /// </summary>
        private double ChartY(double dollars, double oy, double chartH)
        {
            if (dollars <= 0) return double.NaN;
            double logVal = Math.Log10(dollars);
            double frac   = (logVal - LogMin) / (LogMax - LogMin);
            frac = Math.Max(0, Math.Min(1, frac));
            return oy + chartH * (1.0 - frac);
        }

        /// Draws a single curve from (age, dollars) points.
        /// When dash arrays are 0/0 a solid StreamGeometry.
        /// mainAgeMin/Max: segments only the [mainAgeMin..mainAgeMax] window at full
        /// thickness; two extra segments drawn at half thickness beyond each window edge.
        private void DrawCurve(DrawingContext dc,
            System.Collections.Generic.IList<Tuple<double, double>> pts,
            double ox, double oy, double chartW, double chartH,
            Brush brush, double thickness, double dash1, double dash2,
            double mainAgeMin, double mainAgeMax)
        {
            // At least two points are needed for a line.
            if (pts == null || pts.Count < 2) return;

            // The outer passes are half as thick, with a floor of 0.5 px.
            double halfThick = Math.Max(0.5, thickness * 0.5);
            bool hasDash = dash1 > 0;

            // Three passes: [-∞..min] at halfThick, [min..max] at full, [max..+∞] at halfThick
            double[] passMin  = { double.NegativeInfinity, mainAgeMin, mainAgeMax };
            double[] passMax  = { mainAgeMin, mainAgeMax, double.PositiveInfinity };
            double[] passThk  = { halfThick, thickness, halfThick };

            // Each pass builds its own figure from the points in its age range. A point exactly at
            // mainAgeMin or mainAgeMax belongs to both adjacent passes, so the three segments join
            // without a gap.
            for (int pass = 0; pass < 3; pass++)
            {
                bool first = true;
                var geom = new StreamGeometry();
                using (var sgc = geom.Open())
                {
                    foreach (var pt in pts)
                    {
                        if (pt.Item1 < passMin[pass] || pt.Item1 > passMax[pass]) continue;
                        double px = ox + chartW * (pt.Item1 - _viewAgeMin) / (_viewAgeMax - _viewAgeMin);
                        double py = ChartY(pt.Item2, oy, chartH);
                        if (double.IsNaN(py)) continue;
                        // The figure is open and unfilled, and every LineTo is stroked, so only
                        // the polyline appears.
                        if (first) { sgc.BeginFigure(new Point(px, py), false, false); first = false; }
                        else         sgc.LineTo(new Point(px, py), true, false);
                    }
                }
                if (first) continue; // no points in this pass

                geom.Freeze();

                var pen = new Pen(brush, passThk[pass]);
                if (hasDash)
                {
                    // Dash lengths are measured in multiples of the pen thickness, so scaling by
                    // thickness / passThk keeps the pixel pattern the same; for example 4 × 2 = 8
                    // units at 0.75 px is 6 px, matching 4 units at 1.5 px.
                    double dashScale = thickness / passThk[pass];
                    pen.DashStyle = new DashStyle(new double[] { dash1 * dashScale, dash2 * dashScale }, 0);
                }
                pen.Freeze();
                dc.DrawGeometry(null, pen, geom);
            }
        }

        /// Draws a label inline at the right end of a curve, positioned at the curve's
        /// last point that falls within the main display age range.
        private void DrawInlineLabel(DrawingContext dc,
            System.Collections.Generic.IList<Tuple<double, double>> pts,
            double ox, double oy, double chartW, double chartH,
            string label, Brush brush, Typeface tf)
        {
            if (pts == null || pts.Count == 0) return;

            // Find the last point at or before the display age max
            Tuple<double, double> anchor = null;
            // Scans from the end for the last point at or below the view maximum; the view minimum
            // is not checked, and the label's y is clamped by ChartY.
            for (int i = pts.Count - 1; i >= 0; i--)
                if (pts[i].Item1 <= _viewAgeMax) { anchor = pts[i]; break; }

            if (anchor == null) return;

            double ly = ChartY(anchor.Item2, oy, chartH);
            if (double.IsNaN(ly)) return;

            var ft = new FormattedText(
                label,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                tf,
                11, brush);
            dc.DrawText(ft, new Point(ox + chartW + 5, ly - ft.Height / 2));
        }
    }
}
