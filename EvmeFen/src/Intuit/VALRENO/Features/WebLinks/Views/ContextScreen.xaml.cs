using Intuit.Dalvevik.Quicken.Interface;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using EvmeFen.WebLinks.Helper;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Interaction logic for ContextScreen.xaml
    /// </summary>
    public partial class ContextScreen : Page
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
        /// Constructor for ContextScreen class
        /// </summary>
        public ContextScreen(MainContainer container, string url, string bankName, Boolean bFromMigration)
        {
            InitializeComponent();
            _container = container;
            bankUrl = url;
            // The handler runs once the page is shown, after the bank name below has been set.
            Loaded +=new RoutedEventHandler(ContextScreen_Loaded);
            _bFromMigration = bFromMigration;
            _bankName = bankName;
        }

        #endregion


        #region Functions
        /// <summary>
        /// Loaded event handler for context screen 1
        /// </summary>
        private void ContextScreen_Loaded(object sender, RoutedEventArgs e)
        {
            // Both strings take the bank name as their {0} placeholder.
            AuthText1.Text = string.Format(Resource.PartnerAuthResource.AddAccountString2, _bankName);
            AuthText2.Text = string.Format(Resource.PartnerAuthResource.AddAccountString, _bankName);
        }

        /// <summary>
        /// Get started button click event handler
        /// </summary>
        private void GetStarted_Click(object sender, RoutedEventArgs e)
        {
            // Moves to the information screen inside the same container window.
            _container.Main.Content = new InformationScreen(_container, bankUrl, _bankName, _bFromMigration);
        }

        /// <summary>
        /// Event Handler for Security Overview HyperLink
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Opens the link in the default browser and marks it handled so the page stays put.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        #endregion
    }
}
