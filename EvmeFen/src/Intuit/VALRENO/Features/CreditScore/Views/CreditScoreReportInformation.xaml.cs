/*
 * Code-behind for the credit score information window: it loads the XAML-defined content and
 * handles hyperlink navigation by opening the link outside the application.
 */
using System.Windows;
using System.Diagnostics;
using System.Windows.Navigation;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Common;
using EvmeFen.CreditScore;
using EvmeFen.CreditScore.Resources;

namespace EvmeFen.CreditScore.Views
{
    public partial class CreditScoreReportInformation : Window
    {
        public CreditScoreReportInformation()
        {
            InitializeComponent();
        }

        private void HyperlinkNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The URI text goes to Process.Start, so the system's default handler for that address
            // opens it.
            System.Diagnostics.Process.Start(e.Uri.ToString());
        }
    }
}
