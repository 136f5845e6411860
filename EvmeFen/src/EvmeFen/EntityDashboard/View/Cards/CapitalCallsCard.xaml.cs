/*
 * Code-behind for a capital-calls card that reports scroll and menu use to Mixpanel and gives
 * chart series their colours. Series names are split into a family and a trailing number, either
 * decimal or Roman. Each family, in order of first appearance, gets one hue from a fixed table.
 * Within a family, members are shaded from light to dark by ascending number through an HSL-to-RGB
 * conversion, and each gets a frozen SolidColorBrush. A DistributionSeries overload reuses the
 * same logic by copying values into temporary CapitalCallSeries objects.
 */
using EvmeFen.EntityDashboard.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvmeFen.EntityDashboard.View.Cards;

public partial class CapitalCallsCard : UserControl
{
	public CapitalCallsCard()
	{
		InitializeComponent();
		// Registering for the routed ScrollChanged event catches scrolling from any ScrollViewer
		// inside the card, not only one named here.
		AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnScrollChanged));
		// The chart is looked up on Loaded because template-generated children are not yet in the
		// visual tree while the constructor runs.
		Loaded += delegate
		{
			if (FindVisualChild<StackedBarChart>(this) is StackedBarChart stackedBarChart)
			{
				stackedBarChart.TrackingComponent = "CapitalCallsCard";
			}
		};
	}

	private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
	{
		// ScrollChanged also fires when only the extent or viewport changes, so an event is
		// tracked only when the offset actually moved.
		if (e.VerticalChange != 0.0 || e.HorizontalChange != 0.0)
		{
			CfeMixpanel.Track("InvestmentPartnershipsSubtab", "CapitalCallsCard", "scroll", null);
		}
	}

	private void GearButton_Click(object sender, RoutedEventArgs e)
	{
		Button button = (Button)sender;
		if (button.ContextMenu != null)
		{
			button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
			button.ContextMenu.PlacementTarget = button;
			button.ContextMenu.IsOpen = true;
			CfeMixpanel.Track("InvestmentPartnershipsSubtab", "CapitalCallsCard", "dotMenu", "open");
		}
	}

	/// <summary>
	/// Searches depth-first, checking each child before its descendants, and returns the first
	/// match or null when the subtree has none.
	/// </summary>
	private static T? FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
	{
		int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
		for (int i = 0; i < childrenCount; i++)
		{
			DependencyObject child = VisualTreeHelper.GetChild(parent, i);
			if (child is T result)
			{
				return result;
			}
			T? found = FindVisualChild<T>(child);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Copies each series into a CapitalCallSeries at the same index, colours those, then copies
	/// Brush back by index, so both lists must stay in the same order.
	/// </summary>
	internal static void AssignBrushes(IList<DistributionSeries> series)
	{
		if (series == null || series.Count == 0)
		{
			return;
		}
		List<CapitalCallSeries> capitalCallSeries = new List<CapitalCallSeries>(series.Count);
		for (int i = 0; i < series.Count; i++)
		{
			capitalCallSeries.Add(new CapitalCallSeries
			{
				Name = series[i].Name,
				SeriesIdx = series[i].SeriesIdx
			});
		}
		AssignBrushes(capitalCallSeries);
		for (int j = 0; j < series.Count; j++)
		{
			series[j].Brush = capitalCallSeries[j].Brush;
		}
	}

	internal static void AssignBrushes(IList<CapitalCallSeries> series)
	{
		if (series == null || series.Count == 0)
		{
			return;
		}
		List<Tuple<string, int, int>> parsed = new List<Tuple<string, int, int>>(series.Count);
		for (int i = 0; i < series.Count; i++)
		{
			ParseFamilyAndNumber(series[i].Name, out var family, out var number);
			parsed.Add(Tuple.Create(family, number, i));
		}
		// Grouping ignores case, so "Fund II" and "fund III" share a family, and familyOrder fixes
		// each family's hue by its first appearance.
		Dictionary<string, List<Tuple<string, int, int>>> families = new Dictionary<string, List<Tuple<string, int, int>>>(StringComparer.OrdinalIgnoreCase);
		List<string> familyOrder = new List<string>();
		foreach (Tuple<string, int, int> item in parsed)
		{
			if (!families.TryGetValue(item.Item1, out var members))
			{
				members = (families[item.Item1] = new List<Tuple<string, int, int>>());
				familyOrder.Add(item.Item1);
			}
			members.Add(item);
		}
		// Hues are in degrees and are divided by 360 below; an eleventh family wraps round to the
		// first hue through j % 10.
		double[] familyHues = new double[10] { 210.0, 140.0, 30.0, 270.0, 0.0, 180.0, 50.0, 310.0, 20.0, 230.0 };
		for (int j = 0; j < familyOrder.Count; j++)
		{
			List<Tuple<string, int, int>> members = families[familyOrder[j]];
			// List.Sort is not stable, so members with equal numbers, such as several unnumbered
			// names, have no fixed relative order.
			members.Sort((Tuple<string, int, int> a, Tuple<string, int, int> b) => a.Item2.CompareTo(b.Item2));
			int count = members.Count;
			double lightest;
			double darkest;
			// Larger families get a wider lightness range so their shades stay distinct, e.g. 3
			// members use 0.7 to 0.38, giving 0.7, 0.54 and 0.38.
			if (count == 1)
			{
				lightest = (darkest = 0.55);
			}
			else if (count == 2)
			{
				lightest = 0.65;
				darkest = 0.42;
			}
			else if (count <= 4)
			{
				lightest = 0.7;
				darkest = 0.38;
			}
			else if (count <= 7)
			{
				lightest = 0.75;
				darkest = 0.34;
			}
			else
			{
				lightest = 0.78;
				darkest = 0.3;
			}
			double hue = familyHues[j % familyHues.Length] / 360.0;
			for (int k = 0; k < count; k++)
			{
				// The lowest-numbered member gets position 0 and therefore the lightest shade,
				// while a single member sits at 0.55.
				double position = ((count <= 1) ? 0.0 : ((double)k / (count - 1)));
				double l = lightest - position * (lightest - darkest);
				Color color = HslToRgb(hue, 0.6, l);
				int seriesIndex = members[k].Item3;
				SolidColorBrush solidColorBrush = new SolidColorBrush(color);
				// A frozen brush is immutable and can be shared across threads.
				solidColorBrush.Freeze();
				series[seriesIndex].Brush = solidColorBrush;
			}
		}
	}

	/// <summary>
	/// Examples: "Fund III" gives family "Fund" and number 3, "Fund 2" gives "Fund" and 2, "Fund
	/// 2020" gives "Fund 2020" and 0, and a null name gives an empty family and 0.
	/// </summary>
	private static void ParseFamilyAndNumber(string? name, out string family, out int number)
	{
		family = name ?? string.Empty;
		number = 0;
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		string trimmed = name.TrimEnd();
		if (trimmed.Length == 0)
		{
			family = string.Empty;
			return;
		}
		int suffixStart = trimmed.Length;
		// Scans back over the trailing run of letters and digits, so "Fund IV" yields the suffix
		// "IV".
		while (suffixStart > 0 && char.IsLetterOrDigit(trimmed[suffixStart - 1]))
		{
			suffixStart--;
		}
		int suffixNumber = ParseSuffixNumber(trimmed.Substring(suffixStart));
		if (suffixNumber > 0)
		{
			family = trimmed.Substring(0, suffixStart).TrimEnd();
			number = suffixNumber;
			// When the whole name is the suffix, as with "III", the name is kept as the family and
			// no number is taken.
			if (family.Length == 0)
			{
				family = trimmed;
				number = 0;
			}
		}
		else
		{
			family = trimmed;
			number = 0;
		}
	}

	/// <summary>
	/// Returns decimal values from 1 to 999, otherwise the Roman value, and 0 when neither applies.
	/// </summary>
	private static int ParseSuffixNumber(string suffix)
	{
		if (string.IsNullOrEmpty(suffix))
		{
			return 0;
		}
		int result = 0;
		if (int.TryParse(suffix, out result) && result > 0 && result < 1000)
		{
			return result;
		}
		return ParseRoman(suffix);
	}

	private static int ParseRoman(string s)
	{
		if (string.IsNullOrEmpty(s))
		{
			return 0;
		}
		string upper = s.ToUpperInvariant();
		for (int i = 0; i < upper.Length; i++)
		{
			if ("IVXLCDM".IndexOf(upper[i]) < 0)
			{
				return 0;
			}
		}
		int total = 0;
		int previous = 0;
		// Reads right to left and subtracts any letter smaller than the one after it, so "IV"
		// gives 5 and then 5 - 1 = 4.
		for (int i = upper.Length - 1; i >= 0; i--)
		{
			int value = RomanCharValue(upper[i]);
			if (value < previous)
			{
				total -= value;
			}
			else
			{
				total += value;
			}
			previous = value;
		}
		if (total <= 0 || total >= 1000)
		{
			return 0;
		}
		return total;
	}

	private static int RomanCharValue(char c)
	{
		switch (c)
		{
		case 'I':
			return 1;
		case 'V':
			return 5;
		case 'X':
			return 10;
		case 'L':
			return 50;
		case 'C':
			return 100;
		case 'D':
			return 500;
		case 'M':
			return 1000;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Implements the standard HSL-to-RGB conversion, with h, s and l each from 0 to 1, and returns
	/// an opaque colour; a saturation of 0 gives grey.
	/// </summary>
	private static Color HslToRgb(double h, double s, double l)
	{
		double r;
		double g;
		double b;
		if (s == 0.0)
		{
			b = (g = (r = l));
		}
		else
		{
			double q = ((l < 0.5) ? (l * (1.0 + s)) : (l + s - l * s));
			double p = 2.0 * l - q;
			r = HueToRgb(p, q, h + 0.3333333333333333);
			g = HueToRgb(p, q, h);
			b = HueToRgb(p, q, h - 0.3333333333333333);
		}
		return Color.FromRgb((byte)Math.Round(r * 255.0), (byte)Math.Round(g * 255.0), (byte)Math.Round(b * 255.0));
	}

	/// <summary>
	/// Wraps t into 0 to 1 and returns one channel of the piecewise-linear hue ramp between p and
	/// q.
	/// </summary>
	private static double HueToRgb(double p, double q, double t)
	{
		if (t < 0.0)
		{
			t += 1.0;
		}
		if (t > 1.0)
		{
			t -= 1.0;
		}
		if (t < 0.16666666666666666)
		{
			return p + (q - p) * 6.0 * t;
		}
		if (t < 0.5)
		{
			return q;
		}
		if (t < 0.6666666666666666)
		{
			return p + (q - p) * (0.6666666666666666 - t) * 6.0;
		}
		return p;
	}
}
