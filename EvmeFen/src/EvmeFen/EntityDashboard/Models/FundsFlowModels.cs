/*
 * Models for the funds flow view. FundsFlowEntity nodes stand for entities, accounts, debts, or
 * synthetic buckets marked by negative indexes. FundsFlowTransfer links two of them by their
 * indexes, and FundsFlowBlock holds category amounts with sample transactions. The models also
 * carry their own layout coordinates, which are filled in after the values are computed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace EvmeFen.EntityDashboard.Models
{
	public class FundsFlowOption : INotifyPropertyChanged
	{
		public string Name { get; set; }
		public int Value { get; set; }
		public bool IsGroup => false;
		public bool IsSeparator => false;
		public ICommand SelectCommand { get; set; }
		private bool _isSelected;
		public bool IsSelected
		{
			get { return _isSelected; }
			// Raises PropertyChanged on every set, even when the value does not change.
			set { _isSelected = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected))); }
		}
		public event PropertyChangedEventHandler PropertyChanged;
	}
	public class FundsFlowEntity
	{
		public List<FundsFlowEntity> GroupMembers { get; } = new List<FundsFlowEntity>();
		public string Name { get; set; }
		public int Index { get; set; }
		public double StartNW { get; set; }
		public double EndNW { get; set; }
		// Kind: KindEntity, KindAccount or KindDebt.
		public bool IsAllOther => Index == AllOtherIndex || Index <= GroupOtherIndexBase;
		public int Kind { get; set; }
		public string AcctType { get; set; }
		/// <summary>
		/// Debts count as accounts here too: any Kind other than KindEntity is true.
		/// </summary>
		public bool IsAccount => Kind != KindEntity;
		public bool IsDebt => Kind == KindDebt;
		// RelKind is one of the RelKind* constants.
		public bool IsRelated { get; set; }
		public int RelKind { get; set; }
		public int MemberCount { get; set; }
		/// <summary>
		/// Both conditions are needed. A node whose RelKind is RelKindExcluded but whose IsRelated
		/// is false is not treated as excluded.
		/// </summary>
		public bool IsExcluded => IsRelated && RelKind == RelKindExcluded;
		public double RelIn { get; set; }
		public double RelOut { get; set; }
		/// <summary>
		/// GroupMembers is a get-only list that callers fill in. A node becomes a group as soon as
		/// it has one member.
		/// </summary>
		public bool IsEntityGroup => GroupMembers.Count > 0;
		public bool IsGroupMember { get; set; }
		public List<FundsFlowTx> TopIn { get; } = new List<FundsFlowTx>();
		public List<FundsFlowTx> TopOut { get; } = new List<FundsFlowTx>();
		public List<FundsFlowRelMember> Members { get; } = new List<FundsFlowRelMember>();
		public double HalfW { get; set; }
		public double HalfH { get; set; }
		public double Cx { get; set; }
		public double Cy { get; set; }
		public double R { get; set; }
		public double RStart { get; set; }
		public double REnd { get; set; }

		public const int AllOtherIndex = -8888;
		public const int RelatedOtherIndex = -8887;
		public const int ExcludedIndex = -9997;
		public const int SiblingsIndex = -8886;
		public const int RelKindEntity = 0;
		public const int RelKindRollup = 1;
		public const int RelKindExcluded = 2;
		public const int RelKindSiblings = 3;
		public const int AccountIndexBase = 1000000;
		public const int KindEntity = 0, KindAccount = 1, KindDebt = 2;
		public const int GroupOtherIndexBase = -100000;
	}

	public class FundsFlowRelMember
	{
		public string Name { get; set; }
		public double In { get; set; }
		public double Out { get; set; }
	}

	public class FundsFlowTransfer
	{
		public int FromIndex { get; set; }
		public int ToIndex { get; set; }
		public double Amount { get; set; }
		public double GrossOut { get; set; }
		public double GrossIn { get; set; }
		public bool IsNet { get; set; }
	}
	public class FundsFlowTx
	{
		public double Amount { get; set; }
		public string Date { get; set; }
		public string Acct { get; set; }
		public string What { get; set; }
		public string Sec { get; set; }
	}

	public class FundsFlowBlock
	{
		public string Name { get; set; }
		public double Amount { get; set; }
		public int Kind { get; set; }
		public bool IsSource { get; set; }
		public List<FundsFlowTx> Top { get; } = new List<FundsFlowTx>();
		public const int KindCategory = 0, KindOther = 1, KindUnrealized = 2, KindExcluded = 3, KindOutside = 4;
		/// <summary>
		/// Counts amounts strictly inside ±0.005 as zero. For example, 0.004 is zero, but -0.005 is
		/// not.
		/// </summary>
		public bool IsZero => Amount > -0.005 && Amount < 0.005;
		public double X { get; set; }
		public double Y { get; set; }
		public double W { get; set; }
		public double H { get; set; }
	}
}
