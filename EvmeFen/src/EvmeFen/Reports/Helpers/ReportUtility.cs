/*
 * Builds shared helpers for the reports screens: StringConstants holds display strings, help IDs
 * and fixed counts; DateStringInfo turns date-range choices into lists of sub-options and into
 * From/To date strings; and Utility checks the SKU name reported by the auth service. Date text
 * flows in a loop: GetSubDateDetails produces labels that GetFromAndToString later parses back, so
 * the label formats in the two methods must stay in step. Dates are formatted with a short date
 * pattern read from the culture of a freshly created thread. SetDateDisplayFormat, which
 * GetDateFromShortKeys calls on every use, replaces the calling thread's culture, so formatting
 * and parsing done afterwards on that thread are affected.
 */
namespace EvmeFen.Reports.Helpers
{
    using System.Collections.Generic;
    using System;
    using Garmevo.Interface;
    using Garmevo.Interface.App;
    using Intuit.Dalvevik.Quicken.Interface.App;
    using System.Globalization;
    using System.Threading;

    /// <summary>
    /// ReportUtility class
    /// </summary>
    public class ReportUtility
    {

        /// <summary>
        /// Class containing all the String Constants that needs to be used in the Reports
        /// </summary>
       public class StringConstants
       {
           /// <summary>
           ///Help content ID thta needs to displayed
           /// </summary>
           public const int HelpContentIDForReportsAndGraphCenter = 49007;

           /// <summary>
           ///Help content ID thta needs to displayed
           /// </summary>
           public const int HelpContentIDForManageToolbarReports = 49030;

           /// <summary>
           ///Help content ID thta needs to displayed
           /// </summary>
           public const int HelpContentIDForManageSavedReports = 49028;

           /// <summary>
           ///Help content ID thta needs to displayed
           /// </summary>
           public const int HelpContentIDForSaveReport = 49014;

           /// <summary>
           /// Enum to hold order of tabs being shown in customization
           /// </summary>
           public enum TabOrder
            {
                /// <summary>
                /// Members take the implicit values 0 through 10 in the order listed, so inserting
                /// or reordering a member renumbers every later one and changes any code that
                /// stores or compares these values as integers.
                /// </summary>
                Display,

                Account,

                Category,

                Payee,

                Tag,

                SuperCategory,

                Securities,

                SecurityAction,

                SecurityType,

                InvestmentGoals,

                /// <summary>
                /// Advance is the last member with the implicit value 10; a member appended after
                /// it would take 11 without renumbering the others.
                /// </summary>
                Advance
            }

            /// <summary>
            /// PayeeSpending ID
            /// </summary>
            public const int ReportTypePayeeSpending = 42;

            /// <summary>
            /// ReportReconcileMenuID ID
            /// </summary>
            public const int ReportReconcileMenuID = 7496;

            /// <summary>
            /// ReportInvestCDBNDMenuID ID
            /// </summary>
            public const int ReportInvestCDBNDMenuID = 7426;

            /// <summary>
            /// ReportInvestIPSummaryMenuID ID
            /// </summary>
            public const int ReportInvestIPSummaryMenuID = 7427;

            /// <summary>
            /// ReportInvestIPDetailMenuID ID
            /// </summary>
            public const int ReportInvestIPDetailMenuID = 7428;

            /// <summary>
            /// Print Report string to be used in the entire report feature
            /// </summary>
            public const string ReportPrint = "Print Report";

            /// <summary>
            /// Show Report string to be used in the entire report feature
            /// </summary>
            public const string ReportShow = "Show Report";

            /// <summary>
            /// Delete Report prompt message 
            /// </summary>
            public const string DeleteReportMeassge = "You are about to permanently delete a saved report.";

            /// <summary>
            /// Delete folder prompt message 
            /// </summary>
            public const string DeleteFolderMeassge = "Delete folder and the {0} report(s) it contains?";

            /// <summary>
            /// These nine codes run consecutively from 0 to 8 and each value is distinct; they are
            /// plain integers rather than an enum, so nothing checks that a compared value falls in
            /// this range.
            /// </summary>
            public const int IncomeCategory = 0;
            public const int ExpenseCategory = 1;
            public const int SubClassCategory = 2;
            public const int BankTransferCategory = 3;
            public const int CreditCardAndTransferCategory = 4;
            public const int CashAccountTransferCategory = 5;
            public const int AssetAccountTransferCategory = 6;
            public const int LiabilityAccountTransferCategory = 7;
            public const int PortfolioAccountTransferCategory = 8;

            /// <summary>
            /// HelpID Of Customization
            /// </summary>
            public const int HelpContentIdForCustomization = 49011;

            /// <summary>
            /// paye missing help id
            /// </summary>
            public const int HelpContentIdForPayeeMissing = 49027;

            /// <summary>
            /// Number of years listed. Used in app and in graph
            /// </summary>
            public const int NumberOfYearValue = 5;

            /// <summary>
            /// Number of quarters listed. Used in app and in graph
            /// </summary>
            public const int NumberOfQuarterValue = 5;

            /// <summary>
            /// Number of months listed. Used in app and in graph
            /// </summary>
            public const int NumberOfMonthValue = 12;

