using System;
using System.ComponentModel;
using System.Windows;

using EvmeFen.AddAccount.Utility;
using EvmeFen.AddAccount.ViewModel;

namespace EvmeFen.AddAccount.Views
{
    /// <summary>
    /// Interaction logic for DownloadTransactionsProgress.xaml
    /// </summary>
    public partial class DownloadTransactionsProgress : Window
    {
        /// <summary>
        /// downloadTransactionsVMData is the object of DownloadTransactionsVM class
        /// </summary>
        readonly DownloadTransactionsVm downloadTransactionsVm;

        /// <summary>
        /// Constructor of class
        /// </summary>
        public DownloadTransactionsProgress(string accountName, string fileNamePath, DownloadTransactionsVm downloadTransactionsViewModel)
        {
            this.InitializeComponent();

            this.downloadTransactionsVm = downloadTransactionsViewModel;

            this.DataContext = this.downloadTransactionsVm;

            // Constructs source path based upon common application data path
            string progressAnimationLoc = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            // The animation file is looked up under the common application data folder; an
            // absolute Uri is needed because that path is not relative to the app.
            progressAnimationLoc = progressAnimationLoc + "\\Quicken\\Inet\\Common\\Localweb\\Setup\\" + "Progress_Animation.avi";
            this.ProgressBarTimeline.Source = new Uri(progressAnimationLoc, UriKind.Absolute);
        }

        /// <summary>
        /// Click event, called when close button is clicked
        /// </summary>
        /// <param name="sender"> Sender reference </param>
        /// <param name="e"> Event arguments </param>
        private void ProgressClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Calls DoImport to import a file
        /// </summary>
        /// <param name="sender"> Sender reference </param>
        /// <param name="e"> Event arguments </param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The import starts only once the window has been drawn, so the progress animation is
            // visible while it runs.
            this.downloadTransactionsVm.DoImport();
        }

        /// <summary>
        /// Checks whether window can be closed or not
        /// </summary>
        /// <param name="sender"> Sender reference </param>
        /// <param name="e"> Event arguments </param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing is refused while DragDropVisibility is false; this applies to the close
            // button as well as the window's own close, so the window stays open until the view
            // model sets it.
            if (!this.downloadTransactionsVm.DragDropVisibility)
            {
                e.Cancel = true;
            }
        }
    }
}
