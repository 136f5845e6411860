/*
 * Turns bond positions into stacked per-quarter series and axis labels for a maturity chart.
 * Project first finds the quarters from the one holding today to the one holding the latest
 * maturity, then picks group keys by account, by bond type or from a fixed set of duration
 * buckets. Each position adds its face or market value to its group in every quarter before the
 * one it matures in, so a group's total steps down as its bonds mature. Brushes are frozen statics
 * shared by every call, and quarter labels and thinned year labels cover the same quarter range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using EvmeFen.Bonds.Models;
using EvmeFen.EntityDashboard.Models;

namespace EvmeFen.Bonds.ViewModel.Cards
{
    public static class BondMaturityProjector
    {
        /// <summary>
        /// Fixed stack order for duration grouping; these names also pick the brushes in
        /// BrushForGroup, so a change here must match the switch there. Buckets with any other name
        /// are dropped from the chart.
        /// </summary>
        private static readonly string[] DurationStackOrder =
        {
            "Unknown",
            "Long-Term (>10 years)",
            "Medium-Term (3-10 years)",
            "Short-Term (<3 years)"
        };

        /// <summary>
        /// Each brush is frozen once and shared by every Project call; a frozen brush is read-only
        /// and can be used from any thread.
        /// </summary>
        private static readonly Brush LongTermBrush = MakeBrush(31, 78, 121);
        private static readonly Brush MediumTermBrush = MakeBrush(42, 120, 214);
        private static readonly Brush ShortTermBrush = MakeBrush(23, 162, 184);
        private static readonly Brush UnknownBrush = MakeMutedBrush();

        /// <summary>
        /// Used for account and bond type groups in their sorted order; after ten it cycles, so the
        /// eleventh group reuses the first brush.
        /// </summary>
        private static readonly Brush[] CategoricalPalette =
        {
            MakeBrush(42, 120, 214),
            MakeBrush(23, 162, 184),
            MakeBrush(63, 167, 150),
            MakeBrush(31, 78, 121),
            MakeBrush(127, 179, 213),
            MakeBrush(235, 104, 52),
            MakeBrush(142, 68, 173),
            MakeBrush(212, 175, 23),
            MakeBrush(214, 51, 108),
            MakeBrush(108, 117, 125)
        };

        /// <summary>
        /// Each series' Values lines up with QuarterLabels, so Values[i] belongs to
        /// QuarterLabels[i]; YearLabelIndices gives the quarter index for each entry of YearLabels.
        /// </summary>
        public class Result
        {
            public List<CapitalCallSeries> Series;
            public List<string> QuarterLabels;
            public List<int> YearLabelIndices;
            public List<string> YearLabels;
        }

        public static Result Project(IList<BondMaturityPosition> positions, DateTime today, BondGroupByMode groupBy, BondMaturityValueMode valueMode)
        {
            int startYear = today.Year;
            int startQoy = QuarterOfMonth(today.Month);

            // lastDate starts at today, so past maturities never shrink the range and an empty
            // list still gives one quarter.
            DateTime lastDate = today;
            foreach (var p in positions)
            {
                if (p.HasMaturity && p.MaturityDate.Value > lastDate) lastDate = p.MaturityDate.Value;
            }
            int endYear = lastDate.Year;
            int endQoy = QuarterOfMonth(lastDate.Month);
            // Example: today 2024-05-10 is Q2 (startQoy 1) and the latest maturity 2026-11-30 is
            // Q4 (endQoy 3), giving 2*4 + (3-1) + 1 = 11 quarters, Q2 2024 through Q4 2026.
            int quarterCount = (endYear - startYear) * 4 + (endQoy - startQoy) + 1;
            if (quarterCount < 1) quarterCount = 1;

            Func<BondMaturityPosition, string> keySelector;
            switch (groupBy)
            {
                case BondGroupByMode.BondType: keySelector = p => p.BondType; break;
                case BondGroupByMode.RemainingDuration: keySelector = p => p.DurationBucket; break;
                default: keySelector = p => p.AccountName; break;
            }

            List<string> groupNames;
            // Duration grouping always shows all four buckets in DurationStackOrder, even empty
            // ones; other modes use only the keys present, deduplicated case-sensitively and then
            // sorted ignoring case in the current culture.
            if (groupBy == BondGroupByMode.RemainingDuration)
            {
                groupNames = new List<string>(DurationStackOrder);
            }
            else
            {
                groupNames = positions.Select(keySelector).Distinct().OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase).ToList();
            }

            var groupIndex = new Dictionary<string, int>();
            for (int i = 0; i < groupNames.Count; i++) groupIndex[groupNames[i]] = i;

            var valueMatrix = new double[groupNames.Count][];
            for (int g = 0; g < groupNames.Count; g++) valueMatrix[g] = new double[quarterCount];

            foreach (var p in positions)
            {
                int idx;
                // Skips positions whose key has no group, which happens only in duration mode when
                // the bucket text is not one of the four names.
                if (!groupIndex.TryGetValue(keySelector(p), out idx)) continue;

                double value = valueMode == BondMaturityValueMode.FaceValue ? p.FaceValueDbl : p.ValueDbl;
                // Zero, negative or unparsed values add nothing.
                if (value <= 0) continue;

                // Without a maturity date the value fills every quarter; otherwise it stops before
                // the maturity quarter. Example: start Q2 2024 and maturity 2025-02-15 give
                // (2025-2024)*4 + (0-1) = 3, so quarters 0 to 2 get the value and Q1 2025 does
                // not. A past maturity gives a negative index and adds nothing.
                int lastQuarter = quarterCount;
                if (p.HasMaturity)
                {
                    int q = QuarterIndex(p.MaturityDate.Value, startYear, startQoy);
                    lastQuarter = Math.Min(q, quarterCount);
                }

                for (int q = 0; q < lastQuarter; q++) valueMatrix[idx][q] += value;
            }

            var series = new List<CapitalCallSeries>(groupNames.Count);
            for (int g = 0; g < groupNames.Count; g++)
            {
                series.Add(new CapitalCallSeries { Name = groupNames[g], Values = valueMatrix[g], Brush = BrushForGroup(groupBy, groupNames[g], g) });
            }

            // Thins year labels on long ranges: up to 8 years every year is labelled, up to 15
            // every second, up to 30 every fifth, beyond that every tenth. Years are whole years
            // by integer division, so 11 quarters count as 2.
            int totalYears = quarterCount / 4;
            int yearStep = totalYears <= 8 ? 1 : totalYears <= 15 ? 2 : totalYears <= 30 ? 5 : 10;

            var quarterLabels = new List<string>(quarterCount);
            var yearLabelIndices = new List<int>();
            var yearLabels = new List<string>();

            int year = startYear, qoy = startQoy;
            int yearCounter = 0;
            for (int q = 0; q < quarterCount; q++)
            {
                quarterLabels.Add("Q" + (qoy + 1) + " " + year);

                // Year labels sit only on Q1 quarters, so a range starting mid-year has no label
                // for its first partial year; yearCounter counts the Q1s seen, and every
                // yearStep-th one gets a label, starting with the first.
                if (qoy == 0)
                {
                    if (yearCounter % yearStep == 0)
                    {
                        yearLabelIndices.Add(q);
                        yearLabels.Add(year.ToString());
                    }
                    yearCounter++;
                }

                qoy++;
                if (qoy == 4) { qoy = 0; year++; }
            }

            return new Result
            {
                Series = series,
                QuarterLabels = quarterLabels,
                YearLabelIndices = yearLabelIndices,
                YearLabels = yearLabels
            };
        }

        /// <summary>
        /// Maps months 1 to 12 onto zero-based quarters; for example, month 5 gives 1.
        /// </summary>
        private static int QuarterOfMonth(int month)
        {
            return (month - 1) / 3; // 0..3
        }

        /// <summary>
        /// Counts quarters from the start quarter to the quarter holding d; the result is negative
        /// when d is earlier.
        /// </summary>
        private static int QuarterIndex(DateTime d, int startYear, int startQoy)
        {
            int qoy = QuarterOfMonth(d.Month);
            return (d.Year - startYear) * 4 + (qoy - startQoy);
        }

        /// <summary>
        /// Duration groups get a brush by bucket name, and any other name, such as Unknown, gets
        /// the muted one; other modes cycle the palette by group index.
        /// </summary>
        private static Brush BrushForGroup(BondGroupByMode groupBy, string name, int index)
        {
            if (groupBy == BondGroupByMode.RemainingDuration)
            {
                switch (name)
                {
                    case "Long-Term (>10 years)": return LongTermBrush;
                    case "Medium-Term (3-10 years)": return MediumTermBrush;
                    case "Short-Term (<3 years)": return ShortTermBrush;
                    default: return UnknownBrush;
                }
            }

            return CategoricalPalette[index % CategoricalPalette.Length];
        }

        private static Brush MakeBrush(byte r, byte g, byte b)
        {
            var brush = new SolidColorBrush(Color.FromRgb(r, g, b));
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// Like MakeBrush, but at 35% opacity; it is used for the Unknown bucket.
        /// </summary>
        private static Brush MakeMutedBrush()
        {
            var brush = new SolidColorBrush(Color.FromRgb(137, 135, 129));
            brush.Opacity = 0.35;
            brush.Freeze();
            return brush;
        }
    }
}