            /// <summary>
            /// Number of days listed. Used in app and in graph
            /// </summary>
            public const int NumberOfDaysValue = 2;

            /// <summary>
            /// Rotate Angle
            /// </summary>
            public const int RotateAngle = 180;

            /// <summary>
            /// AutoSaveTypeValue: Save report with show alerts value
            /// </summary>
            public const int ShowAlertsValue = 0;

            /// <summary>
            /// AutoSaveTypeValue: Save report with lock report value
            /// </summary>
            public const int LockReportValue = 1;

            /// <summary>
            /// AutoSaveTypeValue: Save report with auto update value
            /// </summary>
            public const int AutoUpdateValue = 2;


            #region DateString

            #region Type_DISPLAYSTRING


            /// <summary>
            /// Daily Type
            /// </summary>
            public const string Daily = "Daily";


            /// <summary>
            /// GetFromAndToString handles this as the Sunday-to-Saturday week containing today;
            /// GetSubDateDetails has no branch for it and returns an empty list.
            /// </summary>
            public const string CurrentWeek = "Current week";

            /// <summary>
            /// Monthly Type
            /// </summary>
            public const string Monthly = "Monthly";

            /// <summary>
            /// Serves both as the first entry of the monthly list built by GetSubDateDetails and as
            /// a date type accepted by GetFromAndToString; passed as dateValue, it selects the
            /// current month and is not parsed as a month label.
            /// </summary>
            public const string CurrentMonth = "Current month";

            /// <summary>
            /// Custom to date
            /// </summary>
            public const string CustomToDate = "Custom to date";

            /// <summary>
            /// Prior Year Period
            /// </summary>
            public const string PriorYear = "Prior year period";

            /// <summary>
            /// Custom Dates
            /// </summary>
            public const string CustomDate = "Custom dates";

            /// <summary>
            /// Quaterly Type
            /// </summary>
            public const string Quarterly = "Quarterly";

            /// <summary>
            /// Current Quarter
            /// </summary>
            public const string CurrentQuarter = "Current quarter";

            /// <summary>
            /// Yearly Type
            /// </summary>
            public const string Yearly = "Yearly";

            /// <summary>
            /// Current Year
            /// </summary>
            public const string CurrentYear = "Current year";

            /// <summary>
            /// Week to date
            /// </summary>
            public const string WeekToDate = "Week to date";

            /// <summary>
            /// Month to Date
            /// </summary>
            public const string MonthToDate = "Month to date";

            /// <summary>
            /// Quarter to Date
            /// </summary>
            public const string QuarterToDate = "Quarter to date";

            /// <summary>
            /// Year to Date
            /// </summary>
            public const string YearToDate = "Year to date";

            /// <summary>
            /// Earliest to Date
            /// </summary>
            public const string EarliestToDate = "Earliest to date";

            /// <summary>
            /// Include All Dates
            /// </summary>
            public const string IncludeAllDates = "Include all dates";

            /// <summary>
            /// Last Week
            /// </summary>
            public const string LastWeek = "Last week";

            /// <summary>
            /// Last Month
            /// </summary>
            public const string LastMonth = "Last month";

            /// <summary>
            /// Last Quarter 
            /// </summary>
            public const string LastQuarter = "Last quarter";

            /// <summary>
            /// Last Year 
            /// </summary>
            public const string LastYear = "Last year";

            /// <summary>
            /// Last 7 Days
            /// </summary>
            public const string Last7Days = "Last 7 days";

            /// <summary>
            /// Last 30 Days
            /// </summary>
            public const string Last30Days = "Last 30 days";

            /// <summary>
            /// Last 12 month 
            /// </summary>
            public const string Last12Months = "Last 12 months";

            #endregion Type_DisplayString

            #region SelectionPanelWidth

            /// <summary>
            /// Width for Control panel
            /// </summary>
            public const int SelectionPanelValue = 45;

            /// <summary>
            /// Width for Control panel
            /// </summary>
            public const int DatePanelValue = 55;


            #endregion SelectionPanelWidth
            #endregion

            #region Tab_Header

            /// <summary>
            /// TabDisplay header
            /// </summary>
            public const string TabDisplayHeader = "Display";

            /// <summary>
            /// TabAccounts header
            /// </summary>
            public const string TabAccountsHeader = "Accounts";

            /// <summary>
            /// TabCategories header
            /// </summary>
            public const string TabCategoriesHeader = "Categories";

            /// <summary>
            /// TabPayees header
            /// </summary>
            public const string TabPayeesHeader = "Payees";

            /// <summary>
            /// TabTags header
            /// </summary>
            public const string TabTagsHeader = "Tags";

            /// <summary>
            /// TabCategoryGroup header
            /// </summary>
            public const string TabCategoryGroupsHeader = "Category Groups";

            /// <summary>
            /// TabActions header
            /// </summary>
            public const string TabActionsHeader = "Actions";

            /// <summary>
            /// TabSecurities header
            /// </summary>
            public const string TabSecuritiesHeader = "Securities";

            /// <summary>
            /// TabSecurityTypes header
            /// </summary>
            public const string TabSecurityTypesHeader = "Security Types";

