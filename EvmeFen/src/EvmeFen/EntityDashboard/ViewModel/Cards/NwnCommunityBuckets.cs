using System;

namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    /// <summary>
    /// Shared bucket constants/helpers for the Net Worth Distribution card and its data provider.
    /// Age buckets are 5 years wide: 0-24 ... 95-99+ (20 rows).
    /// Wealth buckets are log10 wide: $320M+, $100M-$320M, $32M-$100M, $10M-$32M,
    /// $3.2M-$10M, $1M-$3.2M, $320K-$1M, $100K-$320K, $32K-$100K, $10K-$32K,
    /// $3.2K-$10K, $1K-$3.2K (columns).
    /// </summary>
    public static class NwnCommunityBuckets
    {
        /// <summary>
        /// The data arrays are indexed [wealth row, age column], so these two counts must match the
        /// dimensions of every histogram passed to SetData and the length of the seed table.
        /// </summary>
        public const int AgeBucketCount = 20;
        public const int WealthBucketCount = 12;

        /// <summary>
        /// An age bucket is found by integer division, so for example age 37 gives 37 / 5 = 7.4,
        /// which truncates to bucket 7 (ages 35-39).
        /// </summary>
        public const int AgeBucketWidth = 5;

        // Lower-bound dollar amounts for each wealth column.
        public static readonly double[] WealthLowerBounds =
        {
            3.16227766e+08, // $320M+
            1.00000000e+08, // $100M
            3.16227766e+07, // $32M
            1.00000000e+07, // $10M
            3.1622777e+06,  // $3.2M
            1.00000000e+06, // $1M
            3.162278e+05,   // $320K
            1.00000000e+05, // $100K
            3.16228e+04,    // $32K
            1.00000000e+04, // $10K
            3.1623e+03,     // $3.2K
            1.00000000e+03  // $1K
        };

        /// <summary>
        /// log10 of each wealth column's lower bound, precomputed once. Used with WealthTopLog
        /// to draw a geometrically-even inner axis across the mirrored chart.
        /// </summary>
        public static readonly double[] WealthLowerLog;

        /// <summary>
        /// Top of the wealth axis: log10(1 billion).
        /// </summary>
        public const double WealthTopLog = 9.0;

        // Parenthetical range labels for each wealth column.
        public static readonly string[] WealthBucketRangeLabels =
        {
            "$320M+",                // >=$320M
            "$100M\u2013$320M",      // >=$100M, <$320M
            "$31.6M\u2013$100M",     // >=$32M, <$100M
            "$10M\u2013$31.6M",      // >=$10M, <$32M
            "$3.2M\u2013$10M",       // >=$3.2M, <$10M
            "$1M\u2013$3.2M",        // >=$1M, <$3.2M
            "$320K\u2013$1M",        // >=$320K, <$1M
            "$100K\u2013$320K",      // >=$100K, <$320K
            "$31.6K\u2013$100K",     // >=$32K, <$100K
            "$10K\u2013$31.6K",      // >=$10K, <$32K
            "$3.2K\u2013$10K",       // >=$3.2K, <$10K
            "$1K\u2013$3.2K"         // >=$1K, <$3.2K
        };

        static NwnCommunityBuckets()
        {
            // Each log is computed once from WealthLowerBounds. The two arrays must keep the same
            // order, highest column first.
            WealthLowerLog = new double[WealthBucketCount];
            for (int i = 0; i < WealthBucketCount; i++)
            {
                // The bounds step by a factor of sqrt(10), so consecutive logs differ by 0.5. For
                // example, log10(3.16227766e+08) is about 8.5 and log10(1e+08) is 8.0.
                WealthLowerLog[i] = Math.Log10(WealthLowerBounds[i]);
            }
        }

        // Age 0-99 -> 5-wide buckets, clamped to [0, 19].
        public static int AgeBucketForAge(double age)
        {
            // Ages 100 and above fall in bucket 19, and negative ages fall in bucket 0. A NaN age
            // gives an unspecified int from the cast, and the clamp still keeps the result between
            // 0 and 19.
            return Math.Max(0, Math.Min(AgeBucketCount - 1, (int)(age / AgeBucketWidth)));
        }
    }
}
