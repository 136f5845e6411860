/*
 * Shows a message and a list of accounts for one bank, and records whether the user chose to
 * cancel or continue. The constructor splits the comma-separated account string into an array. The
 * Loaded handler later uses that array to pick the singular or plural message and to fill the list
 * box. Close_Click and Proceed_Click set UserAction before closing, so a caller reads the answer
 * after the window has closed.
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
    /// Holds one display line for the account list box.
    /// </summary>
    class BankListItem
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Interaction logic for InvalidCredentials.xaml
    /// </summary>
    public partial class InvalidCredentials : Window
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
        /// Bank Name
        /// </summary>
        public string _strBankName{ get; set; }

        /// <summary>
        /// Account List
        /// </summary>
        public string[] accounts { get; set; }

        /// <summary>
        /// Property to return userAction
        /// </summary>
        public Helper.eUserAction UserAction { get; set; }

        #endregion


        #region Construtors
        /// <summary>
        /// Constructor for InvalidCredentials class
        /// </summary>
        public InvalidCredentials(string bankName, string strAccounts)
        {
            InitializeComponent();

            // Starts as CANCEL, so closing the window any way other than Proceed leaves the cancel
            // answer.
            UserAction = Helper.eUserAction.CANCEL;

            // strAccounts must be non-empty and end with a separator, because the last character
            // is dropped before splitting: "Checking,Savings," gives ["Checking", "Savings"]. An
            // empty string makes Remove throw, and without the trailing comma the last name loses
            // its final character.
            strAccounts = strAccounts.Remove(strAccounts.Length - 1);
            accounts = strAccounts.Split(',');

            Loaded += new RoutedEventHandler(InvalidCreds351_Loaded);
            _strBankName = bankName;
        }
        #endregion


        #region Functions

        /// <summary>
        /// InvalidCredentials Loaded event
        /// </summary>
        private void InvalidCreds351_Loaded(object sender, RoutedEventArgs e)
        {
            Title = string.Format(Resource.PartnerAuthResource.MigrationTitle, _strBankName);

            // Split always returns at least one element, so one of these branches always sets the
            // message; the two-account example above picks the plural text.
            if (accounts.Length > 1)
            {
                message.Text = string.Format(Resource.PartnerAuthResource.Error351MessagePlural, _strBankName);
            }
            else if (accounts.Length == 1)
            {
                message.Text = string.Format(Resource.PartnerAuthResource.Error351MessageSingle, _strBankName);
            }
     
            /* For displaying the account names */
            List<BankListItem> lstBanks = new List<BankListItem>();
            foreach (string strAccount in accounts)
            {
                // Each name gets a "- " prefix, e.g. "Savings" is shown as "- Savings".
                lstBanks.Add(new BankListItem { Name = "- " +  strAccount });
            }
            
            bankListBox.ItemsSource = lstBanks;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            UserAction = Helper.eUserAction.CANCEL;
            Close();
        }

        private void Proceed_Click(object sender, RoutedEventArgs e)
        {
            // Only this handler sets CONTINUE, and it does so before Close so the value is in
            // place when the caller reads it.
            UserAction = Helper.eUserAction.CONTINUE;
            Close();
        }

        #endregion
    }
}
