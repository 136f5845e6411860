using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static System.Environment;

namespace EvmeFen.WhatsNewInQuicken
{
    /// <summary>
    /// The What's New pages and their carousel: the offline pages (images) shown one by one, read
    /// from a local folder beside the other offline feature files, in name order.
    /// </summary>
    public static class UtilityWhatsNew
    {
        /// <summary>
        /// Colour of the carousel dot of the page shown (the view's own selected colour).
        /// </summary>
        public const string CarosolSelectedcolourCode = "#0052C9";

        /// <summary>
        /// Colour of the other carousel dots.
        /// </summary>
        public const string CarosolUnSelectedcolourCode = "#D8D8D8";

        private static string PagesFolder
        {
            get { return GetFolderPath(SpecialFolder.CommonApplicationData) + @"\Quicken\Inet\Common\LocalWeb\WhatsNew"; }
        }

        /// <summary>
        /// Full paths of the offline pages, in name order; empty when the folder is not there.
        /// </summary>
        public static List<string> PageLocations
        {
            get
            {
                if (!Directory.Exists(PagesFolder))
                {
                    return new List<string>();
                }

                return Directory.GetFiles(PagesFolder).OrderBy(path => path, StringComparer.OrdinalIgnoreCase).ToList();
            }
        }

        public static int NumberOfPages
        {
            get { return PageLocations.Count; }
        }

        /// <summary>
        /// True when there is at least one page to show.
        /// </summary>
        public static bool IsValidConfiguration()
        {
            return NumberOfPages > 0;
        }

        /// <summary>
        /// Tells the host to show this feature's What's New instead of its own: only when its pages are there.
        /// </summary>
        public static bool SwitchToFeatureWhatsNew()
        {
            return IsValidConfiguration();
        }
    }
}
