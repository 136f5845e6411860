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
		AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnScrollChanged));
		// The chart exists only after the template is applied, so tracking is tagged on Loaded
		// rather than in the constructor.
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
	/// Depth-first search that returns the first match, so with several charts only the first one
	/// found is tagged.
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
			T? val = FindVisualChild<T>(child);
			if (val != null)
			{
				return val;
			}
		}
		return null;
	}

	/// <summary>
	/// Maps each series to a temporary CapitalCallSeries to reuse the colouring, then copies
	/// brushes back by index; order must match.
	/// </summary>
	internal static void AssignBrushes(IList<DistributionSeries> series)
	{
		if (series == null || series.Count == 0)
		{
			return;
		}
		List<CapitalCallSeries> list = new List<CapitalCallSeries>(series.Count);
		for (int i = 0; i < series.Count; i++)
		{
			list.Add(new CapitalCallSeries
			{
				Name = series[i].Name,
				SeriesIdx = series[i].SeriesIdx
			});
		}
		AssignBrushes((IList<CapitalCallSeries>)list);
		for (int j = 0; j < series.Count; j++)
		{
			series[j].Brush = list[j].Brush;
		}
	}

	internal static void AssignBrushes(IList<CapitalCallSeries> series)
	{
		if (series == null || series.Count == 0)
		{
			return;
		}
		List<Tuple<string, int, int>> list = new List<Tuple<string, int, int>>(series.Count);
		for (int i = 0; i < series.Count; i++)
		{
			// Splits names like "Fund III" or "Fund 2" into family "Fund" and number 3 or 2;
			// families compare case-insensitively.
			ParseFamilyAndNumber(series[i].Name, out var family, out var num);
			list.Add(Tuple.Create(family, num, i));
		}
		Dictionary<string, List<Tuple<string, int, int>>> dictionary = new Dictionary<string, List<Tuple<string, int, int>>>(StringComparer.OrdinalIgnoreCase);
		List<string> list2 = new List<string>();
		foreach (Tuple<string, int, int> item in list)
		{
			if (!dictionary.TryGetValue(item.Item1, out var value))
			{
				value = (dictionary[item.Item1] = new List<Tuple<string, int, int>>());
				// Records families in first-seen order, so hue assignment follows input order.
				list2.Add(item.Item1);
			}
			value.Add(item);
		}
		// Hue in degrees per family, cycling after ten families.
		double[] array = new double[10] { 210.0, 140.0, 30.0, 270.0, 0.0, 180.0, 50.0, 310.0, 20.0, 230.0 };
		for (int j = 0; j < list2.Count; j++)
		{
			List<Tuple<string, int, int>> list3 = dictionary[list2[j]];
			// Within a family, members go from lightest to darkest by parsed number; unnumbered
			// members (0) come first.
			list3.Sort((Tuple<string, int, int> a, Tuple<string, int, int> b) => a.Item2.CompareTo(b.Item2));
			int count = list3.Count;
			double num2;
			double num3;
			// Lightness runs from the first value to the second; larger families get a wider
			// range. Example: three members use 0.70, 0.54, 0.38.
			if (count == 1)
			{
				num2 = (num3 = 0.55);
			}
			else if (count == 2)
			{
				num2 = 0.65;
				num3 = 0.42;
			}
			else if (count <= 4)
			{
				num2 = 0.7;
				num3 = 0.38;
			}
			else if (count <= 7)
			{
				num2 = 0.75;
				num3 = 0.34;
			}
			else
			{
				num2 = 0.78;
				num3 = 0.3;
			}
			double num4 = array[j % array.Length] / 360.0;
			for (int k = 0; k < count; k++)
			{
				double num5 = ((count <= 1) ? 0.0 : ((double)k / (double)(count - 1)));
				double l = num2 - num5 * (num2 - num3);
				Color color = HslToRgb(num4, 0.6, l);
				int item2 = list3[k].Item3;
				SolidColorBrush solidColorBrush = new SolidColorBrush(color);
				solidColorBrush.Freeze();
				series[item2].Brush = solidColorBrush;
			}
		}
	}

	private static void ParseFamilyAndNumber(string? name, out string family, out int num)
	{
		family = name ?? string.Empty;
		num = 0;
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		string text = name.TrimEnd(Array.Empty<char>());
		if (text.Length == 0)
		{
			family = string.Empty;
			return;
		}
		int num2 = text.Length;
		// The suffix is the trailing run of letters or digits after the last space or symbol.
		while (num2 > 0 && char.IsLetterOrDigit(text[num2 - 1]))
		{
			num2--;
		}
		int num3 = ParseSuffixNumber(text.Substring(num2));
		if (num3 > 0)
		{
			family = text.Substring(0, num2).TrimEnd(Array.Empty<char>());
			num = num3;
			if (family.Length == 0)
			{
				// A name that is only a number or numeral keeps the whole name as its family with
				// number 0.
				family = text;
				num = 0;
			}
		}
		else
		{
			family = text;
			num = 0;
		}
	}

	private static int ParseSuffixNumber(string suffix)
	{
		if (string.IsNullOrEmpty(suffix))
		{
			return 0;
		}
		int result = 0;
		// Decimal suffixes from 1 to 999 count; anything else is tried as a Roman numeral.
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
		string text = s.ToUpperInvariant();
		for (int i = 0; i < text.Length; i++)
		{
			// Any non-numeral letter, e.g. a word like "Fund", rejects the suffix as a number.
			if ("IVXLCDM".IndexOf(text[i]) < 0)
			{
				return 0;
			}
		}
		int num = 0;
		int num2 = 0;
		for (int num3 = text.Length - 1; num3 >= 0; num3--)
		{
			int num4 = RomanCharValue(text[num3]);
			// Reading right to left, a smaller value before a larger one is subtracted, so "IV" is
			// 4; malformed forms like "IIII" still sum without validation.
			if (num4 < num2)
			{
				num -= num4;
			}
			else
			{
				num += num4;
			}
			num2 = num4;
		}
		if (num <= 0 || num >= 1000)
		{
			return 0;
		}
		return num;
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

	private static Color HslToRgb(double h, double s, double l)
	{
		double num;
		double num2;
		double num3;
		if (s == 0.0)
		{
			double num4 = l;
			num3 = (num2 = (num = num4));
		}
		else
		{
			// Standard HSL conversion; h is a 0–1 fraction and red and blue are sampled a third of
			// a turn either side.
			double num5 = ((l < 0.5) ? (l * (1.0 + s)) : (l + s - l * s));
			double num6 = 2.0 * l - num5;
			num = HueToRgb(num6, num5, h + 0.3333333333333333);
			num2 = HueToRgb(num6, num5, h);
			num3 = HueToRgb(num6, num5, h - 0.3333333333333333);
		}
		return Color.FromRgb((byte)Math.Round(num * 255.0), (byte)Math.Round(num2 * 255.0), (byte)Math.Round(num3 * 255.0));
	}

	private static double HueToRgb(double p, double q, double t)
	{
		// Wraps t back into 0–1 since callers pass h plus or minus one third.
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
