using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using EvmeFen.EntityDashboard.Models;

namespace EvmeFen.EntityDashboard.View.Cards
{
    // Sits in a column to the left of StackedBarChart and draws the distribution Y axis labels right-aligned, using the same tick step as the chart gridlines.
    public class YAxisStrip : FrameworkElement
    {
        public static readonly DependencyProperty SeriesProperty =
            DependencyProperty.Register(nameof(Series), typeof(IList<CapitalCallSeries>), typeof(YAxisStrip),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty UncalledCommitmentProperty =
            DependencyProperty.Register(nameof(UncalledCommitment), typeof(double[]), typeof(YAxisStrip),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty AmountsInThousandsProperty =
            DependencyProperty.Register(nameof(AmountsInThousands), typeof(bool), typeof(YAxisStrip),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty CurrencySymbolProperty =
            DependencyProperty.Register(nameof(CurrencySymbol), typeof(string), typeof(YAxisStrip),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

        // Capital calls series (parallel Values array per fund). Same data as StackedBarChart.Series.
        public IList<CapitalCallSeries> Series
        {
            get { return (IList<CapitalCallSeries>)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }

        // Same uncalled commitment series as StackedBarChart.UncalledCommitment.
        public double[] UncalledCommitment
        {
            get { return (double[])GetValue(UncalledCommitmentProperty); }
            set { SetValue(UncalledCommitmentProperty, value); }
        }

        // When true, tick labels are shown in thousands.
        public bool AmountsInThousands
        {
            get { return (bool)GetValue(AmountsInThousandsProperty); }
            set { SetValue(AmountsInThousandsProperty, value); }
        }

        public string CurrencySymbol
        {
            get { return (string)GetValue(CurrencySymbolProperty); }
            set { SetValue(CurrencySymbolProperty, value); }
        }

        // Format a raw tick value. Honors the AmountsInThousands toggle and the currency symbol.
        private string FormatTick(double v)
        {
            // Falls back to a dollar sign when no symbol is set.
            string sym = string.IsNullOrEmpty(CurrencySymbol) ? "$" : CurrencySymbol;
            if (AmountsInThousands)
            {
                // Example: 250,000 in thousands mode shows as sym + "250", with no K suffix.
                double k = v / 1000.0;
                return sym + string.Format(CultureInfo.CurrentCulture, "{0:N0}", k);
            }
            // Example: 2,500,000 shows as "$2.5M", 40,000 as "$40K".
            if (v >= 1000000.0)
            {
                return sym + string.Format(CultureInfo.CurrentCulture, "{0:0.#}M", v / 1000000.0);
            }
            if (v >= 1000.0)
            {
                return sym + string.Format(CultureInfo.CurrentCulture, "{0:0}K", v / 1000.0);
            }
            return sym + string.Format(CultureInfo.CurrentCulture, "{0:0}", v);
        }

        protected override void OnRender(DrawingContext dc)
        {
            double width = ActualWidth;
            double height = ActualHeight;
            if (width <= 0 || height <= 0) { return; }

            IList<CapitalCallSeries> s = Series;
            // Same quarter-count rule as StackedBarChart, including the 24 fallback, so both
            // compute the same nice max and step.
            int quarterCount = (s != null && s.Count > 0 && s[0].Values != null) ? s[0].Values.Length : 24;
            double maxValue = StackedBarChart.NiceMaxForData(Series, UncalledCommitment, quarterCount);
            double niceStep = StackedBarChart.NiceStepForData(Series, UncalledCommitment, quarterCount);
            if (maxValue <= 0 || niceStep <= 0) { return; }

            const double topPadding = 4;
            double usableHeight = Math.Max(0, height - topPadding);

            Typeface typeface = new Typeface(new FontFamily("Segoe UI"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            SolidColorBrush textBrush = new SolidColorBrush(Color.FromRgb(0x7a, 0x82, 0x91));
            Pen tickPen = new Pen(new SolidColorBrush(Color.FromRgb(0xde, 0xe2, 0xe7)), 1);
            tickPen.Freeze();

            // Rounding absorbs floating-point error in maxValue / niceStep; the label loop runs
            // 0..steps inclusive, so the baseline gets a label too.
            int steps = (int)Math.Round(maxValue / niceStep);
            if (steps <= 0) { steps = 1; }
            for (int i = 0; i <= steps; i++)
            {
                double value = i * niceStep;
                double frac = value / maxValue;
                // Uses the same topPadding and usableHeight as the chart, which keeps labels level
                // with gridlines when both controls share a height.
                double y = height - (frac * usableHeight);

                FormattedText label = new FormattedText(
                    FormatTick(value),
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    typeface,
                    11,
                    textBrush);

                // Right-align the label and vertical-center it on the gridline; clamp to the left edge so the top tick stays on-strip.
                double x = width - label.Width - 6;
                if (x < 0) { x = 0; }
                dc.DrawText(label, new Point(x, y - (label.Height / 2.0)));

                // Small tick mark at the strip's right edge, continuing the chart gridline a few pixels into the label gutter.
                dc.DrawLine(tickPen, new Point(width - 4, y), new Point(width, y));
            }
        }
    }
}
