using System;
using System.Collections.Generic;
using System.Linq;
using EvmeFen.Bonds.Models;

namespace EvmeFen.Bonds.ViewModel.Cards
{
    // Quarterly income projector + aggregator for the Income dashboard card.
    // Pure computation, no WPF dependencies. The view model binds the Result
    // to a stacked chart.
    public static class BondIncomeProjector
    {
        // Tolerance for deciding that the trailing year's coupon receipts "match"
        // the expected coupon (1% of expected).
        private const double PatternMatchTolerance = 0.01;

        /// <summary>
        /// Project splits income into per-quarter buckets from start to forwardEnd inclusive. An
        /// empty position list still gives at least one quarter, with labels and all-zero arrays.
        /// </summary>
        public static Result Project(IList<BondIncomePosition> positions, DateTime today, BondIncomeDateRangeMode dateRangeMode)
        {
            // Find earliest historical transaction across all positions
            DateTime earliest = DateTime.MaxValue;
            // Stays false when no position has a transaction. Auto mode then starts at the
            // trailing window and not at DateTime.MaxValue.
            bool hasAnyTransactions = false;
            foreach (var pos in positions)
            {
                foreach (var t in pos.Transactions)
                {
                    hasAnyTransactions = true;
                    if (t.Date < earliest) earliest = t.Date;
                }
            }

            // Map the user-selected mode to (trailing years, forward end, useAutoExtension).
            // Non-Auto modes use a fixed forward end. Auto starts at the earliest
            // transaction when that is inside the trailing window, and ends the
            // forward window at (earliest future maturity + 2 years).
            int years;
            DateTime forwardEnd;
            bool useAutoExtension;
            switch (dateRangeMode)
            {
                case BondIncomeDateRangeMode.TwoYears:  years = 2;  forwardEnd = today.AddYears(2);  useAutoExtension = false; break;
                case BondIncomeDateRangeMode.FiveYears: years = 5;  forwardEnd = today.AddYears(5);  useAutoExtension = false; break;
                case BondIncomeDateRangeMode.TenYears:  years = 10; forwardEnd = today.AddYears(10); useAutoExtension = false; break;
                default:                                years = 3;  forwardEnd = ComputeAutoWindowEnd(positions, today); useAutoExtension = true; break;
            }

            DateTime windowStart = today.AddYears(-years);
            // Auto moves the start forward only. If history goes back further than three years,
            // the window is still cut to today - 3 years.
            DateTime start = (useAutoExtension && hasAnyTransactions && earliest > windowStart)
                ? earliest
                : windowStart;

            int startYear = start.Year;
            int startQoy = QuarterOfMonth(start.Month);
            int endYear = forwardEnd.Year;
            int endQoy = QuarterOfMonth(forwardEnd.Month);

            // Both endpoints are counted. Example: start Q3 2021 (year 2021, qoy 2) and end Q1
            // 2024 (qoy 0) give 3*4 + (0-2) + 1 = 11 quarters.
            int totalQuarters = (endYear - startYear) * 4 + (endQoy - startQoy) + 1;
            // Guards an end that falls before the start, so the bucket arrays are never empty.
            if (totalQuarters < 1) totalQuarters = 1;

            // Index of today's quarter within the window. Buckets below it hold received income,
            // and buckets from it onward hold projections.
            int currentQIdx = QuarterIndex(today, startYear, startQoy);

            var historical = new double[totalQuarters];
            var historicalPrior = new double[totalQuarters];
            var couponProjected = new double[totalQuarters];
            var historicalProjected = new double[totalQuarters];
            var missing = new double[totalQuarters];

            foreach (var pos in positions)
                ProjectPosition(pos, today, startYear, startQoy, totalQuarters, currentQIdx,
                    historical, historicalPrior, couponProjected, historicalProjected, missing);

            // Build quarter labels and year boundaries
            var quarterLabels = new List<string>(totalQuarters);
            var yearLabelIndices = new List<int>();
            var yearLabels = new List<string>();

            int y = startYear;
            int q = startQoy;
            for (int i = 0; i < totalQuarters; i++)
            {
                // The "Q{N} {YYYY}" format is parsed back by IncomeViewModel.AggregateToAnnual,
                // which reads the year as the second space-separated token. Keep the two in step.
                quarterLabels.Add($"Q{q + 1} {y}");
                // A year boundary is marked only at Q1. A window that starts mid-year gets no year
                // label for its first, partial year.
                if (q == 0)
                {
                    yearLabelIndices.Add(i);
                    yearLabels.Add(y.ToString());
                }
                q++;
                if (q == 4) { q = 0; y++; }
            }

            return new Result
            {
                Historical = historical,
                HistoricalPriorPositions = historicalPrior,
                CouponProjected = couponProjected,
                HistoricalProjected = historicalProjected,
                Missing = missing,
                QuarterLabels = quarterLabels,
                YearLabelIndices = yearLabelIndices,
                YearLabels = yearLabels
            };
        }

