using System.Collections.Generic;
using EvmeFen.AddAccount.Models;
using EvmeFen.AddAccount.Utility;
using EvmeFen.AddAccount.ViewModel;
using EvmeFen.AddAccount.Views;
using EvmeFen.Institutions;

namespace EvmeFen.AddAccount
{
    /// <summary>
    /// Entry of the add-account wizard: the native host (through 018's bridge) and the wizard's own pages
    /// open its dialogs here. The session (selected institution, tab, last search) lives for the process and
    /// survives closing the dialog with Escape; Cancel clears it.
    /// </summary>
    public partial class AddAccountHelper
    {
        private static AddAccountHelper instance;

        private static bool investmentDialogCancelled;

        private AddAccountHelper()
        {
            this.InstitutionModel = new InstitutionModel();
        }

        public static AddAccountHelper Instance => instance ?? (instance = new AddAccountHelper());

        /// <summary>
        /// The state of the current add-account session.
        /// </summary>
        public static SessionInfo SessionInfo { get; private set; } = new SessionInfo();

        /// <summary>
        /// The institutions of the last search, kept so the search can be shown again when the wizard returns.
        /// </summary>
        public static List<Institution> SearchResults { get; } = new List<Institution>();

        /// <summary>
        /// The institution directory searches and look-ups run against.
        /// </summary>
        public InstitutionModel InstitutionModel { get; }

        /// <summary>
        /// True while the loan choice was reached from the connection-method (advanced) flow.
        /// </summary>
        public bool SelectConnectionFlow { get; set; }

        /// <summary>
        /// Starts the next session from scratch.
        /// </summary>
        public static void ClearSessionInfo()
        {
            SessionInfo = new SessionInfo();
            SearchResults.Clear();
            Utility.Utility.SetLastSearchResults(false);
        }

        /// <summary>
        /// Opens the add-account dialog for the current session's flow.
        /// </summary>
        public void ShowAddAccountDialog()
        {
            this.AddAccountDialog(SessionInfo.IsLoanAccountFlow, AccountType.Connected);
        }

        /// <summary>
        /// Opens the add-account dialog on the given tab, for the regular or the loan flow. When the session
        /// holds a search (the dialog was left with Escape, or a later step went back), its tab, text and
        /// results are shown again instead.
        /// </summary>
        public void AddAccountDialog(bool isLoanAccountFlow, AccountType accountType)
        {
            Utility.Utility.SetLastSearchResults(SearchResults.Count > 0);
            SessionInfo.IsLoanAccountFlow = isLoanAccountFlow;
            Utility.Utility.ShowDialog(new Views.AddAccount(isLoanAccountFlow, accountType));
        }

        /// <summary>
        /// Asks whether the selected institution's accounts are banking or loan accounts.
        /// </summary>
        public void LoanAccountDialog()
        {
            this.ShowLoanDialog(false);
        }

        public void ShowLoanDialog(bool fromAdvancedFlow)
        {
            var window = new LoanAccount();
            window.DataContext = new LoanAccountVm(window, SessionInfo.SelectedInstitution, fromAdvancedFlow);
            Utility.Utility.ShowDialog(window);
        }

        /// <summary>
        /// The investing view choice for an offline investment account of the given kind; the account is then
        /// added with the chosen view unless the dialog was cancelled.
        /// </summary>
        public void InvestmentAccountDialog(AccountSubType subType)
        {
            var window = this.ShowInvestingAccount(false);
            if (!investmentDialogCancelled)
            {
                Utility.Utility.AccountTypeFunctionality(null, (int)subType, false, SessionInfo.IsLoanAccountFlow);
            }
        }

        /// <summary>
        /// The investing view choice asked by the host; it reads the answer with IsCompleteInvestingView and
        /// IsInvestmentDialogCancelled.
        /// </summary>
        public void ShowInvestmentDialog(bool showOnlySimpleInvesting)
        {
            this.ShowInvestingAccount(showOnlySimpleInvesting);
        }

        public static bool IsCompleteInvestingView()
        {
            return !SessionInfo.IsInvestingSimpleViewType;
        }

        public static bool IsInvestmentDialogCancelled()
        {
            return investmentDialogCancelled;
        }

        public void ShowIntuitConsentDialog(bool isLoanAccountFlow, bool enableBackButton, bool invokeFromBackButtonPress, bool inMigrationFlow)
        {
            Utility.Utility.ShowDialog(new IntuitConsent(isLoanAccountFlow, enableBackButton, invokeFromBackButtonPress, inMigrationFlow));
        }

        public static bool IsIntuitConsentContinueClicked()
        {
            return SessionInfo.IsIntuitConsentClicked;
        }

        public static void SetIntuitConsentContinueFlag(bool flag)
        {
            SessionInfo.IsIntuitConsentClicked = flag;
        }

        /// <summary>
        /// True when the institution connects through Plaid or Finicity (the multi-aggregator sign-in).
        /// </summary>
        public static bool IsMultiAggInstitution(ulong institutionId)
        {
            var institution = Instance.InstitutionModel.GetInstitution(institutionId);
            return institution != null && (institution.Plaid != null || institution.Finicity != null);
        }

        private InvestingAccount ShowInvestingAccount(bool showOnlySimpleInvesting)
        {
            investmentDialogCancelled = true;
            var window = new InvestingAccount(showOnlySimpleInvesting);
            Utility.Utility.ShowDialog(window);
            investmentDialogCancelled = !window.IsConfirmed;
            return window;
        }
    }

    /// <summary>
    /// What the wizard remembers within one add-account session.
    /// </summary>
    public class SessionInfo
    {
        public SessionInfo()
        {
            this.IsNewLoanBankingAccountType = true;
            this.IsInvestingSimpleViewType = true;
        }

        public Institution SelectedInstitution { get; set; }

        /// <summary>
        /// The text in the search box, put back when the dialog opens again.
        /// </summary>
        public string SelectedFIName { get; set; }

        public bool IsLoanAccountFlow { get; set; }

        /// <summary>
        /// The tab last chosen in the regular flow and in the loan flow.
        /// </summary>
        public int TabIndex { get; set; }

        public int LoanAccountFlowTabIndex { get; set; }

        /// <summary>
        /// True when the banking-or-loan choice was shown for the selected institution.
        /// </summary>
        public bool IsNewLoanAccountView { get; set; }

        /// <summary>
        /// The banking (true) or loan (false) answer of that choice.
        /// </summary>
        public bool IsNewLoanBankingAccountType { get; set; }

        /// <summary>
        /// The simple (true) or complete (false) investing view chosen.
        /// </summary>
        public bool IsInvestingSimpleViewType { get; set; }

        public bool IsIntuitConsentClicked { get; set; }
    }
}
