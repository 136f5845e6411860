/*
 * Code-behind for a support message window: clicking support opens the support page with the
 * system's default handler, tracks the click and closes the window. If opening the page throws,
 * the exception is logged, the click is not tracked and the window stays open.
 */
using EvmeFen.EntityDashboard;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;
using System.Diagnostics;
using System.Windows;

namespace EvmeFen.FamilyEnterpriseManagement.Views
{
    /// <summary>
    /// Interaction logic for CfeSupportMessage.xaml
    /// </summary>
    public partial class CfeSupportMessage : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CfeSupportMessage"/> class.
        /// </summary>
        public CfeSupportMessage()
        {
            InitializeComponent();
        }

        private void OnSupportClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(new Uri("https://www.support-portal.example/support/CFE-Appt").ToString());
                CfeMixpanel.Track("FamilyEnterpriseTab", "TabControl", "form", "contactSupportSubmit");
                Close();
            }
            catch (Exception ex)
            {
                var errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorReport?.LogData("Exception in CfeSupportMessage::OnSupportClick - " + ex.Message, logType.OtherLog);
            }
        }
    }
}