            /// <summary>
            /// InvestingGoals header
            /// </summary>
            public const string TabInvestingGoalsHeader = "Investing Goals";

            /// <summary>
            /// Advanced header
            /// </summary>
            public const string TabAdvancedHeader = "Advanced";
            #endregion

            /// <summary>
            /// ShowGraph
            /// </summary>
            public const int ShowGraph = 2;

            /// <summary>
            /// ShowReport
            /// </summary>
            public const int ShowReport = 1;

            /// <summary>
            /// DateErrorCustomMessage
            /// </summary>
            public const string DateErrorCustomMessage = "End date cannot precede start date.";

            /// <summary>
            /// DateErrorCustomToMessage
            /// </summary>
            public const string DateErrorCustomToMessage = "Start date cannot exceed today's date.";

            /// <summary>
            /// DateErrorMessage
            /// </summary>
            public const string DateErrorMessage = "Enter a valid date.";

            /// <summary>
            /// AccountSelectionValidationErrorMessage
            /// </summary>
            public const string AccountSelectionValidationErrorMessage = "Please select at least one account";

            /// <summary>
            /// MySavedReports
            /// </summary>
            public const string MySavedReports = "My saved reports";

            /// <summary>
            /// NewFolder
            /// </summary>
            public const string CreateNewFolder = "<create new report folder>";

            /// <summary>
            /// InfoToolTipForSaveHistory
            /// </summary>
            public const string InfoToolTipForSaveHistory = "Enable this to save your report history.\nWhen you create several versions of a single report with different criteria (for example, a transaction report with several different date ranges), Garmevo creates a copy of each version with the specified criteria. You can access any version in the report history from the report history list on the left of the report.";
        }

        /// <summary>
        /// Class containing all the date strings utilities
        /// </summary>
        public class DateStringInfo
        {
            #region SupportedKeysFordate
            /// <summary>
            /// Supported keys - 
            /// </summary>
            private static char[] supportedKeys = new char[]
                                    {
                                        '/',
                                        '-',
                                        '.',
                                        '@',
                                        '#',
                                        't',
                                        'T',
                                        'y',
                                        'Y',
                                        'r',
                                        'R',
                                        'm',
                                        'M',
                                        'h',
                                        'H',
                                        'w',
                                        'W',
                                        'k',
                                        'K',
                                        '+',
                                        '=',
                                        '-',
                                        '_'
                                    };
            #endregion SupportedKeysFordate

            /// <summary>
            /// Get Current System Date Format
            /// </summary>
            /// <returns>Get Current System Date Format</returns>
            private static string GetCurrentSystemDateFormat()
            {
                // Reads the culture of a newly constructed Thread object that is never started,
                // not of Thread.CurrentThread, so a culture the caller has set on its own thread,
                // such as the one SetDateDisplayFormat installs, is not where this pattern comes
                // from.
                Thread unused = new Thread(delegate () { });
                // Every From/To string and every daily list entry in this class is formatted with
                // this pattern, and GetDateFromString parses with it.
                return unused.CurrentCulture.DateTimeFormat.ShortDatePattern;
            }

            /// <summary>
            /// Get Date from string
            /// </summary>
            /// <param name="stringDate">String Date</param>
            /// <param name="date">Date</param>
            /// <returns>Date Time</returns>
            public static bool GetDateFromString(string stringDate, out DateTime date)
            {
                // The pattern comes from the culture above, but month names and separators come
                // from the invariant culture, and DateTimeStyles.None allows no surrounding
                // whitespace; a null, empty or mismatching string makes TryParseExact return false
                // and sets date to DateTime.MinValue.
                return DateTime.TryParseExact(stringDate, GetCurrentSystemDateFormat(), DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out date);
            }

            /// <summary>
            /// Source Date to string
            /// </summary>
            /// <param name="date">Date</param>
            /// <returns>Date In String</returns>
            public static string GetStringFromDate(DateTime date)
            {
                // Formats with the same pattern GetDateFromString parses, but separators and any
                // names in the pattern come from the calling thread's current culture, so output
                // can change after SetDateDisplayFormat or another culture change on that thread.
                return date.ToString(GetCurrentSystemDateFormat());
            }

           

            /// <summary>
            /// Sets date format for reports.
            /// </summary>
            public static void SetDateDisplayFormat()
            {
                Thread unused = new Thread(delegate () { });
                if (unused != null)
                {
                    // Builds a separate, writable CultureInfo from the current culture's name, so
                    // its short date pattern can be set without altering the current culture
                    // object.
                    CultureInfo cultureIno = CultureInfo.CreateSpecificCulture(CultureInfo.CurrentCulture.Name);
                    // Only the short date pattern is overwritten; number, currency and the other
                    // date settings stay those of the named culture.
                    cultureIno.DateTimeFormat.ShortDatePattern = unused.CurrentCulture.DateTimeFormat.ShortDatePattern;
                    // Replaces the calling thread's culture, which affects all later
                    // culture-sensitive formatting and parsing on this thread, not only report
                    // dates.
                    Thread.CurrentThread.CurrentCulture = cultureIno;
                }
            }

