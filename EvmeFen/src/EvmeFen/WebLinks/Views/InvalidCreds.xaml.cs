/*
 * Dialog that lists one bank's accounts and records whether the user chose to continue or cancel.
 * The constructor splits a comma-terminated account string and leaves the title, message and list
 * to the Loaded handler, which runs once resources and controls are ready. The caller reads
 * UserAction after the window closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using EvmeFen.WebLinks.Helper;

namespace EvmeFen.WebLinks.Views
{   
    /// <summary>
    /// Row bound into bankListBox; Name holds the display text, already prefixed with a dash.
    /// </summary>
    internal class BankListItem 
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Interaction logic for InvalidCredentials.xaml
    /// </summary>
    public partial class InvalidCredentials : Window
    {       
        #region Properties
        public bool ClickedFromX { get; set; }
        public MainContainer _container { get; set; }
        public string _strBankName { get; set; }
        public string[] accounts { get; set; }
        public eUserAction UserAction { get; set; }
        #endregion

        public InvalidCredentials(string bankName, string strAccounts)
        {            
            InitializeComponent();

            // Set as the default so that closing the window any way other than Proceed reports
            // CANCEL.
            UserAction = eUserAction.CANCEL;

            //Removing last comma from accounts
            strAccounts = strAccounts.Remove(strAccounts.Length - 1);
            // Expects a non-empty string ending in a comma: "A,B," becomes "A,B" and then the
            // array ["A","B"], which has two entries and so selects the plural message.
            accounts = strAccounts.Split(',');

            this.Loaded += InvalidCreds351_Loaded;
            _strBankName = bankName;
        }

        private void InvalidCreds351_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = String.Format(Resource.PartnerAuthResource.MigrationTitle, _strBankName);

            // With zero accounts, neither branch runs and the message keeps its markup text.
            if(accounts.Length > 1)
            {
                message.Text = String.Format(Resource.PartnerAuthResource.Error351MessagePlural, _strBankName);
            }
            else if(accounts.Length == 1)
            {
                message.Text = String.Format(Resource.PartnerAuthResource.Error351MessageSingle, _strBankName);
            }

            List<BankListItem> lstBankList = new List<BankListItem>();
            foreach (string account in accounts)
            {
                lstBankList.Add(new BankListItem() { Name = "- " + account });
            }            

            bankListBox.ItemsSource = lstBankList;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            UserAction = eUserAction.CANCEL;
            this.Close();
        }

        private void Proceed_Click(object sender, RoutedEventArgs e)
        {
            UserAction = eUserAction.CONTINUE;
            this.Close();
        }
    }
}
