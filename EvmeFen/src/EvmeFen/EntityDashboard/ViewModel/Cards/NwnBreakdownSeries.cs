/*
 * Plain data holders for named, colored series whose values are stored per integer year in
 * dictionaries.
 */
using System.Collections.Generic;
using System.Windows.Media;
namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    public class NwnBreakdownSeries
    {
        public string Name { get; set; }
        public Color SeriesColor { get; set; }
        public Dictionary<int, double> YearFractions { get; set; }
    }

    public class NwnBreakdownChangeSeries
    {
        public string Name { get; set; }
        public Color SeriesColor { get; set; }
        public Dictionary<int, double> YearDeltaDollars { get; set; }
        /// <summary>
        /// Kept beside the dollar map and set separately, so a year may appear in one dictionary
        /// but not the other.
        /// </summary>
        public Dictionary<int, double> YearDeltaNominal { get; set; }
        public bool IsSecurityRelated { get; set; }
    }
}