            /// <summary>
            /// Get sub date details
            /// </summary>
            /// <param name="subDateType">Date Type</param>
            /// <returns>List of display string</returns>
            public static List<string> GetSubDateDetails(string subDateType)
            {
                // Separator entry placed right after the "current" option in every populated list,
                // so actual period entries always start at index 2.
                const string LineMessage = "--------------";
                // Daily entries use the system short date pattern so GetFromAndToString can pass a
                // chosen entry through unchanged as both From and To.
                string formatDate = DateStringInfo.GetCurrentSystemDateFormat();
                // Returned empty when subDateType matches none of Daily, Monthly, Quarterly or
                // Yearly; matching is exact and case-sensitive, and a null type also yields an
                // empty list.
                List<string> dateListValues = new List<string>();
                if (ReportUtility.StringConstants.Daily == subDateType)
                {
                    // "Today" is a literal rather than a constant; GetFromAndToString checks for
                    // the same literal, or an empty value, to mean the current day.
                    dateListValues.Add("Today");
                    dateListValues.Add(LineMessage);
                    DateTime sourceDate = DateTime.Now;
                    // NumberOfDaysValue is 2, so the list holds today's and yesterday's dates
                    // after the separator: four entries in all.
                    for (int counter = 0; counter < ReportUtility.StringConstants.NumberOfDaysValue; counter++)
                    {
                        dateListValues.Add(sourceDate.ToString(formatDate));
                        sourceDate = sourceDate.AddDays(-1);
                    }
                }
                else if (ReportUtility.StringConstants.Monthly == subDateType)
                {
                    dateListValues.Add(ReportUtility.StringConstants.CurrentMonth);
                    dateListValues.Add(LineMessage);
                    DateTime sourceDate = DateTime.Now;
                    // The loop uses <= and so adds NumberOfMonthValue + 1 labels, 13 in all: the
                    // current month and the 12 before it, making 15 entries with the two leading
                    // ones.
                    for (int counter = 0; counter <= ReportUtility.StringConstants.NumberOfMonthValue; counter++)
                    {
                        // The label is a three-letter English month abbreviation, a hyphen and a
                        // two-digit year, fixed to en-US so GetFromAndToString can parse it back
                        // with "dd-MMM-yy" whatever the system culture; AddMonths clamps the day,
                        // for example 31st to 30th, but never skips a month.
                        dateListValues.Add(sourceDate.ToString("MMM-yy", new CultureInfo("en-US")));
                        sourceDate = sourceDate.AddMonths(-1);
                    }
                }
                else if (ReportUtility.StringConstants.Quarterly == subDateType)
                {
                    dateListValues.Add(ReportUtility.StringConstants.CurrentQuarter);
                    dateListValues.Add(LineMessage);
                    DateTime sourceDate = DateTime.Now;
                    const int QuaterOffSetValue = 2;
                    const int MonthOfAQuater = 3;
                    // Integer division maps a month to its quarter: months 1 to 3 give 1, 4 to 6
                    // give 2, and so on; for May, (5 + 2) / 3 = 2.
                    int monthValue = (sourceDate.Month + QuaterOffSetValue) / MonthOfAQuater;
                    // First month of that quarter: for May, 2 * 3 - 2 = 4, so the loop starts at
                    // April 1.
                    DateTime date = new DateTime(sourceDate.Year, (monthValue * MonthOfAQuater) - QuaterOffSetValue, 1);
                    // NumberOfQuarterValue is 5, giving the current quarter and the four before
                    // it.
                    for (int counter = 0; counter < ReportUtility.StringConstants.NumberOfQuarterValue; counter++)
                    {
                        string quaterDate = string.Empty;
                        // Recomputed every pass because the date moves back three months each
                        // time: from an April start the quarters come out 2, 1, 4, 3, 2, with the
                        // year dropping when January steps back to October.
                        int valueOfQuarter = (date.Month + QuaterOffSetValue) / MonthOfAQuater;
                        // Only 1 to 4 can occur here, so every label gets exactly one ordinal
                        // suffix.
                        if (valueOfQuarter == 1)
                        {
                            quaterDate = valueOfQuarter + "st";
                        }
                        else if (valueOfQuarter == 2)
                        {
                            quaterDate = valueOfQuarter + "nd";
                        }
                        else if (valueOfQuarter == 3)
                        {
                            quaterDate = valueOfQuarter + "rd";
                        }
                        else if (valueOfQuarter == 4)
                        {
                            quaterDate = valueOfQuarter + "th";
                        }

                        // Produces labels such as "2nd qtr " followed by the four-digit year;
                        // GetFromAndToString reads the quarter from the first character and the
                        // year from the last space-separated token, so both ends of this format
                        // must be kept.
                        quaterDate = quaterDate + " qtr " + date.ToString("yyyy");
                        dateListValues.Add(quaterDate);
                        date = date.AddMonths(-MonthOfAQuater);
                    }
                }
                else if (ReportUtility.StringConstants.Yearly == subDateType)
                {
                    dateListValues.Add(ReportUtility.StringConstants.CurrentYear);
                    dateListValues.Add(LineMessage);
                    // Years are listed from the current one downward, NumberOfYearValue (5) of
                    // them, as plain integers that GetFromAndToString converts back with
                    // Convert.ToInt32.
                    int yearValue = DateTime.Now.Year;
                    for (int counter = 0; counter < ReportUtility.StringConstants.NumberOfYearValue; counter++)
                    {
                        dateListValues.Add(yearValue.ToString());
                        yearValue--;
                    }
                }

                // Callers receive a new list on each call, so changes they make to it do not
                // affect later calls.
                return dateListValues;
            }

