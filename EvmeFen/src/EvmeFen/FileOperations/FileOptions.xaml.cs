/*
 * Shows a modal window with three checkable choices and reports the pick as an integer in
 * UserSelection: 1, 2 or 3, or 0 when nothing was chosen or the window was cancelled or closed by
 * command. FileOptionsHelper reads UserSelection after the dialog returns, and help is passed to
 * the view model.
 */
using System.Windows;
using System.Windows.Input;
using EvmeFen.Common.Utility;
using Garmevo.Interface;
using Garmevo.Interface.App;

namespace EvmeFen.FileOperations
{
    /// <summary>
    /// Interaction logic for FileOptions.xaml
    /// </summary>
    public partial class FileOptions : Window
    {
        #region properties
        private FileOptionsViewModel fileOptionsViewModel = new FileOptionsViewModel();

        #endregion
        //selection options
        const int noSelection = 0;
        /// <summary>
        /// These three values and noSelection are the only ones UserSelection is set to here.
        /// </summary>
        const int completeBackupOption = 1;
        const int copyOrPartialOption=2;
        const int yearEndArchiveOption=3;
        #region C-Tors
        public FileOptions()
        {
            // Starts at noSelection, so a window closed without pressing Next reports 0.
            UserSelection = 0;
            InitializeComponent();
            DataContext = fileOptionsViewModel;
        }
        #endregion
        //User selection property for interfering the class
        public int UserSelection { get; set; }
        #region Event handlers
        private void OnNextButtonClicked(object sender, RoutedEventArgs e)
        {
            GetUserSelection();
            Close();
        }
        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
            UserSelection = noSelection;
        }
        private void OnCommandClose(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
            UserSelection = noSelection;
        }

        /// <summary>
        /// Checks the controls in a fixed order and stops at the first checked one, so if several
        /// are checked the earliest wins. A null IsChecked counts as unchecked, and if none is
        /// checked UserSelection keeps its earlier value, normally 0.
        /// </summary>
        private void GetUserSelection()
        {
            if (completeBackup.IsChecked.HasValue)
            {
                if (completeBackup.IsChecked.Value)
                {
                    UserSelection = completeBackupOption;
                    return;
                }
            }
            if (copyOrTemplate.IsChecked.HasValue)
            {
                if (copyOrTemplate.IsChecked.Value)
                {
                    UserSelection = copyOrPartialOption;
                    return;
                }
            }
            if (yearEndCopy.IsChecked.HasValue)
            {
                if (yearEndCopy.IsChecked.Value)
                {
                    UserSelection = yearEndArchiveOption;
                }
            }
        }
        private void OnHelp(object sender, RoutedEventArgs e)
        {
            fileOptionsViewModel.OnHelp();
        }
        #endregion
    }
}
