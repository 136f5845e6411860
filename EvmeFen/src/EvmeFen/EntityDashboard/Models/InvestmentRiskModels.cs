/*
 * Data for the asset allocation bars and for the capital call and distribution series charts. The
 * legend tooltips format amounts as whole-unit currency in the current culture and show a null
 * Name as empty.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media;

namespace EvmeFen.EntityDashboard.Models
{
	public class AssetClassSegment
	{
		public int ClassId { get; set; }
		public string ClassName { get; set; }
		public double Percentage { get; set; }
	}

	public class AssetAllocationBar
	{
		public string Label { get; set; }
		public List<AssetClassSegment> Segments { get; set; } = new List<AssetClassSegment>();
		public bool IsGroup { get; set; }
		public bool IsTotal { get; set; }
	}

	public class CapitalCallSeries
	{
		public string Name { get; set; }
		public int SeriesIdx { get; set; }
		public double[] Values { get; set; }
		public Brush Brush { get; set; }
		public double UncalledAmount { get; set; }

		public string LegendTooltip =>
			string.Format(CultureInfo.CurrentCulture, "{0} - {1:C0} uncalled", Name ?? string.Empty, UncalledAmount);
	}

	public class DistributionSeries
	{
		public string Name { get; set; }
		public int SeriesIdx { get; set; }
		public double[] Values { get; set; }
		public Brush Brush { get; set; }
		public double LtdAmount { get; set; }

		public string LegendTooltip =>
			string.Format(CultureInfo.CurrentCulture, "{0} - {1:C0} life-to-date", Name ?? string.Empty, LtdAmount);
	}
}
