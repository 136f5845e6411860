/*
 * Converts an AccountSubtotalData payload into bindable values for the subtotal popup. It copies
 * the heading, adds a dollar sign to the total and to each row amount, and derives the font size,
 * the minimum width and which arrow shows from the two flags. All the work runs once in the
 * constructor, which then raises a change notification for each property it set.
 */
using EvmeFen.AccountSubtotal.Models;
using Garmevo.Interface.App;
using System;
using System.Collections.Generic;

namespace EvmeFen.AccountSubtotal.ViewModels
{
    internal class AccountSubtotalVM : ViewModelBase
    {

        #region Properties

        public string MainAccountGroup { get; set; }
        public string TotalAmount { get; set; }
        public List<Subtotal> AccountSubtotals { get; set; }
        private AccountSubtotalData accountSubtotalData { get; set; }
        public int TextFontSize { get; set; }
        public int MinWindowWidth { get; set; }
        public bool LeftArrow { get; set; }
        public bool RightArrow { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public AccountSubtotalVM(AccountSubtotalData acctSubtotalData)
        {
            accountSubtotalData = acctSubtotalData;
            MainAccountGroup = accountSubtotalData.MainAccountGroup;
            TotalAmount = AddCurrencyToAmount(accountSubtotalData.TotalAmount);
            AccountSubtotals = accountSubtotalData.AccountSubtotals;
            // AccountSubtotals must not be null. The rows are the payload's own objects, so this
            // loop rewrites their Amount strings in place rather than in copies.
            for (int subtotalIndex = 0; subtotalIndex < AccountSubtotals.Count; subtotalIndex++)
            {
                AccountSubtotals[subtotalIndex].Amount = AddCurrencyToAmount(AccountSubtotals[subtotalIndex].Amount);
            }
            TextFontSize = acctSubtotalData.LargeFontMode ? 15 : 11;
            MinWindowWidth = acctSubtotalData.LargeFontMode ? 270 : 235;
            // Exactly one of the two arrow flags is true, chosen by AcctBarOnRight.
            LeftArrow = !accountSubtotalData.AcctBarOnRight;
            RightArrow = accountSubtotalData.AcctBarOnRight;
            RaisePropertyChanged(() => MainAccountGroup);
            RaisePropertyChanged(() => TotalAmount);
            RaisePropertyChanged(() => AccountSubtotals);
            RaisePropertyChanged(() => TextFontSize);
            RaisePropertyChanged(() => MinWindowWidth);
            RaisePropertyChanged(() => LeftArrow);
            RaisePropertyChanged(() => RightArrow);
        }

        /// <summary>
        /// Parses only to check that the text is a number and whether it is negative. The result
        /// keeps the caller's own text with a sign-aware prefix: "12.50" becomes "$12.50", and
        /// "-3.00" becomes "-$3.00" by dropping the first character. Null, empty or unparseable
        /// input becomes an empty string.
        /// </summary>
        private string AddCurrencyToAmount(string amount)
        {
            if (Double.TryParse(amount, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double result))
            {
                if (result >= 0)
                {
                    return "$" + amount;
                }
                else
                {
                    return "-$" + amount.Substring(1);
                }
            }
            else
            {
                return "";
            }
        }

        #endregion
    }
}