        // End of the Auto forward window: 2 years past the earliest future maturity
        // among currently-held coupon bonds. With no such bond, fall back to
        // today + 3 years.
        private static DateTime ComputeAutoWindowEnd(IList<BondIncomePosition> positions, DateTime today)
        {
            DateTime? earliest = null;
            foreach (var p in positions)
            {
                // Only held coupon bonds with a future maturity count. Matured or non-coupon
                // positions never extend the Auto window.
                if (!p.IsCurrentlyHeld || !p.HasCoupon || !p.HasMaturity) continue;
                if (!p.MaturityDate.HasValue) continue;
                if (p.MaturityDate.Value <= today) continue;
                if (!earliest.HasValue || p.MaturityDate.Value < earliest.Value)
                    earliest = p.MaturityDate.Value;
            }
            if (!earliest.HasValue) return today.AddYears(3);
            return earliest.Value.AddYears(2);
        }

        private static int QuarterOfMonth(int month) => (month - 1) / 3;

        private static int QuarterIndex(DateTime d, int startYear, int startQoy)
        {
            int qoy = QuarterOfMonth(d.Month);
            // Can be negative for dates before the window or reach totalQuarters for dates after
            // it. Callers range-check the result.
            return (d.Year - startYear) * 4 + (qoy - startQoy);
        }

        private static void ProjectPosition(BondIncomePosition pos, DateTime today,
            int startYear, int startQoy, int totalQuarters, int currentQIdx,
            double[] historical, double[] historicalPrior, double[] coupon, double[] histProj, double[] missing)
        {
            // Income from positions no longer held goes into the separate prior-holdings series
            // and is never projected.
            double[] hBucket = pos.IsCurrentlyHeld ? historical : historicalPrior;

            // Real transactions in past quarters (the current quarter is covered by the projection)
            foreach (var t in pos.Transactions)
            {
                int qIdx = QuarterIndex(t.Date, startYear, startQoy);
                // The current quarter is skipped because the projection fills it. Income already
                // received this quarter is therefore not added on top.
                if (qIdx >= 0 && qIdx < totalQuarters && qIdx < currentQIdx)
                    hBucket[qIdx] += t.Amount;
            }

            if (!pos.IsCurrentlyHeld) return;

            // Spread the expected per-quarter-of-year pattern over the current and future quarters.
            if (!ComputePattern(pos, today, out double[] patternByQoY, out bool usingCoupon))
                return;

            // A maturity before the window gives a negative index, so every projected quarter for
            // that bond lands in missing.
            int? maturityQIdx = pos.HasMaturity && pos.MaturityDate.HasValue
                ? QuarterIndex(pos.MaturityDate.Value, startYear, startQoy)
                : (int?)null;

            // Clamped at 0 because today can fall before the window start only if forwardEnd does
            // too. Normally currentQIdx is already at least 0.
            for (int qIdx = Math.Max(currentQIdx, 0); qIdx < totalQuarters; qIdx++)
            {
                // The double modulo keeps the quarter-of-year in 0..3 even if the index sum were
                // negative.
                int qoy = ((qIdx + startQoy) % 4 + 4) % 4;
                double amount = patternByQoY[qoy];
                if (amount == 0) continue;

                // The maturity quarter itself still takes coupon. Only quarters strictly after it
                // count as missing.
                if (maturityQIdx.HasValue && qIdx > maturityQIdx.Value)
                    missing[qIdx] += amount; // matured but still held
                else if (usingCoupon)
                    coupon[qIdx] += amount;
                else
                    histProj[qIdx] += amount;
            }
        }

