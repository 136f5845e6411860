using Intuit.Dalvevik.Quicken.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using EvmeFen.WebLinks.Helper;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Interaction logic for ContextScreen_Reauth.xaml
    /// </summary>
    public partial class ContextScreen_Reauth : Page
    {
        #region Properties
        /// <summary>
        /// Property to bool value
        /// </summary>
        public bool ClickedFromX { get; set; }

        /// <summary>
        /// Property for main container page
        /// </summary>
        public MainContainer _container { get; set; }

        /// <summary>
        /// Property for bank login url
        /// </summary>
        public string bankUrl { get; set; }

        /// <summary>
        /// Property for from migration
        /// </summary>
        public bool _bFromMigration { get; set; }

        /// <summary>
        /// Property for bank name
        /// </summary>
        public string _bankName { get; set; }
   
        /// <summary>
        /// Property for account names
        /// </summary>
        public string[] accounts { get; set;} 

        #endregion


        #region Construtors
        /// <summary>
        /// Constructor for ContextScreen_Reauth class
        /// </summary>
        public ContextScreen_Reauth(MainContainer container, string bankName, string url, string strAccounts, Boolean bFromMigration)
        {
            InitializeComponent();
            _container = container;
            bankUrl = url;
            _bFromMigration = bFromMigration;
            _bankName = bankName;
            Loaded +=new RoutedEventHandler(ContextScreen_Reauth_Loaded);

            // The account list arrives with a trailing separator, so the last character is dropped
            // before splitting; "Checking,Savings," gives two names. An empty string makes Length
            // - 1 negative and Remove throws, so callers must pass at least one character.
            strAccounts = strAccounts.Remove(strAccounts.Length - 1);
            // Split never returns an empty array, so accounts always holds at least one entry,
            // possibly an empty name.
            accounts = strAccounts.Split(',');
        }

        #endregion


        #region Functions
        /// <summary>
        /// Loaded event handler for context screen 1
        /// </summary>
        private void ContextScreen_Reauth_Loaded(object sender, RoutedEventArgs e)
        {
            // Each resource string is expected to take the bank name as its {0} placeholder.
            AuthText1.Text = string.Format(Resource.PartnerAuthResource.ReauthString1, _bankName);
            AuthText2.Text = string.Format(Resource.PartnerAuthResource.AddAccountString, _bankName);

            // The tooltip lists one account per line under this heading.
            string strtooltip = "Need to Reauthorize:\n\n";
 
            // Plural and singular wording differ only in the resource string; the account count is
            // passed as text to fill the placeholder.
            if (accounts.Length > 1)
            {
                this.numAccounts.Text = string.Format(Resource.PartnerAuthResource.AccountsPluralStr, accounts.Length.ToString());
                foreach (string strAccount in accounts)
                {
                    strtooltip += strAccount + "\n";
                }
                numAccounts.ToolTip = strtooltip;
            }
            else if (accounts.Length == 1)
            {
                this.numAccounts.Text = string.Format(Resource.PartnerAuthResource.AccountsSingleStr, accounts.Length.ToString());
                foreach (string strAccount in accounts)
                {
                    strtooltip += strAccount + "\n";
                }
                numAccounts.ToolTip = strtooltip;
            }
        }

        /// <summary>
        /// Get started button click event handler
        /// </summary>
        private void GetStarted_Click(object sender, RoutedEventArgs e)
        {
            // Replacing the frame content keeps navigation inside the same MainContainer window,
            // so its Closing handler still applies.
            _container.Main.Content = new InformationScreen(_container, bankUrl, _bankName, _bFromMigration);
        }


        /// <summary>
        /// Event Handler for Security Overview HyperLink
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // The link opens in the system's default browser rather than inside the frame; marking
            // it handled stops the frame from navigating as well.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        #endregion
    }

    /// <summary>
    /// Interaction logic for InformationScreen.xaml
    /// </summary>
    public partial class InformationScreen : Page
    {
        #region Properties
        /// <summary>
        /// Property to bool value
        /// </summary>
        public bool ClickedFromX { get; set; }

        /// <summary>
        /// Property for main container page
        /// </summary>
        public MainContainer _container { get; set; }

        /// <summary>
        /// Property for bank login url
        /// </summary>
        public string bankUrl { get; set; }

        /// <summary>
        /// Property for from migration
        /// </summary>
        public bool _bFromMigration { get; set; }

        /// <summary>
        /// Property for bank name
        /// </summary>
        public string _bankName { get; set; }

        #endregion


        #region Construtors
        /// <summary>
        /// Constructor for InformationScreen class
        /// </summary>
        public InformationScreen(MainContainer container, string url, string bankName, Boolean bFromMigration)
        {
            InitializeComponent();
            _container = container;
            bankUrl = url;
            _bFromMigration = bFromMigration;
            _bankName = bankName;
        }

        #endregion


        #region Functions

        /// <summary>
        /// Get started button click event handler
        /// </summary>
        private void GetStarted_Click(object sender, RoutedEventArgs e)
        {
            // The login page gets only the URL and container; the migration flag and bank name are
            // not carried further.
            _container.Main.Content = new BankLogInPage(bankUrl, _container);
        }

        /// <summary>
        /// Event Handler for Security Overview HyperLink
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Opens the link externally and marks it handled so the page does not navigate away.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        #endregion
    }
}
