using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using EvmeFen.LifeHub.Models;
using EvmeFen.LifeHub.Providers;

namespace EvmeFen.LifeHub.Views
{
    /// <summary>Returns a LifeHubTagItem if the input tag matches the renderer's accept rule.</summary>
    public class TagSelectionConverter : IValueConverter
    {
        /// <summary>
        /// Returns the tag only when its folder flag matches the parameter ("Folder",
        /// case-insensitive, means folders; anything else means non-folders). The overview entry is
        /// always excluded.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var tag = value as LifeHubTagItem;
            if (tag == null || tag.Id == "__OVERVIEW__") return null;
            bool wantFolder = string.Equals(parameter as string, "Folder", StringComparison.OrdinalIgnoreCase);
            if (tag.IsFolder != wantFolder) return null;
            return tag;
        }
        /// <summary>
        /// A null target value is reported as DoNothing so the source is left unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value ?? Binding.DoNothing;
    }

    /// <summary>
    /// Turns an icon key into a DrawingImage.
    ///
    /// Resolution order:
    ///   1. Alias lookup against the downloaded icon catalog, also with a QLH_Icon_ prefix stripped.
    ///   2. Bare ResourceDictionary key.
    ///   3. The QLH_Icon_ prefix plus the upper-cased key on the RD.
    /// </summary>
    public class IconKeyToDrawingImageConverter : IValueConverter
    {
        private static ResourceDictionary _icons;
        /// <summary>
        /// Loaded lazily once and shared by all instances.
        /// </summary>
        private static ResourceDictionary Icons => _icons ?? (_icons = new ResourceDictionary {
                            Source = new Uri("/EvmeFen;component/LifeHub/Resources/LifeHubIcons.xaml",
                                             UriKind.Relative)});

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = value as string;
            if (string.IsNullOrEmpty(key)) return null;

            // 1) Downloaded catalog alias.
            var fromCatalog = LifeHubConfigService.GetIcon(key);
            if (fromCatalog != null) return fromCatalog;

            // If the alias is not in the catalog, strip the QLH_Icon_ prefix and retry as an alias.
            if (key.StartsWith("QLH_Icon_", StringComparison.OrdinalIgnoreCase))
            {
                // For example "QLH_Icon_home" is retried as the alias "home".
                var alias = key.Substring("QLH_Icon_".Length);
                fromCatalog = LifeHubConfigService.GetIcon(alias);
                if (fromCatalog != null) return fromCatalog;
            }

            // 2) Bare RD key.
            if (Icons.Contains(key)) return Icons[key] as DrawingImage;
            // 3) With QLH_Icon_ prefix.
            var prefixed = "QLH_Icon_" + key.ToUpperInvariant();
            // The key is upper-cased only for this lookup, so "home" checks "QLH_Icon_HOME"; the
            // bare lookup above is exact.
            if (Icons.Contains(prefixed)) return Icons[prefixed] as DrawingImage;
            return null;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class SectionLabelVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Hides the label when the value is null, empty or not a string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => string.IsNullOrEmpty(value as string) ? Visibility.Collapsed : Visibility.Visible;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class HexColorToBrushConverter : IValueConverter
    {
        /// <summary>
        /// Used for blank input and any value that fails to parse.
        /// </summary>
        static readonly SolidColorBrush FallbackBrush = new SolidColorBrush(Color.FromRgb(0x9A, 0xAA, 0xB8));

        // LifeHub D1–D12 palette (used when the API returns index 0–11)
        static readonly string[] FolderPalette = {
            "#471cff", "#7ae7fb", "#3cc572", "#ff8e5e", "#e8d22b", "#6e59d4",
            "#ff5a43", "#c24fd4", "#accc4d", "#eb0130", "#1e6dab", "#617179"
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var raw = value as string;
            if (string.IsNullOrWhiteSpace(raw)) return FallbackBrush;

            // API may return the D-palette as an index (0–11).
            if (int.TryParse(raw, out int pi) && pi >= 0 && pi < FolderPalette.Length)
            {
                // A numeric string in range, such as "2", picks palette entry 2, "#3cc572";
                // out-of-range numbers fall through to the other formats.
                try { return new SolidColorBrush((Color)ColorConverter.ConvertFromString(FolderPalette[pi])); }
                catch { return FallbackBrush; }
            }

            // Handle rgba(r, g, b[, a]) format — extract RGB and ignore alpha.
            var rgbaMatch = Regex.Match(raw, @"rgba?\(\s*(\d+)\s*,\s*(\d+)\s*,\s*(\d+)");
            if (rgbaMatch.Success)
            {
                // Values above 255 make byte.Parse throw here, and this parse has no fallback.
                byte r = byte.Parse(rgbaMatch.Groups[1].Value);
                byte g = byte.Parse(rgbaMatch.Groups[2].Value);
                byte b = byte.Parse(rgbaMatch.Groups[3].Value);
                return new SolidColorBrush(Color.FromRgb(r, g, b));
            }

            // A bare hex like "ff8e5e" gets a leading # added before parsing.
            var hex = raw.StartsWith("#") ? raw : "#" + raw;
            try { return new SolidColorBrush((Color)ColorConverter.ConvertFromString(hex)); }
            catch { return FallbackBrush; }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