            /// <summary>
            /// Get the from and to String
            /// </summary>
            /// <param name="dateType">Date type</param>
            /// <param name="fromValue">from value string</param>
            /// <param name="toValue">to value string</param>
            /// <param name="dateValue">date value</param>
            public static void GetFromAndToString(string dateType, out string fromValue, out string toValue, string dateValue = "")
            {
                // Both outputs start as today's date, so a dateType matched by no branch below,
                // including the custom types and null, returns today for From and To.
                string formatDate = DateStringInfo.GetCurrentSystemDateFormat();
                DateTime sourceDate = DateTime.Now;
                fromValue = sourceDate.ToString(formatDate);
                toValue = sourceDate.ToString(formatDate);

                if (dateType == StringConstants.Daily)
                {
                    // Any other value is returned as given without parsing, so it must already be
                    // in the system short date pattern, as the daily entries from
                    // GetSubDateDetails are.
                    if (string.IsNullOrEmpty(dateValue) || dateValue == "Today")
                    {
                        fromValue = sourceDate.ToString(formatDate);
                        toValue = sourceDate.ToString(formatDate);
                    }
                    else
                    {
                        fromValue = dateValue;
                        toValue = dateValue;
                    }
                }
                else if (dateType == StringConstants.CurrentWeek)
                {
                    DateTime fromDate = DateTime.Now; ;
                    // DayOfWeek counts Sunday as 0, so stepping back that many days lands on
                    // Sunday: on a Wednesday (3) From is three days earlier and To, six days
                    // later, is the following Saturday.
                    fromDate = fromDate.AddDays(-(int)DateTime.Now.DayOfWeek);
                    fromValue = fromDate.ToString(formatDate);
                    toValue = fromDate.AddDays(6).ToString(formatDate);
                }
                else if (dateType == StringConstants.Monthly || dateType == StringConstants.CurrentMonth)
                {
                    DateTime tempDate = DateTime.Now;
                    DateTime fromDate = new DateTime(tempDate.Year, tempDate.Month, 1);
                    // Adding a month to the 1st and stepping back a day gives the month's last day
                    // whatever its length, 28 or 29 for February.
                    DateTime toDate = fromDate.AddMonths(1).AddDays(-1);
                    // A month label from the monthly list picks that month; an empty value or
                    // CurrentMonth keeps the current month.
                    if (!string.IsNullOrEmpty(dateValue) && dateValue != StringConstants.CurrentMonth)
                    {
                        // "01-" is prefixed so the label parses as a full date with "dd-MMM-yy" in
                        // en-US; ParseExact throws FormatException for any value not in that
                        // shape, and the two-digit year is expanded by the en-US calendar's
                        // two-digit-year rule.
                        var parsedDate = DateTime.ParseExact("01" + "-" + dateValue, "dd-MMM-yy", new CultureInfo("en-US"));
                        fromDate = new DateTime(parsedDate.Year, parsedDate.Month, 1);
                        toDate = fromDate.AddMonths(1).AddDays(-1);
                    }

                    fromValue = fromDate.ToString(formatDate);
                    toValue = toDate.ToString(formatDate);
                }
                else if (dateType == StringConstants.Quarterly || dateType == StringConstants.CurrentQuarter)
                {
                    const int ValueOf2 = 2;
                    const int ValueOf3 = 3;
                    DateTime dt = DateTime.Now;
                    // (month + 2) / 3 * 3 gives the last month of the current quarter: for May, 7
                    // / 3 = 2, times 3 = 6.
                    var quate = (dt.Month + ValueOf2) / ValueOf3 * ValueOf3;
                    DateTime fromDate;
                    DateTime toDate;
                    if (string.IsNullOrEmpty(dateValue) || dateValue == StringConstants.CurrentQuarter)
                    {
                        // The quarter runs from the 1st of month quate - 2 to the last day of
                        // month quate; for May, April 1 to June 30.
                        fromDate = new DateTime(dt.Year, quate - ValueOf2, 1);
                        toDate = new DateTime(dt.Year, quate, DateTime.DaysInMonth(dt.Year, quate));
                    }
                    else
                    {
                        dt = DateTime.Now;
                        int selectedyear = dt.Year;
                        int selectedQty = 1;
                        if (!string.IsNullOrEmpty(dateValue))
                        {
                            // Expects the label shape GetSubDateDetails builds: the last token is
                            // the year and the first character of the first token is the quarter
                            // digit.
                            var str1 = dateValue.Split(' ');
                            if (str1 != null && str1.Length > 0)
                            {
                                // Convert.ToInt32 throws FormatException when the last token is
                                // not an integer.
                                selectedyear = Convert.ToInt32(str1[str1.Length - 1]);
                                // Only the first character is read, so "2nd" yields 2; a digit
                                // outside 1 to 4 would give a month outside 1 to 12 below and make
                                // the DateTime constructor throw ArgumentOutOfRangeException.
                                selectedQty = Convert.ToInt32(str1[0].ToString().Substring(0, 1));
                            }
                        }

                        // Quarter q starts in month (q - 1) * 3 + 1, that is 1, 4, 7 or 10; for
                        // "2nd" this is April 1.
                        fromDate = new DateTime(selectedyear, ((selectedQty - 1) * 3) + 1, 1);
                        dt = fromDate.AddMonths(3);
                        // Three months past the start, minus one day, is the quarter's last day:
                        // June 30 for the second quarter.
                        toDate = dt.AddDays(-1);
                    }

                    fromValue = fromDate.ToString(formatDate);
                    toValue = toDate.ToString(formatDate);
                }
                else if (dateType == StringConstants.Yearly || dateType == StringConstants.CurrentYear)
                {
                    DateTime fromDate, toDate;
                    if (string.IsNullOrEmpty(dateValue) || dateValue == StringConstants.CurrentYear)
                    {
                        DateTime currentDate = DateTime.Now;
                        fromDate = new DateTime(currentDate.Year, 1, 1);
                        toDate = new DateTime(currentDate.Year, 12, 31);
                    }
                    else
                    {
                        // The value is a year from the yearly list; Convert.ToInt32 throws
                        // FormatException for non-integer text, and a year outside 1 to 9999 makes
                        // the DateTime constructor throw.
                        int value = Convert.ToInt32(dateValue);
                        fromDate = new DateTime(value, 1, 1);
                        toDate = new DateTime(value, 12, 31);
                    }

                    fromValue = fromDate.ToString(formatDate);
                    toValue = toDate.ToString(formatDate);
                }
                else if (dateType == StringConstants.WeekToDate)
                {
                    DateTime fromDate = DateTime.Now;
                    // From is the Sunday that starts this week and To is now, so on a Sunday both
                    // are today.
                    fromDate = fromDate.AddDays(-(int)DateTime.Now.DayOfWeek);

                    fromValue = fromDate.ToString(formatDate);
                    fromDate = DateTime.Now;
                    toValue = fromDate.ToString(formatDate);
                }
                else if (dateType == StringConstants.MonthToDate)
                {
                    DateTime tempDate = DateTime.Now;
                    DateTime fromDate = new DateTime(tempDate.Year, tempDate.Month, 1);
                    var toDate = DateTime.Now;
                    fromValue = fromDate.ToString(formatDate);
                    toValue = toDate.ToString(formatDate);
                }
                else if (dateType == StringConstants.QuarterToDate)
                {
                    DateTime dt = DateTime.Now;
                    const int ValueOf2 = 2;
                    const int ValueOf3 = 3;
                    // Same quarter arithmetic as the Quarterly branch: for May, quate is 6 and
                    // From is April 1, with To being now.
                    var quate = (dt.Month + ValueOf2) / ValueOf3 * ValueOf3;
                    DateTime fromDate = new DateTime(dt.Year, quate - ValueOf2, 1);
                    var toDate = DateTime.Now;
                    fromValue = fromDate.ToString(formatDate);
                    toValue = toDate.ToString(formatDate);
                }
                else if (dateType == StringConstants.YearToDate)
                {
                    var currentDate = DateTime.Now;
                    // From is January 1 of the current year, To is now.
                    var fromDate = new DateTime(currentDate.Year, 1, 1);
                    var toDate = DateTime.Now;

                    fromValue = fromDate.ToString(formatDate);
                    toValue = toDate.ToString(formatDate);
                }
                else if (dateType == StringConstants.EarliestToDate || dateType == StringConstants.IncludeAllDates)
                {
                    DateTime fromDate = DateTime.Now;
                    // Goes back 24 months plus the current month number, which always lands in
                    // December three years before the current year while keeping today's day
                    // number: in May, 24 + 5 = 29 months back.
                    fromDate = fromDate.AddMonths(-(24 + DateTime.Now.Month));

                    fromValue = fromDate.ToString(formatDate);
                    fromDate = DateTime.Now;
                    toValue = fromDate.ToString(formatDate);
                }
                else if (dateType == StringConstants.LastWeek)
                {
                    DateTime fromDate = DateTime.Now;
                    // Back to this week's Sunday, then one more day to the previous Saturday,
                    // which is To; six days before that is the previous Sunday, which is From. On
                    // a Wednesday, To is four days earlier and From ten days earlier.
                    fromDate = fromDate.AddDays(-(int)DateTime.Now.DayOfWeek);
                    fromDate = fromDate.AddDays(-1);
                    toValue = fromDate.ToString(formatDate);
                    fromDate = fromDate.AddDays(-6);
                    fromValue = fromDate.ToString(formatDate);
                }
                else if (dateType == StringConstants.LastMonth)
                {
                    var DateValue = DateTime.Now;
                    // Starts from the 1st of this month before subtracting, so the result is
                    // always the 1st of the previous month; in January that is December 1 of the
                    // prior year.
                    var fromDate = new DateTime(DateValue.Year, DateValue.Month, 1).AddMonths(-1);
                    var toDate = fromDate.AddMonths(1).AddDays(-1);

                    fromValue = fromDate.ToString(formatDate);
                    toValue = toDate.ToString(formatDate);
                }
                else if (dateType == StringConstants.LastQuarter)
                {
                    DateTime dt = DateTime.Now;
                    const int ValueOf2 = 2;
                    const int ValueOf3 = 3;
                    var quate = (dt.Month + ValueOf2) / ValueOf3 * ValueOf3;
                    // The current quarter's start moved back three months: in February, quate is
                    // 3, the quarter starts January 1, and From becomes October 1 of the previous
                    // year with To December 31.
                    var fromDate = new DateTime(dt.Year, quate - ValueOf2, 1).AddMonths(-ValueOf3);
                    var toDate = fromDate.AddMonths(ValueOf3).AddDays(-1);

                    fromValue = fromDate.ToString(formatDate);
                    toValue = toDate.ToString(formatDate);
                }
                else if (dateType == StringConstants.LastYear)
                {
                    DateTime dtValue = DateTime.Now;
                    // The whole previous calendar year, January 1 to December 31.
                    var fromDate = new DateTime(dtValue.Year - 1, 1, 1);
                    var toDate = new DateTime(dtValue.Year - 1, 12, 31);

                    fromValue = fromDate.ToString(formatDate);
                    toValue = toDate.ToString(formatDate);
                }
                else if (dateType == StringConstants.Last7Days)
                {
                    DateTime fromDate = DateTime.Now;
                    // Six days back, not seven, because the range includes today: seven days in
                    // all.
                    fromDate = fromDate.AddDays(-6);

                    fromValue = fromDate.ToString(formatDate);
                    fromDate = DateTime.Now;
                    toValue = fromDate.ToString(formatDate);
                }
                else if (dateType == StringConstants.Last30Days)
                {
                    DateTime fromDate = DateTime.Now;
                    // 29 days back so the range, today included, covers 30 days.
                    fromDate = fromDate.AddDays(-29);

                    fromValue = fromDate.ToString(formatDate);
                    fromDate = DateTime.Now;
                    toValue = fromDate.ToString(formatDate);
                }
                else if (dateType == StringConstants.Last12Months)
                {
                    DateTime fromDate = DateTime.Now;
                    // A year back and then one day forward, so the range is a full year ending
                    // today: on the 15th of a month, From is the 16th of that month a year
                    // earlier.
                    fromDate = fromDate.AddMonths(-12);
                    fromDate = fromDate.AddDays(1);
                    fromValue = fromDate.ToString(formatDate);

                    fromDate = DateTime.Now;
                    toValue = fromDate.ToString(formatDate);
                }
            }

