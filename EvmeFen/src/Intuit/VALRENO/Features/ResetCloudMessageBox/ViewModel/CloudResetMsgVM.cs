/*
 * View model for the reset message window: it keeps the window passed in, and NavigateNextCommand
 * closes that window.
 */
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Windows;



namespace EvmeFen.ResetCloudMessageBox.ViewModel
{
    public class CloudResetMsgVM : ViewModelBase
    {
        #region PRIVATE_FIELDS
        private Window _mainWindow = null;

        #region PUBLIC_PROPERTIES

        public DelegateCommand<Window> NavigateNextCommand { get; set; }

        #endregion PUBLIC_PROPERTIES

        #region CONSTRUCTOR

        public CloudResetMsgVM(Window mainwindow)
        {
            _mainWindow = mainwindow;

            NavigateNextCommand = new DelegateCommand<Window>(OnNavigateNextCommand);
        }

        /// <summary>
        /// The command parameter is ignored; the window given at construction is the one closed.
        /// </summary>
        private void OnNavigateNextCommand(Window parentWindow)
        {
            _mainWindow.Close();
        }

        #endregion CONSTRUCTOR
    }
        #endregion PRIVATE_FIELDS


}
