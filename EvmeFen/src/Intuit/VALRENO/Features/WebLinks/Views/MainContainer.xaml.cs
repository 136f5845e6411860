/*
 * Hosts the bank sign-in flow in one window whose Main content area is swapped page by page. On
 * load it shows ContextScreen_Reauth or ContextScreen, depending on the migration flag. Those
 * pages lead to InformationScreen and then BankLogInPage, each given this window so it can replace
 * Main.Content. The Closing handler asks for confirmation while ClickedFromX is true and records a
 * confirmed close in bankLoginWindowForceClosed. ReturnSLT reads the token from a
 * BankLoginViewModel data context.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface;
using EvmeFen.WebLinks.Helper;


namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Interaction logic for MainContainer.xaml
    /// </summary>
    public partial class MainContainer : Window
    {
        #region Properties
        /// <summary>
        /// Property to bool value
        /// </summary>
        public bool ClickedFromX { get; set; }

        /// <summary>
        /// Property Canceled from BankLoginPage
        /// </summary>
        public bool CanceledFromBankLogin { get; set; }

        /// <summary>
        /// Property for bank login url
        /// </summary>
        public string bankUrl { get; set; }

        /// <summary>
        /// Property for from migration
        /// </summary>
        private bool _bFromMigration { get; set; }

        /// <summary>
        /// Bank Name
        /// </summary>
        public string _strBankName{ get; set; }

        /// <summary>
        /// Account List
        /// </summary>
        public string _accounts { get; set; }

        /// <summary>
        /// Returns whether the user has closed the BankLoginWindow or not
        /// </summary>
        public bool bankLoginWindowForceClosed { get; set; }

        #endregion


        #region Construtors
        /// <summary>
        /// Constructor for MainContainer class
        /// </summary>
        public MainContainer(string bankLoginUrl, string strBankName, string accounts, Boolean bFromMigration)
        {
            InitializeComponent();

            // Page creation waits for Loaded, so the fields assigned below are already set when
            // the first page is built.
            Loaded += new RoutedEventHandler(MainContainer_Loaded);

            bankUrl = bankLoginUrl;
            // Starts true, so any close, including Button_Click, prompts for confirmation unless
            // something sets it false first.
            ClickedFromX = true;
            CanceledFromBankLogin = false;
            _bFromMigration = bFromMigration;
            _strBankName = strBankName;
            _accounts = accounts;
        }
        #endregion


        #region Functions

        /// <summary>
        /// MainContainer Loaded event
        /// </summary>
        private void MainContainer_Loaded(object sender, RoutedEventArgs e)
        {
            // Argument order differs between the two pages. ContextScreen_Reauth takes the bank
            // name before the URL and also gets the raw account string, while ContextScreen takes
            // the URL first.
            if (_bFromMigration == true)
            {
                Main.Content = new ContextScreen_Reauth(this, _strBankName, bankUrl, _accounts, _bFromMigration);
                Title = string.Format(Resource.PartnerAuthResource.MigrationTitle,_strBankName);
            }
            else{
                Main.Content = new ContextScreen(this, bankUrl, _strBankName, _bFromMigration);
                Title = Resource.PartnerAuthResource.AddAcctTitle;
            }
           
        }

        /// <summary>
        /// Returns SLT from BankLoginPage
        /// </summary>
        public string ReturnSLT
        {
            get
            {
                // A null DataContext leads to the empty string below. A non-null value of any
                // other type makes this cast throw InvalidCastException.
                ViewModel.BankLoginViewModel vm = (ViewModel.BankLoginViewModel)this.DataContext;
                if (vm != null)
                {
                    IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(string.Format("bankLoginHelper::GotPartnerAuth SLT for bank" + _strBankName + " is Succeeded"), logType.debug);
                    return vm.SLTToken;
                }
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(string.Format("bankLoginHelper::GotPartnerAuth SLT : Failed as no SLT Received for bank" + _strBankName), logType.debug);
                return "";
            }
        }

        /// <summary>
        /// Window Closing event handler
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                //Ask for confirmation when the user closes the window
                if (ClickedFromX == true)
                {
                    // Answering No cancels the close; answering Yes lets it go ahead.
                    if (MessageBox.Show(StringConstants.BankLogInCancelConfirmationMsg, StringConstants.Quicken, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                    {
                        // After a cancel from the bank login page, a fresh BankLogInPage with a
                        // new view model is put back so sign-in can start again.
                        if (CanceledFromBankLogin)
                        {
                            Main.Content = new BankLogInPage(bankUrl, this);
                        }
                        e.Cancel = true;
                    }
                    else
                    {
                        // Set only when the user confirms the prompt; otherwise it keeps its
                        // default of false.
                        bankLoginWindowForceClosed = true;
                        IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(string.Format("bankLoginHelper::GotPartnerAuth SLT : Failed As window force closed for bank " + _strBankName), logType.debug);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the window still closes unless e.Cancel
                // was already set.
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(string.Format("BankLogInViewModel.BankLogInViewModel : {0}", ex.Message), Intuit.Dalvevik.Quicken.Interface.ErrorReport.logType.normal);

            }
        }

        void Button_Click(object sender, RoutedEventArgs e)
        {
            // Close raises Closing, so this button goes through the same confirmation as the
            // title-bar close while ClickedFromX is true.
            Close();
        }

        #endregion
    }
}