            /// <summary>
            /// Check Can Show Custom Dates
            /// </summary>
            /// <param name="dateSelectionValue">Selected Date Value</param>
            /// <returns>true should show custom dates</returns>
            public static bool CanShowCustomDates(string dateSelectionValue)
            {
                // The literal equals StringConstants.CustomToDate, so true is returned for exactly
                // the two custom range types; the comparison is case-sensitive.
                if (ReportUtility.StringConstants.CustomDate == dateSelectionValue || "Custom to date" == dateSelectionValue)
                {
                    return true;
                }

                return false;
            }

           /// <summary>
            /// Gets date from shortkeys
            /// </summary>
            /// <param name="shortkey">shortkey to to evaluate</param>
            /// <param name="sourecDate">Source Date</param>
            /// <param name="dateValue">Date Value</param>
            /// <returns>Date Time value</returns>
            public static bool GetDateFromShortKeys(string shortkey, DateTime sourecDate, out DateTime dateValue)
            {
                // Resets the calling thread's culture on every call, before any date is computed;
                // see SetDateDisplayFormat for what that changes.
                SetDateDisplayFormat();
                bool returnValue = false;
                // dateValue starts as the source date, so a false return, for a null, empty or
                // unrecognised key, leaves the caller with the source date unchanged.
                dateValue = sourecDate;

                if (!string.IsNullOrEmpty(shortkey))
                {
                    // Success is assumed here; only the final else branch turns it back to false.
                    returnValue = true;
                    if (shortkey == "T" || shortkey == "t")
                    {
                        // Unlike the other letter keys, this keeps the current time of day as well
                        // as today's date; the branches that build a new DateTime return midnight.
                        dateValue = DateTime.Now;
                    }
                    else if (shortkey == "M" || shortkey == "m")
                    {
                        dateValue = new DateTime(sourecDate.Year, sourecDate.Month, 1);
                        // A source already on the 1st moves to the 1st of the next month, so
                        // repeated presses step forward one month at a time.
                        if (dateValue.Day == sourecDate.Day)
                        {
                            dateValue = dateValue.AddMonths(1);
                        }
                    }
                    else if (shortkey == "Y" || shortkey == "y")
                    {
                        dateValue = new DateTime(sourecDate.Year, 1, 1);
                        // From January 1 the key steps back a year, so repeated presses walk to
                        // earlier New Year's days.
                        if (dateValue.Month == sourecDate.Month && dateValue.Day == sourecDate.Day)
                        {
                            dateValue = dateValue.AddYears(-1);
                        }
                    }
                    else if (shortkey == "R" || shortkey == "r")
                    {
                        dateValue = new DateTime(sourecDate.Year, 12, 31);
                        // From December 31 the key moves to December 31 of the next year, so
                        // repeated presses walk forward a year at a time.
                        if (dateValue.Month == sourecDate.Month && dateValue.Day == sourecDate.Day)
                        {
                            dateValue = dateValue.AddYears(1);
                        }
                    }
                    else if (shortkey == "H" || shortkey == "h")
                    {
                        // Last day of the source month, taken from DaysInMonth so month length and
                        // leap years are handled.
                        dateValue = new DateTime(sourecDate.Year, sourecDate.Month, DateTime.DaysInMonth(sourecDate.Year, sourecDate.Month));
                        if (dateValue.Day == sourecDate.Day)
                        {
                            // AddMonths clamps the day (from January 31 it gives the 28th or 29th,
                            // from April 30 it gives May 30), so the next line recomputes the last
                            // day of the new month.
                            dateValue = dateValue.AddMonths(1);
                            dateValue = new DateTime(dateValue.Year, dateValue.Month, DateTime.DaysInMonth(dateValue.Year, dateValue.Month));
                        }
                    }
                    else if (shortkey == "K" || shortkey == "k")
                    {
                        // Steps back to Sunday (DayOfWeek 0) and then forward six days to the
                        // Saturday ending the source's week.
                        dateValue = sourecDate.AddDays(-(int)sourecDate.DayOfWeek);
                        dateValue = dateValue.AddDays(6);
                        // Only day numbers are compared, but the two dates are at most six days
                        // apart, so equal days mean the source is already that Saturday; the
                        // following Saturday is then used.
                        if (dateValue.Day == sourecDate.Day)
                        {
                            dateValue = dateValue.AddDays(7);
                        }
                    }
                    else if (shortkey == "W" || shortkey == "w")
                    {
                        dateValue = sourecDate.AddDays(-(int)sourecDate.DayOfWeek);
                        // When the source is already a Sunday, the Sunday a week earlier is used
                        // instead, so repeated presses step back one week at a time.
                        if (dateValue.Day == sourecDate.Day)
                        {
                            dateValue = dateValue.AddDays(-7);
                        }
                    }
                    else if (shortkey == "Add" || shortkey == "OemPlus")
                    {
                        // Plus and minus arrive as key names rather than characters; they step one
                        // day and keep the source's time of day.
                        dateValue = sourecDate.AddDays(1);
                    }
                    else if (shortkey == "Subtract" || shortkey == "OemMinus")
                    {
                        dateValue = sourecDate.AddDays(-1);
                    }
                    else
                    {
                        // Any other key, including a supported character with no branch above such
                        // as '/', reports false and leaves dateValue as the source date.
                        returnValue = false;
                    }
                }

                return returnValue;
            }

