/*
 * Builds a tax optimizer confirmation dialog from validation results and three flags. Critical
 * errors show in red and disable the commit button, warnings show as plain text, and each optional
 * section is either shown or collapsed to zero height. The caller reads DialogResult, which the
 * click handler sets to true before closing.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using EvmeFen.TaxOptimizer.Models;


namespace EvmeFen.TaxOptimizer.Views
{
    /// <summary>
    /// Interaction logic for TaxOptimizerMessage.xaml
    /// </summary>
    internal partial class TaxOptimizerMessage : Window
    {
        public TaxOptimizerMessage(string buttonText, System.Collections.Generic.List<ValidationErrorsModel> validationErrorsList,
                                   bool showPlaceholderMessage, bool showTaxRatesMessage, bool showTargetAllocationMessage)
        {
            InitializeComponent();
            bool isCommitButtonVisible = true;

            CommitButton.Content = buttonText;
            // Messages are split by IsCritical and each group is later joined with a blank line
            // between entries, so two critical errors fill one label.
            var criticalMessage = validationErrorsList.Where(validationErrorsModel => validationErrorsModel.IsCritical).Select(validationErrorsModel => validationErrorsModel.ErrorMessage).ToArray();
            var warningMessage = validationErrorsList.Where(validationErrorsModel => !validationErrorsModel.IsCritical).Select(validationErrorsModel => validationErrorsModel.ErrorMessage).ToArray();

            if (criticalMessage.Length == 0)
            {
                AccountsMessage.Visibility = Visibility.Collapsed;
                AccountsMessage.Height = 0;
            }
            else
            {
                AccountsMessage.Content = string.Join("\n\n", criticalMessage);
                AccountsMessage.Visibility = Visibility.Visible;
                // Any critical error leaves CommitButton disabled at the end, whatever the later
                // flags set.
                isCommitButtonVisible = false;
                AccountsMessage.Foreground = Brushes.Red;
            }

            if (warningMessage.Length == 0)
            {
                AccountsMessageWarning.Visibility = Visibility.Collapsed;
                AccountsMessageWarning.Height = 0;
            }
            else
            {
                AccountsMessageWarning.Content = string.Join("\n\n", warningMessage);
                AccountsMessageWarning.Visibility = Visibility.Visible;
            }

            // With the placeholder message, Enter triggers Cancel instead of Commit and both
            // captions change. Either branch replaces the commit text set from buttonText.
            if (showPlaceholderMessage)
            {
                PlaceholderMessage.Visibility = Visibility.Visible;
                CommitButton.Content = "Proceed Anyway";
                CancelButton.Content = "Cancel – I want to make changes";
                CommitButton.IsDefault = false;
                CancelButton.IsDefault = true;
            }
            else
            {
                PlaceholderMessage.Visibility = Visibility.Collapsed;
                PlaceholderMessage.Height = 0;
                CommitButton.Content = "Tax Optimizer Dashboard";
                CancelButton.Content = "Cancel";
                CancelButton.IsDefault = false;
                CommitButton.IsDefault = true;
            }

            // Shows the section. If the user input model reports a non-blank message, that message
            // replaces the content in red and commit is disabled; otherwise the content is left
            // unchanged.
            if (showTaxRatesMessage)
            {
                TaxRatesMessage.Visibility = Visibility.Visible;
                string taxSettingsMessage = TaxOptimizerHelper.Instance.InvestmentAccountsData.UserInputModel.GetUserMessage();
                if (!string.IsNullOrWhiteSpace(taxSettingsMessage))
                {
                    isCommitButtonVisible = false;
                    TaxRatesMessage.Content = taxSettingsMessage;
                    TaxRatesMessage.Foreground = Brushes.Red;
                }
            }
            else
            {
                TaxRatesMessage.Visibility = Visibility.Collapsed;
                TaxRatesMessage.Height = 0;
            }

            if (showTargetAllocationMessage)
            {
                TargetAllocationMessage.Visibility = Visibility.Visible;
            }
            else
            {
                TargetAllocationMessage.Visibility = Visibility.Collapsed;
                TargetAllocationMessage.Height = 0;
            }

            // The flag sets IsEnabled, not Visibility: after a critical error or a tax settings
            // message the button stays shown but disabled.
            CommitButton.IsEnabled = isCommitButtonVisible;
        }

        /// <summary>
        /// Setting DialogResult on a window opened with ShowDialog hands true back to the caller;
        /// Close follows.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
