/*
 * Holds one displayed bond holding in one account, with formatted text, numeric values for sorting
 * and totals, and values derived from shares and the exchange rate. IsSelected, EffectiveValueDbl
 * and EffectiveYieldDbl raise PropertyChanged, but only when the new value differs from the old
 * one. Every other property is a plain auto-property or a computed getter that raises no
 * notification, so bindings do not refresh when those values change after the row is shown. Group
 * converters read ValueDbl, FaceValueDbl and CouponDollarPerYear from these rows to build totals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace EvmeFen.Bonds.Models
{
    public class BondRow : INotifyPropertyChanged
    {
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
                }
            }
        }

        public int SecRef { get; set; }
        public int AccountHandle { get; set; }
        public string AccountName { get; set; }
        public string SecurityName { get; set; }
        public string Shares { get; set; }
        public double SharesDbl { get; set; }
        public double PriceDbl { get; set; }
        public string Value { get; set; }
        public double ValueDbl { get; set; }

        /// <summary>
        /// Dollar amount at par: shares × 100 × current exchange rate.
        /// </summary>
        public double FaceValueDbl
        {
            // Example: SharesDbl 50 and HomeRate 1.2 give 50 × 100 × 1.2 = 6000.
            get { return SharesDbl * 100.0 * HomeRate; }
        }

        private double _effectiveValueDbl;
        public double EffectiveValueDbl
        {
            get { return _effectiveValueDbl; }
            set
            {
                if (_effectiveValueDbl == value) return;
                _effectiveValueDbl = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("EffectiveValueDbl"));
                }
            }
        }

        public double CouponRate { get; set; }
        public double YieldToMaturity { get; set; }

        /// <summary>
        /// Annual coupon income: shares × CouponRate × current exchange rate.
        /// </summary>
        public double CouponDollarPerYear
        {
            // Example: SharesDbl 10000, CouponRate 0.05 and HomeRate 1.0 give 500.
            get { return SharesDbl * CouponRate * HomeRate; }
        }

        private double _effectiveYieldDbl;
        public double EffectiveYieldDbl
        {
            get { return _effectiveYieldDbl; }
            set
            {
                if (_effectiveYieldDbl == value) return;
                _effectiveYieldDbl = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("EffectiveYieldDbl"));
                }
            }
        }

        public string MaturityDate { get; set; }
        public DateTime? MaturityDateSortKey { get; set; }
        public DateTime MaturityDateSortValue
        {
            // A missing date maps to DateTime.MinValue, so undated rows sort before all dated rows
            // in ascending order.
            get { return MaturityDateSortKey ?? DateTime.MinValue; }
        }

        public string BondType { get; set; }
        public string TooltipDetail { get; set; }
        public string SecurityTooltip
        {
            // C# concatenation treats a null TooltipDetail as empty, so the tooltip is then just
            // the security name.
            get { return SecurityName + TooltipDetail; }
        }

        public string DurationBucket { get; set; }
        public int DurationSortRank
        {
            get
            {
                // Ranks Long first, then Medium, then Short; a bucket that is null, empty or has
                // any other prefix ranks last, at 3. The prefix checks are case-sensitive.
                if (string.IsNullOrEmpty(DurationBucket)) return 3;
                if (DurationBucket.StartsWith("Long")) return 0;
                if (DurationBucket.StartsWith("Medium")) return 1;
                if (DurationBucket.StartsWith("Short")) return 2;
                return 3;
            }
        }

        /// <summary>
        /// Has no initializer, so it stays null until a caller assigns a list.
        /// </summary>
        public List<BondTransactionRow> Transactions { get; set; }

        /// <summary>
        /// Exchange rate from the security's native currency to the user's reporting currency.
        /// </summary>
        public double HomeRate { get; set; } = 1.0;
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
