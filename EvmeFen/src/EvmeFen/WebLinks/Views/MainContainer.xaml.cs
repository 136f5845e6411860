/*
 * Hosts the bank sign-in flow in one window and picks its first screen from the migration flag. A
 * migration shows ContextScreen_Reauth with the accounts and the migration title; otherwise
 * ContextScreen is shown with the add-account title. Child screens receive this window, so they
 * can read and set its public flags. Closing with ClickedFromX set asks for confirmation, and
 * ReturnSLT gives the token from the BankLoginViewModel data context, or an empty string.
 */
using System;
using System.Windows;
using EvmeFen.WebLinks.Helper;
using EvmeFen.WebLinks.ViewModel;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Interaction logic for MainContainer.xaml
    /// </summary>
    public partial class MainContainer : Window
    {
        #region Properties           
        public bool ClickedFromX { get; set; }
        public bool CanceledFromBankLogin { get; set; }
        public string bankUrl { get; set; }
        bool _bFromMigration { get; set; }
        public string _strBankName { get; set; }
        public string _accounts { get; set; }       
        public bool bankLoginWindowForceClosed { get; set; }

        #endregion

        #region Constructor
        public MainContainer(string bankLoginUrl, string strBankName, string accounts, bool bFromMigration)
        {
            InitializeComponent();

            this.Loaded += MainContainer_Loaded;

            bankUrl = bankLoginUrl;
            // Starts true so that any close, including Button_Click, goes through the confirmation
            // prompt in Window_Closing unless the flag is cleared before Close is called.
            ClickedFromX = true;
            CanceledFromBankLogin = false;
            _bFromMigration = bFromMigration;
            _strBankName = strBankName;
            _accounts = accounts;
        }
        #endregion

        #region Events
        /// <summary>
        /// Sets the content on Loaded rather than in the constructor, so the child screen is
        /// created only after the window's markup has loaded.
        /// </summary>
        private void MainContainer_Loaded(object sender, RoutedEventArgs e)
        {
            if (_bFromMigration)
            {
                this.Main.Content = new ContextScreen_Reauth(this, _strBankName, bankUrl, _accounts, _bFromMigration);
                this.Title = String.Format(Resource.PartnerAuthResource.MigrationTitle, _strBankName);
            }
            else
            {
                this.Main.Content = new ContextScreen(this, bankUrl, _strBankName, _bFromMigration);
                this.Title = Resource.PartnerAuthResource.AddAcctTitle;
            }
        }
        #endregion

        /// <summary>
        /// Reads SLTToken from the data context cast to BankLoginViewModel. If no data context is
        /// set, it returns String.Empty instead. Both outcomes are logged with the bank name.
        /// </summary>
        public string ReturnSLT
        {
            get
            {
                var viewModel = (BankLoginViewModel)this.DataContext;

                if (viewModel != null)
                {
                    IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData($"bankLoginHelper::GotPartnerAuth SLT for bank{_strBankName} is Succeeded", logType.Info);
                    return viewModel.SLTToken;
                }
                else
                {
                    IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData($"bankLoginHelper::GotPartnerAuth SLT : Failed as no SLT Received for bank{_strBankName}", logType.Info);
                    return String.Empty;
                }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (this.ClickedFromX)
                {
                    // Answering No cancels the close; if the flow was cancelled from the bank
                    // login, the content is replaced with a fresh BankLogInPage for bankUrl so the
                    // user can sign in again.
                    if (MessageBox.Show(StringConstants.BankLogInCancelConfirmationMsg, StringConstants.Garmevo, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                    {
                        if (this.CanceledFromBankLogin)
                        {
                            this.Main.Content = new BankLogInPage(this.bankUrl, this);
                        }
                        e.Cancel = true;
                    }
                    else
                    {
                        // Answering Yes lets the close go ahead and marks the window as
                        // force-closed, so callers can tell this apart from a completed login.
                        bankLoginWindowForceClosed = true;

                        //As we are fetching SLT unconditionally
                        //It is possible to user has closed the window before SLT fetched
                        //This log can be better understood by finding CompletedEvent log too
                        IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData($"bankLoginHelper::GotPartnerAuth SLT : Failed As window force closed for bank {_strBankName}", logType.Info);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here is only logged; e.Cancel keeps whatever value it had, so the
                // close usually goes ahead.
                IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData(string.Format("BankLogInViewModel.BankLogInViewModel : {0}", ex.Message), logType.Error);
            }
        }

        /// <summary>
        /// Close raises Window_Closing, so this button still prompts while ClickedFromX is true.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
