/*
 * Draws the row under the bar chart: short year separator ticks hanging from its top edge at the
 * same x positions as StackedBarChart's bottom ticks, and one year label centered over each year's
 * columns. Column width comes from the QuarterLabels count, or 24 when that list is absent, not
 * from Series. The columns therefore match the chart only when that count equals the chart's
 * quarter count, which the chart takes from its first series' Values length. YearLabelIndices and
 * YearLabels are paired by position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using EvmeFen.EntityDashboard.Models;

namespace EvmeFen.EntityDashboard.View.Cards
{
    // Sits in a row beneath StackedBarChart so each fiscal year label is centered under its group of bars, with the same year separator ticks as the chart.
    public class YearLabelStrip : FrameworkElement
    {
        public static readonly DependencyProperty SeriesProperty =
            DependencyProperty.Register(nameof(Series), typeof(IList<CapitalCallSeries>), typeof(YearLabelStrip),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty QuarterLabelsProperty =
            DependencyProperty.Register(nameof(QuarterLabels), typeof(IList<string>), typeof(YearLabelStrip),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty YearLabelIndicesProperty =
            DependencyProperty.Register(nameof(YearLabelIndices), typeof(IList<int>), typeof(YearLabelStrip),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty YearLabelsProperty =
            DependencyProperty.Register(nameof(YearLabels), typeof(IList<string>), typeof(YearLabelStrip),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Defaults to 4 bars per year, the same default as the chart.
        /// </summary>
        public static readonly DependencyProperty BarsPerYearProperty =
            DependencyProperty.Register(nameof(BarsPerYear), typeof(int), typeof(YearLabelStrip),
                new FrameworkPropertyMetadata(4, FrameworkPropertyMetadataOptions.AffectsRender));

        // Capital calls series (parallel Values array per fund). Same data as StackedBarChart.Series.
        public IList<CapitalCallSeries> Series
        {
            get { return (IList<CapitalCallSeries>)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }

        // Quarter labels in chronological order, same list as StackedBarChart.QuarterLabels, so quarter count matches.
        public IList<string> QuarterLabels
        {
            get { return (IList<string>)GetValue(QuarterLabelsProperty); }
            set { SetValue(QuarterLabelsProperty, value); }
        }

        // First quarter index of each fiscal year group; the label is centered over the bars starting here.
        public IList<int> YearLabelIndices
        {
            get { return (IList<int>)GetValue(YearLabelIndicesProperty); }
            set { SetValue(YearLabelIndicesProperty, value); }
        }

        // Fiscal year tag text for each corresponding index in YearLabelIndices.
        public IList<string> YearLabels
        {
            get { return (IList<string>)GetValue(YearLabelsProperty); }
            set { SetValue(YearLabelsProperty, value); }
        }

        // Bars per year; must match StackedBarChart.BarsPerYear so year-label centering matches.
        public int BarsPerYear
        {
            get { return (int)GetValue(BarsPerYearProperty); }
            set { SetValue(BarsPerYearProperty, value); }
        }

        protected override void OnRender(DrawingContext dc)
        {
            double width = ActualWidth;
            double height = ActualHeight;
            if (width <= 0 || height <= 0) { return; }

            IList<int> yearLabelIndices = YearLabelIndices;
            IList<string> yearLabels = YearLabels;
            // Nothing is drawn, not even the separator ticks, when either year list is null or the
            // index list is empty.
            if (yearLabelIndices == null || yearLabels == null || yearLabelIndices.Count == 0) { return; }

            // Quarter segment math mirrors StackedBarChart column-for-column, driven by QuarterLabels.
            IList<string> qLabels = QuarterLabels;
            // An empty or null QuarterLabels falls back to 24 columns, the same fallback the chart
            // uses.
            int qCount = qLabels != null && qLabels.Count > 0 ? qLabels.Count : 24;
            double segWidth = width / qCount;
            // Clamped to at least 1 so the year count below never divides by zero.
            int bpy = Math.Max(1, BarsPerYear);

            Typeface typeface = new Typeface(new FontFamily("Segoe UI"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            SolidColorBrush textBrush = new SolidColorBrush(Color.FromRgb(0x7a, 0x82, 0x91));
            Pen tickPen = new Pen(textBrush, 1);
            tickPen.Freeze();

            int yearCount = qCount / bpy;
            // Same thinning as the chart. Example: 60 quarters at 4 per year is 15 years, so step
            // 2 puts ticks at years 2, 4, up to 14.
            int yearStep = yearCount <= 8 ? 1 : yearCount <= 15 ? 2 : yearCount <= 30 ? 5 : 10;
            for (int i = yearStep; i < yearCount; i += yearStep)
            {
                double sepX = i * bpy * segWidth;
                // Ticks run from the strip's top edge down 6 px, continuing the chart's bottom
                // ticks.
                dc.DrawLine(tickPen, new Point(sepX, 0), new Point(sepX, 6));
            }

            // Unpaired entries in the longer of the two lists are ignored.
            int count = Math.Min(yearLabelIndices.Count, yearLabels.Count);
            for (int i = 0; i < count; i++)
            {
                int startQ = yearLabelIndices[i];
                // Start indices outside the column range are skipped without drawing a label.
                if (startQ < 0 || startQ >= qCount) { continue; }

                double labelLeft = startQ * segWidth;
                // The label spans bpy columns from its start, cut at the strip's right edge.
                // Example: width 480, 24 columns of 20 px, bpy 4: startQ 20 centers at 440, while
                // startQ 22 spans 440 to 480 and centers at 460.
                double labelRight = Math.Min(width, (startQ + bpy) * segWidth);
                double labelCenter = (labelLeft + labelRight) / 2.0;

                FormattedText text = new FormattedText(
                    yearLabels[i] ?? string.Empty,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    typeface,
                    11,
                    textBrush);

                // The label is centered horizontally on its span, and its top sits at y = 0.
                dc.DrawText(text, new Point(labelCenter - (text.Width / 2.0), 0));
            }
        }
    }
}