            /// <summary>
            /// get short date key support list/
            /// </summary>
            /// <param name="shortkey">shortkey</param>
            /// <returns>true if supported</returns>
            public static bool IsDateFromShortKeysSupported(string shortkey)
            {
                bool returnValue = false;
                // Each supported character is turned into a one-character string before
                // comparison, so only single-character keys can match; null, empty and longer
                // strings return false.
                for (int key = 0; key < supportedKeys.Length; key++)
                {
                    // The comparison is case-sensitive, which is why both cases of each letter
                    // appear in supportedKeys.
                    if (shortkey == supportedKeys[key].ToString())
                    {
                        returnValue = true;
                        break;
                    }
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Utility
        /// </summary>
        public class Utility
        {
            /// <summary>
            /// Get Current SKU name
            /// </summary>
            /// <returns>true if the SKU is starter else false</returns>
            public static bool IsStarter()
            {
                // Resolves the auth service registered under the full interface name; when nothing
                // is resolved the method returns false.
                IAuth auth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                if (auth != null)
                {
                    string skuName = auth.GetSkuName();
                    // Both comparisons are ordinal and ignore case, and either of the two names
                    // counts as a match; a null SKU name compares unequal and leads to false.
                    if (string.Compare(skuName, "QNUE", StringComparison.OrdinalIgnoreCase) == 0 ||
                        string.Compare(skuName, "STARTER", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Get Current SKU name
            /// </summary>
            /// <returns>true if the SKU is small business else false</returns>
            public static bool IsBusiness()
            {
                // Resolved the same way as in IsStarter; each check resolves the service again
                // rather than caching it.
                IAuth auth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                if (auth != null)
                {
                    string skuName = auth.GetSkuName();
                    // A single name is accepted, compared ordinally ignoring case; any other name,
                    // including null, returns false.
                    if (string.Compare(skuName, "HAB", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Get Current SKU name
            /// </summary>
            /// <returns>true if the SKU is rental property manager else false</returns>
            public static bool IsRentalProperty()
            {
                // Same resolution and null handling as IsStarter and IsBusiness.
                IAuth auth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
                if (auth != null)
                {
                    string skuName = auth.GetSkuName();
                    // Ordinal, case-insensitive match against a single name; the three checks test
                    // different names, so at most one of them is true for a given SKU.
                    if (string.Compare(skuName, "RPM", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }
}
