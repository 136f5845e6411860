/*
 * Holds one investment account as read from and written to JSON, with display helpers and
 * self-validation. Json.NET fills IncludeInternal directly, so loading raises no notification,
 * while setting Include raises a Reset CollectionChanged event for listeners. GetValidationErrors
 * reports at most one problem per included account, checking a negative balance, then a zero
 * balance, then invalid securities. Its flag picks critical validation text or milder warning text
 * in every case.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Media;
using System;
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace EvmeFen.TaxOptimizer.Models
{
    [ExcludeFromCodeCoverage]
    public class InvestmentAccountModel : INotifyCollectionChanged
    {
        [JsonIgnore]
        public bool Include
        {
            get { return IncludeInternal; }
            // Every assignment raises Reset, even when the value is unchanged.
            set
            {
                IncludeInternal = value;
                RaiseCollectionChangedEvent();
            }
        }

        /// <summary>
        /// Backing flag bound to the "include" JSON key; writing it directly raises no event.
        /// </summary>
        [JsonProperty(PropertyName = "include")]
        public bool IncludeInternal { get; set; }

        [JsonProperty(PropertyName = "accountQid")]
        public ulong AccountQid { get; set; }

        [JsonProperty(PropertyName = "accountName")]
        public string AccountName { get; set; }

        [JsonProperty(PropertyName = "accountBalance")]
        public double Balance { get; set; }

        [JsonProperty(PropertyName = "placeholder")]
        public bool HasPlaceholdersInternal { get; set; }

        [JsonProperty(PropertyName = "hasOpenLots")]
        public bool HasOpenLots { get; set; }

        [JsonProperty(PropertyName = "hasCashBalance")]
        public bool HasCashBalance { get; set; }

        [JsonProperty(PropertyName = "areThereValidSecurities")]
        public bool AreThereValidSecurities { get; set; }

        [JsonProperty(PropertyName = "errorSecurities")]
        public List<string> ErrorSecurities { get; set; }

        [JsonProperty(PropertyName = "taxable")]
        public bool IsTaxableAccount { get; set; }

        [JsonIgnore]
        public bool HasPlaceholders
        {
            // An excluded account never reports placeholders, whatever the JSON flag says.
            get { return IncludeInternal && HasPlaceholdersInternal; }
        }

        [JsonIgnore]
        public string BalanceAsString
        {
            get
            {
                // The sign is placed before the dollar sign, so -1234.5 gives "-$1,234.50" and 0
                // gives "$0.00"; N2 uses the current culture's separators.
                return Balance >= 0 ? $"${Balance:N2}" : $"-${Math.Abs(Balance):N2}";
            }
        }

        [JsonIgnore]
        public Brush BalanceTextColor
        {
            // Zero balances stay black; only values below zero turn red.
            get { return (Balance < 0) ? Brushes.Red : Brushes.Black; }
        }

        [JsonIgnore]
        public bool NewlyAdded { get; set; }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public void RaiseCollectionChangedEvent()
        {
            // With no subscribers the event is skipped.
            if (CollectionChanged != null)
            {
                // Reset carries no item details, so handlers must re-read the account.
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Returns null for excluded accounts and for accounts passing all checks; the order means
        /// a negative balance hides any securities problem.
        /// </summary>
        internal ValidationErrorsModel GetValidationErrors(bool hasOnlyInvalidAccounts)
        {
            if (!Include) return null;
            if (Balance < 0)
            {
                return GetNegativeAccountBalanceErrorMessage(hasOnlyInvalidAccounts);
            }
            // Negatives were handled above, so this catches exactly zero; a NaN balance fails both
            // tests and falls through to the securities check.
            if (Math.Abs(Balance) <= 0)
            {
                return GetZeroAccountBalanceErrorMessage(hasOnlyInvalidAccounts);
            }
            if (!AreThereValidSecurities)
            {
                // ErrorSecurities must be non-null here; ["A", "B"] becomes "(A, B)" and an empty
                // list becomes "".
                string securities = ErrorSecurities.Count == 0 ? "" : "(" + string.Join(", ", ErrorSecurities) + ")";
                var model = new ValidationErrorsModel { IsCritical = hasOnlyInvalidAccounts };
                // AccountName and the securities text are the first and second format arguments.
                model.ErrorMessage = string.Format(hasOnlyInvalidAccounts
                    ? Resources.TaxOptimizer.AccountSecurityValidationMessage
                    : Resources.TaxOptimizer.AccountSecurityWarningMessage,
                    AccountName, securities);
                return model;
            }

            return null;
        }

        /// <summary>
        /// Builds the negative-balance message, with the same severity rule as the other checks.
        /// </summary>
        private ValidationErrorsModel GetNegativeAccountBalanceErrorMessage(bool hasOnlyInvalidAccounts)
        {
            var errorModel = new ValidationErrorsModel
            {
                IsCritical = hasOnlyInvalidAccounts,
                ErrorMessage = string.Format(hasOnlyInvalidAccounts ? Resources.TaxOptimizer.AccountNegativeBalanceValidationMessage : Resources.TaxOptimizer.AccountNegativeBalanceWarningMessage,
                    AccountName)
            };
            return errorModel;
        }

        /// <summary>
        /// Builds the zero-balance message; only the resource text differs between branches.
        /// </summary>
        private ValidationErrorsModel GetZeroAccountBalanceErrorMessage(bool hasOnlyInvalidAccounts)
        {
            var model = new ValidationErrorsModel { IsCritical = hasOnlyInvalidAccounts };
            if (hasOnlyInvalidAccounts)
            {
                model.ErrorMessage = string.Format(Resources.TaxOptimizer.AccountZeroBalanceValidationMessage,
                    AccountName);
            }
            else
            {
                model.ErrorMessage = string.Format(Resources.TaxOptimizer.AccountZeroBalanceWarningMessage,
                    AccountName);
            }
            return model;
        }
    }
}
