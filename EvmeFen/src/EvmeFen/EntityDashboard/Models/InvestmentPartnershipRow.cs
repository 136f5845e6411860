/*
 * Holds one row of the investment partnership table, with display strings alongside numeric copies
 * used for colouring. IsSelected is the only property that raises change notifications. A row with
 * a positive PartnershipCount acts as the total row, which changes its second line of text. The
 * brushes reuse EntityRow's shared brushes, so the colours match the entity rows.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace EvmeFen.EntityDashboard.Models
{
	public class InvestmentPartnershipRow : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		private bool _isSelected;
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				// Returning early on an equal value keeps repeated sets from raising the event
				// again.
				if (_isSelected == value)
					return;
				_isSelected = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
			}
		}

		public int SecRef { get; set; }

		public string Name { get; set; }
		public string CurrentValue { get; set; }
		public string PaidIn { get; set; }
		public string Commitment { get; set; }
		public string Remaining { get; set; }
		public string Distributions { get; set; }
		public string Tvpi { get; set; }
		public string Irr { get; set; }
		public string LastValueDate { get; set; }
		public string Dpi { get; set; }
		public string StartDate { get; set; }

		public double CurrentValueDbl { get; set; }
		public double TvpiDbl { get; set; }
		public double IrrDbl { get; set; }
		public double DpiDbl { get; set; }
		public double CommitmentDbl { get; set; }
		public double PaidInDbl { get; set; }
		public double DistributionsDbl { get; set; }
		public long LastValueDateSort { get; set; }

		public int PartnershipCount { get; set; }
		public bool IsTotalRow => PartnershipCount > 0;
		/// <summary>
		/// A count of 4 gives "4 partnerships". A count of 0 gives "Created: " followed by
		/// StartDate, or just "Created: " when StartDate is null.
		/// </summary>
		public string SecondLineText =>
			IsTotalRow ? $"{PartnershipCount} partnerships" : "Created: " + StartDate;

		public List<PartnershipAccount> TransactionAccounts { get; set; }
		public List<PartnershipTransactionRow> Transactions { get; set; }

		/// <summary>
		/// These multiples never show red: 1.2 is positive, while 1.0 and 0.8 both stay neutral.
		/// IRR uses AmountBrush instead, so a negative IRR turns red.
		/// </summary>
		public Brush TvpiBrush => TvpiDbl > 1.0 ? EntityRow.PositiveBrush : EntityRow.NeutralBrush;
		public Brush IrrBrush => EntityRow.AmountBrush(IrrDbl);
		public Brush DpiBrush => DpiDbl > 1.0 ? EntityRow.PositiveBrush : EntityRow.NeutralBrush;
	}

	public class PartnershipAccount
	{
		public int Handle { get; set; }
		public string Name { get; set; }
	}

	public class PartnershipTransactionRow
	{
		public string Date { get; set; }
		public string Account { get; set; }
		public string Type { get; set; }
		public string AmountIn { get; set; }
		public string AmountOut { get; set; }
		public string Description { get; set; }
	}
}
