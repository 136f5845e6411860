using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using EvmeFen.EntityDashboard.Models;
using EvmeFen.EntityDashboard.ViewModel;

namespace EvmeFen.EntityDashboard.View
{
    /// <summary>
    /// Funds flow diagram drawn from its view model: the sources of funds on the left, the uses of
    /// funds on the right, the entity bubbles (sized by end net worth) in the middle and the
    /// displayed transfers between them. Redraws whenever the model raises DiagramChanged.
    /// </summary>
    public class FundsFlowChart : FrameworkElement
    {
        private const double BlockWidth = 150, Gap = 6, Pad = 8;
        private static readonly Typeface s_face = new Typeface("Segoe UI");
        private FundsFlowViewModel _model;

        public FundsFlowViewModel Model
        {
            get { return _model; }
            set
            {
                if (_model != null) _model.DiagramChanged -= OnDiagramChanged;
                _model = value;
                if (_model != null) _model.DiagramChanged += OnDiagramChanged;
                InvalidateVisual();
            }
        }

        private void OnDiagramChanged(object sender, EventArgs e)
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            double w = ActualWidth, h = ActualHeight;
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, w, h));
            if (_model == null || !_model.IsDataPresent || w <= 2 * BlockWidth || h <= 2 * Pad)
                return;

            LayoutBlocks(_model.Sources.Where(b => !b.IsZero).ToList(), Pad, h);
            LayoutBlocks(_model.Uses.Where(b => !b.IsZero).ToList(), w - Pad - BlockWidth, h);
            foreach (var b in _model.Sources.Concat(_model.Uses).Where(b => !b.IsZero))
            {
                dc.DrawRectangle(b.IsSource ? Brushes.LightSteelBlue : Brushes.Wheat, new Pen(Brushes.Gray, 1), new Rect(b.X, b.Y, b.W, b.H));
                DrawText(dc, b.Name + "  " + _model.FormatAmount(b.Amount), b.X + 3, b.Y + 1, 11, BlockWidth - 6);
            }

            // Entity bubbles share the middle column; the largest net worth gets the largest radius.
            var entities = _model.Entities.ToList();
            double midLeft = Pad + BlockWidth + 40, midWidth = w - 2 * (Pad + BlockWidth + 40);
            double maxNw = entities.Count == 0 ? 0 : entities.Max(e => Math.Abs(e.EndNW));
            double maxR = Math.Max(8, Math.Min(midWidth / Math.Max(1, entities.Count) / 2 - Gap, h / 3));
            var byIndex = new Dictionary<int, FundsFlowEntity>();
            for (int i = 0; i < entities.Count; i++)
            {
                var e = entities[i];
                e.R = maxNw > 0 ? Math.Max(6, maxR * Math.Sqrt(Math.Abs(e.EndNW) / maxNw)) : 6;
                e.Cx = midLeft + midWidth * (i + 0.5) / entities.Count;
                e.Cy = h / 2;
                byIndex[e.Index] = e;
            }

            foreach (var t in _model.DisplayTransfers)
            {
                FundsFlowEntity from, to;
                if (!byIndex.TryGetValue(t.FromIndex, out from) || !byIndex.TryGetValue(t.ToIndex, out to) || from == to)
                    continue;
                double thickness = maxNw > 0 ? Math.Max(1, Math.Min(maxR, maxR * t.Amount / maxNw)) : 1;
                // Flows arc above the bubbles from left to right and below them from right to left.
                double lift = (from.Cx < to.Cx ? -1 : 1) * (Math.Max(from.R, to.R) + 20);
                var geo = new StreamGeometry();
                using (var ctx = geo.Open())
                {
                    ctx.BeginFigure(new Point(from.Cx, from.Cy), false, false);
                    ctx.QuadraticBezierTo(new Point((from.Cx + to.Cx) / 2, from.Cy + lift), new Point(to.Cx, to.Cy), true, true);
                }
                dc.DrawGeometry(null, new Pen(new SolidColorBrush(Color.FromArgb(110, 70, 130, 180)), thickness), geo);
                if (_model.ShowFlowLabels)
                    DrawText(dc, _model.FormatAmount(t.Amount), (from.Cx + to.Cx) / 2 - 20, from.Cy + lift / 2 - 7, 10, 80);
            }

            foreach (var e in entities)
            {
                dc.DrawEllipse(e.IsDebt ? Brushes.MistyRose : Brushes.Honeydew, new Pen(Brushes.SeaGreen, 1.5), new Point(e.Cx, e.Cy), e.R, e.R);
                DrawText(dc, e.Name, e.Cx - e.R, e.Cy + e.R + 2, 11, Math.Max(60, 2 * e.R));
                DrawText(dc, _model.FormatAmount(e.EndNW), e.Cx - e.R, e.Cy + e.R + 16, 10, Math.Max(60, 2 * e.R));
            }
        }

        /// <summary>Stacks the blocks in one column, each as tall as its share of the column's total.</summary>
        private static void LayoutBlocks(List<FundsFlowBlock> blocks, double x, double h)
        {
            double total = blocks.Sum(b => Math.Abs(b.Amount));
            double avail = h - 2 * Pad - Gap * Math.Max(0, blocks.Count - 1);
            double y = Pad;
            foreach (var b in blocks)
            {
                b.X = x;
                b.W = BlockWidth;
                b.H = total > 0 ? Math.Max(14, avail * Math.Abs(b.Amount) / total) : 14;
                b.Y = y;
                y += b.H + Gap;
            }
        }

        private void DrawText(DrawingContext dc, string text, double x, double y, double size, double maxWidth)
        {
            var ft = new FormattedText(text ?? "", CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, s_face, size, Brushes.Black,
                VisualTreeHelper.GetDpi(this).PixelsPerDip) { MaxTextWidth = Math.Max(1, maxWidth), MaxLineCount = 1, Trimming = TextTrimming.CharacterEllipsis };
            dc.DrawText(ft, new Point(x, y));
        }
    }
}
