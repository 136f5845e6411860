using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;

namespace EvmeFen.Common.Utility
{
    /// <summary>
    /// Draws a line-icon SVG (path, line, polyline, polygon, circle, ellipse and rect elements)
    /// as a WPF image, every shape stroked with the given pen; the viewBox (else width and height)
    /// gives the image's bounds. Unreadable SVG gives null.
    /// </summary>
    public static class SimpleSvgRenderer
    {
        public static DrawingImage RenderAsIcon(string svgXml, Pen pen)
        {
            if (string.IsNullOrWhiteSpace(svgXml))
                return null;

            try
            {
                var root = XElement.Parse(svgXml);
                var group = new DrawingGroup();

                var bounds = ReadBounds(root);
                if (bounds.HasValue)
                {
                    // A transparent frame keeps the icon's own padding when the image is scaled.
                    group.Children.Add(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(bounds.Value)));
                }

                foreach (var element in root.Descendants())
                {
                    var geometry = ToGeometry(element);
                    if (geometry != null)
                        group.Children.Add(new GeometryDrawing(null, pen, geometry));
                }

                if (group.Children.Count == 0)
                    return null;

                var image = new DrawingImage(group);
                image.Freeze();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Rect? ReadBounds(XElement root)
        {
            var viewBox = (string)root.Attribute("viewBox");
            if (!string.IsNullOrWhiteSpace(viewBox))
            {
                var v = viewBox.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Number).ToArray();
                if (v.Length == 4)
                    return new Rect(v[0], v[1], v[2], v[3]);
            }

            var width = (string)root.Attribute("width");
            var height = (string)root.Attribute("height");
            if (width != null && height != null)
                return new Rect(0, 0, Number(width.Replace("px", "")), Number(height.Replace("px", "")));
            return null;
        }

        private static Geometry ToGeometry(XElement element)
        {
            switch (element.Name.LocalName)
            {
                case "path":
                    var data = (string)element.Attribute("d");
                    return string.IsNullOrWhiteSpace(data) ? null : Geometry.Parse(data);
                case "line":
                    return new LineGeometry(new Point(Attr(element, "x1"), Attr(element, "y1")), new Point(Attr(element, "x2"), Attr(element, "y2")));
                case "polyline":
                case "polygon":
                    var points = (string)element.Attribute("points");
                    if (string.IsNullOrWhiteSpace(points))
                        return null;
                    var closing = element.Name.LocalName == "polygon" ? " Z" : string.Empty;
                    return Geometry.Parse("M " + points.Trim() + closing);
                case "circle":
                    var r = Attr(element, "r");
                    return new EllipseGeometry(new Point(Attr(element, "cx"), Attr(element, "cy")), r, r);
                case "ellipse":
                    return new EllipseGeometry(new Point(Attr(element, "cx"), Attr(element, "cy")), Attr(element, "rx"), Attr(element, "ry"));
                case "rect":
                    return new RectangleGeometry(new Rect(Attr(element, "x"), Attr(element, "y"), Attr(element, "width"), Attr(element, "height")), Attr(element, "rx"), Attr(element, "ry"));
            }
            return null;
        }

        private static double Attr(XElement element, string name)
        {
            var value = (string)element.Attribute(name);
            return value == null ? 0.0 : Number(value);
        }

        private static double Number(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
