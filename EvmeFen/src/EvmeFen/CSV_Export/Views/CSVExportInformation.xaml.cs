/*
 * Informational window shown before a CSV file is chosen. The constructor shows or collapses an
 * error panel, the choose button ends the dialog with a true result, and the help button asks the
 * resolved app manager to open a help topic.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using System.Windows;
using System.Windows.Controls;
using Garmevo.Interface;


namespace EvmeFen.CSV_Export.Views
{
    /// <summary>
    /// Interaction logic for CSVExportInformation.xaml
    /// </summary>
    public partial class CSVExportInformation : Window
    {
        const int HELP_IMPORT_TRANSACTION_CSV = 44223;

        public CSVExportInformation(bool showErrorInfo= false)
        {
            InitializeComponent();
            if (showErrorInfo)
            {
                ErrorInfo.Visibility = Visibility.Visible;
            }
            else
            {
                ErrorInfo.Visibility = Visibility.Collapsed;
            }

        }

        private void ChooseCSV_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }


        private void CSVImportHelp_Click(object sender, RoutedEventArgs e)
        {
            // Resolve may give back null; in that case the null-conditional call skips opening
            // help.
            IQWAppManager appMgr = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            appMgr?.OpenHelp(HELP_IMPORT_TRANSACTION_CSV);
        }



    }
}
