/*
 * Dashboard helper reached through a static instance. It maps menu indexes to filter display names
 * for tiles and reminders, and it formats spending figures as rounded percentages and US dollar
 * amounts. Both maps are built once in the constructor from the static name fields. Unknown
 * indexes return an empty string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace EvmeFen.Dashboard.Helper
{
    public class Utility
    {
        public Utility()
        {
            BuildFilterDictionary();
        }

        internal readonly static string Last7Days = "Last 7 days";
        internal readonly static string ThisMonth = "This month";
        internal readonly static string LastMonth = "Last month";
        internal readonly static string Last30Days = "Last 30 days";
        internal readonly static string LastQuarter = "Last quarter";
        internal readonly static string ThisQuarter = "This quarter";
        internal readonly static string LastYear = "Last year";
        internal readonly static string ThisYear = "This year";
        internal readonly static string Last90Days = "Last 90 days";
        internal readonly static string Last6Months = "Last 6 months";

        internal readonly static string Last14Days = "Last 14 days";
        internal readonly static string YearToDate = "Year to date";
        internal readonly static string QuarterToDate = "Quarter to date";
        internal readonly static string Last5Years = "Last 5 years";
        internal readonly static string Last12Months = "Last 12 months";

        // Declared after the names above: static fields start in the order written, and the
        // constructor's maps read those names.
        public static Utility Instance { get; } = new Utility();

        private Dictionary<int, string> tileFilterMap { get;  set; }
        private Dictionary<int, string> remindersFilterMap { get;  set; }

        private void BuildFilterDictionary()
        {
            // Keys are menu positions, not ordered by time span; for example, 4 is This quarter
            // and 6 is Last quarter. YearToDate and QuarterToDate have names but no index here.
            tileFilterMap = new Dictionary<int, string>()
            {
                { 0, Last7Days },
                { 1, ThisMonth },
                { 2, LastMonth },
                { 3, Last30Days },
                { 6, LastQuarter },
                { 4, ThisQuarter },
                { 9, LastYear },
                { 8, ThisYear },
                { 5, Last90Days },
                { 7, Last6Months },
                { 10, Last14Days },
                { 11, Last5Years},
                { 12, Last12Months}
            };

            // Uses the same keys as the tile map's 7, 14 and 30 day entries: 0, 10 and 3.
            remindersFilterMap = new Dictionary<int, string>()
            {
                { 0, "Due in 7 days" },
                { 10, "Due in 14 days" },
                { 3, "Due in 30 days" }
            };
        }

        public string GetFilterName(int menuIndex)
        {
            string filterName = "";
            // Unknown or negative indexes return an empty string.
            if(tileFilterMap.ContainsKey(menuIndex))
            {
                filterName = tileFilterMap[menuIndex];
            }

            return filterName;
        }

        public string GetReminderFilterName(int menuIndex)
        {
            string filterName = "";
            if (remindersFilterMap.ContainsKey(menuIndex))
            {
                filterName = remindersFilterMap[menuIndex];
            }

            return filterName;
        }

        public string CalculatePercentageSpending(double totalAmount, double amount)
        {
            string resutString = string.Empty;
            // Zero or negative totals return an empty string, which also keeps the division below
            // from running.
            if (totalAmount <= 0)
            {
                return resutString;
            }
            resutString = CalculatePercentageValue(totalAmount, amount).ToString();
            // For example, a total of 200 and an amount of 50 give "25% of total spent ($200)".
            // The total is shown without decimals.
            resutString = resutString + "% of total spent (" + FormatToCurrency(totalAmount) + ")";
            return resutString;
        }

        public int CalculatePercentageValue(double totalAmount, double amount)
        {
            if (totalAmount <= 0)
            {
                return 0;
            }
            // Math.Round uses banker's rounding: 25 of 200 gives 12.5, which becomes 12, and 1 of
            // 3 gives 33. Amounts above the total give values over 100.
            double potatoValue = 100 * amount / totalAmount;
            return (int) Math.Round(potatoValue);
        }

        public string FormatToCurrency(double inputValue, bool needDecimals = false)
        {
            try
            {
                // C0 rounds to whole dollars and C2 keeps cents; for example, 1234.56 gives
                // "$1,235" or "$1,234.56".
                return string.Format(CultureInfo.CreateSpecificCulture("en-US"), needDecimals ? "{0:C2}" : "{0:C0}", inputValue);
            }
            catch (Exception ex)
            {
                // Any formatting exception yields an empty string.
                return string.Empty;
            }
        }
    }
}
