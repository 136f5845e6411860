/*
 * Lightweight element that draws a list of doubles as a single line across its full size. Values
 * is registered with AffectsRender, so assigning a new list repaints the control. OnRender scales
 * the points between the minimum and maximum and strokes them with one frozen pen created in the
 * static constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace EvmeFen.EntityDashboard.View.Cards
{
    public class SparklineControl: FrameworkElement
    {
        public static readonly DependencyProperty ValuesProperty =
            DependencyProperty.Register(
                nameof(Values),
                typeof(IList<double>),
                typeof(SparklineControl),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public IList<double> Values
        {
            get => (IList<double>)GetValue(ValuesProperty);
            set => SetValue(ValuesProperty, value);
        }

        /// <summary>
        /// The pen is frozen once and shared by every instance, so rendering never creates a new
        /// pen.
        /// </summary>
        private static readonly Pen s_pen;
        static SparklineControl()
        {
            var brush = new SolidColorBrush(Color.FromRgb(0x5A, 0x62, 0x72));
            brush.Freeze();
            s_pen = new Pen(brush, 1.0);
            s_pen.Freeze();
        }

        protected override void OnRender(DrawingContext dc)
        {
            var vals = Values;
            // A line needs at least two points, so a null, empty or single-value list draws
            // nothing.
            if (vals == null || vals.Count < 2)
                return;

            double w = ActualWidth;
            double h = ActualHeight;
            if (w < 2.0 || h < 2.0)
                return;

            double lo = vals[0], hi = vals[0];
            foreach (double v in vals)
            {
                if (v < lo) lo = v;
                if (v > hi) hi = v;
            }

            double range = hi - lo;
            // Flat data would divide by zero here. With a range of 1, every point maps to the
            // bottom edge.
            if (range == 0.0)
                range = 1.0;

            // Example: a width of 100 with 5 values gives a step of 25, with x at 0, 25, 50, 75
            // and 100.
            double step = w / (vals.Count - 1);
            StreamGeometry geo = new StreamGeometry();
            using (StreamGeometryContext ctx = geo.Open())
            {
                for (int i = 0; i < vals.Count; i++)
                {
                    double x = i * step;
                    // Maps lo to h-1 and hi to 1, keeping a one-pixel margin. For h=20, lo gives
                    // 19 and hi gives 1.
                    double y = h - ((vals[i] - lo) / range) * (h - 2.0) - 1.0;
                    y = Math.Max(0.0, Math.Min(h, y));

                    if (i == 0)
                    {
                        ctx.BeginFigure(new Point(x, y), false, false);
                    }
                    else
                    {
                        ctx.LineTo(new Point(x, y), true, false);
                    }
                }
            }
            geo.Freeze();
            dc.DrawGeometry(null, s_pen, geo);
        }
    }
}