        // Returns the expected income per quarter-of-year for one position.
        // usingCoupon is true for coupon bonds. Returns false when there is no basis
        // for a projection.
        private static bool ComputePattern(BondIncomePosition pos, DateTime today,
            out double[] patternByQoY, out bool usingCoupon)
        {
            patternByQoY = new double[4];
            usingCoupon = false;

            // Income received over the trailing 370 days.
            var trailingStart = today.AddDays(-370);
            // 370 days, not 365, so a payment that lands a few days late in the same calendar slot
            // is still inside the trailing year.
            var trailingTxs = pos.Transactions.Where(t => t.Date > trailingStart && t.Date <= today).ToList();
            double trailingTotal = trailingTxs.Sum(t => t.Amount);

            if (pos.HasCoupon)
            {
                usingCoupon = true;
                // SharesBasis * CouponRate * HomeRate is treated as one year's income in home
                // currency. PaymentsPerYear is not used here.
                double expectedPerPayment = pos.SharesBasis * pos.CouponRate * pos.HomeRate;

                // Example: expected 1000 with receipts of 995 matches, since the gap of 5 is
                // within 10. Receipts of 980 do not match and fall back to an even spread.
                if (trailingTotal > 0 && expectedPerPayment > 0
                    && Math.Abs(trailingTotal - expectedPerPayment) <= PatternMatchTolerance * expectedPerPayment)
                {
                    // Match → build the per-QoY pattern from actual receipts, scaled to the
                    // expected coupon.
                    var byQoY = new double[4];
                    foreach (var t in trailingTxs)
                        byQoY[QuarterOfMonth(t.Date.Month)] += t.Amount;
                    // Rescales the receipts so the pattern sums exactly to the expected coupon
                    // while keeping their timing. For example, receipts of 500 in Q1 and 495 in Q3
                    // with 1000 expected become about 502.5 and 497.5.
                    double matchScale = expectedPerPayment / trailingTotal;
                    for (int i = 0; i < 4; i++) patternByQoY[i] = byQoY[i] * matchScale;
                }
                else
                {
                    // No matching receipts: spread the expected coupon evenly over the quarters.
                    double each = expectedPerPayment / 4.0;
                    for (int i = 0; i < 4; i++) patternByQoY[i] = each;
                }
                // Coupon bonds always return true. If expectedPerPayment is 0, the pattern is all
                // zero and the caller adds nothing.
                return true;
            }

            // No coupon: use the trailing year's income, or the average annual income
            // since the first transaction.
            if (pos.Transactions.Count == 0) return false;

            double annualIncome;
            if (trailingTotal > 0)
            {
                annualIncome = trailingTotal;
            }
            else
            {
                var firstTx = pos.Transactions.Min(t => t.Date);
                double daysSinceFirst = (today - firstTx).TotalDays;
                // Under 30 days of history is treated as too little to annualise.
                if (daysSinceFirst < 30) return false;

                double total = pos.Transactions.Sum(t => t.Amount);
                if (total <= 0) return false;

                // Annualises the lifetime total. For example, 600 received over 730.5 days gives
                // 600 / 2 = 300 a year, or 75 a quarter.
                annualIncome = total / (daysSinceFirst / 365.25);
            }

            double each2 = annualIncome / 4.0;
            for (int i = 0; i < 4; i++) patternByQoY[i] = each2;
            return true;
        }

        // Per-quarter outputs; the view model can sum them up to years.
        public class Result
        {
            /// <summary>
            /// Every array has one entry per quarter and the same length as QuarterLabels.
            /// </summary>
            public double[] Historical;
            public double[] HistoricalPriorPositions;
            public double[] CouponProjected;
            public double[] HistoricalProjected;
            public double[] Missing;
            public List<string> QuarterLabels;
            public List<int> YearLabelIndices;
            public List<string> YearLabels;
        }
    }
}
