/*
 * Holds one display row of the entity dashboard. Each figure is stored twice: as a ready-formatted
 * string for display and as a double that the brush properties read to pick a colour. Rows flagged
 * as group, header or total are drawn semi-bold. The class raises no change notifications, so the
 * double values should be set before a row is displayed, or its brushes and font weight will not
 * refresh.
 */
using System.Windows.Media;
using System.Windows;

namespace EvmeFen.EntityDashboard.Models
{
	public class EntityRow
	{
		public int DisplayOrder { get; set; }
		public string GroupName { get; set; }
		public string Name { get; set; }

		public bool IsGroup { get; set; }
		public bool IsHeader { get; set; }
		public bool IsTotal { get; set; }
		public bool IsIndented { get; set; }
		public string NetWorth { get; set; }
		public string InvestmentValue { get; set; }
		public string DayChange { get; set; }
		public string YtdChange { get; set; }
		public string Jan1Value { get; set; }
		public double Jan1ValueDbl { get; set; }
		public string Cash { get; set; }
		public double CashDbl { get; set; }
		public double[] SparklineData { get; set; }
		public double NetWorthDbl { get; set; }
		public double InvestmentValueDbl { get; set; }
		public double DayChangeDbl { get; set; }
		public double YtdChangeDbl { get; set; }

		public FontWeight RowFontWeight =>
			IsGroup || IsHeader || IsTotal ? FontWeights.SemiBold : FontWeights.Normal;

		public string FiveYrChange { get; set; }
		public double FiveYrChangeDbl { get; set; }
		public string MtdChange { get; set; }
		public double MtdChangeDbl { get; set; }
		public string FiveYrIrr { get; set; }
		public double FiveYrIrrDbl { get; set; }

		public string RegularIncome { get; set; }
		public double RegularIncomeDbl { get; set; }
		public string InvestmentIncome { get; set; }
		public double InvestmentIncomeDbl { get; set; }
		public string RealizedGains { get; set; }
		public double RealizedGainsDbl { get; set; }
		public string UnrealizedGains { get; set; }
		public double UnrealizedGainsDbl { get; set; }
		public string TotalIncome { get; set; }
		public double TotalIncomeDbl { get; set; }
		public string Expenses { get; set; }
		public double ExpensesDbl { get; set; }
		public string NetIncome { get; set; }
		public double NetIncomeDbl { get; set; }

		/// <summary>
		/// These three brushes are static and made once. Every row shares them, and
		/// InvestmentPartnershipRow reuses them too, so the colour of every row comes from this one
		/// set.
		/// </summary>
		internal static readonly Brush PositiveBrush = MakeBrush(0x1A, 0x7F, 0x4B); // green
		internal static readonly Brush NegativeBrush = MakeBrush(0xC0, 0x39, 0x2B); // red
		internal static readonly Brush NeutralBrush = MakeBrush(0x20, 0x22, 0x26);  // dark text

		/// <summary>
		/// Balance-style figures use SignBrush, which never returns the positive brush.
		/// Change-style figures use AmountBrush. For example, NetWorthDbl 3 stays neutral while
		/// DayChangeDbl 3 turns positive, and both turn negative at -12.5. ExpensesBrush uses
		/// SignBrush, so a positive expense stays dark.
		/// </summary>
		public Brush NetWorthBrush => SignBrush(NetWorthDbl);
		public Brush Jan1ValueBrush => SignBrush(Jan1ValueDbl);
		public Brush CashBrush => SignBrush(CashDbl);
		public Brush DayChangeBrush => AmountBrush(DayChangeDbl);
		public Brush YtdChangeBrush => AmountBrush(YtdChangeDbl);
		public Brush FiveYrChangeBrush => AmountBrush(FiveYrChangeDbl);
		public Brush MtdChangeBrush => AmountBrush(MtdChangeDbl);
		public Brush FiveYrIrrBrush => AmountBrush(FiveYrIrrDbl);
		public Brush RegularIncomeBrush => SignBrush(RegularIncomeDbl);
		public Brush InvestmentIncomeBrush => SignBrush(InvestmentIncomeDbl);
		public Brush RealizedGainsBrush => SignBrush(RealizedGainsDbl);
		public Brush UnrealizedGainsBrush => SignBrush(UnrealizedGainsDbl);
		public Brush TotalIncomeBrush => SignBrush(TotalIncomeDbl);
		public Brush ExpensesBrush => SignBrush(ExpensesDbl);
		public Brush NetIncomeBrush => AmountBrush(NetIncomeDbl);

		// Amounts (Day/Ytd/Mtd change, 5-yr change, 5-yr IRR, net income): positive = green,
		// negative = red, zero = dark.
		internal static Brush AmountBrush(double v) => v < 0 ? NegativeBrush : (v > 0 ? PositiveBrush : NeutralBrush);

		// Balances (Net Worth, Jan 1 Value, Cash, income/expense magnitudes): negative = red, otherwise dark.
		internal static Brush SignBrush(double v) => v < 0 ? NegativeBrush : NeutralBrush;

		/// <summary>
		/// Freeze makes the brush immutable, which lets one instance be shared by all rows and read
		/// from any thread. An unfrozen brush could only be used on the thread that created it.
		/// </summary>
		private static Brush MakeBrush(byte r, byte g, byte b)
		{
			SolidColorBrush brush = new SolidColorBrush(Color.FromRgb(r, g, b));
			brush.Freeze();
			return brush;
		}
	}
}
