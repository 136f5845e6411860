using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Windows;

namespace EvmeFen.ResetCloudMessageBox.ViewModel
{
    /// <summary>
    /// View model for cloud reset message
    /// </summary>
    public class CloudResetMsgVM : ViewModelBase
    {
        private Window _mainWindow;

        /// <summary>
        /// Cloud Reset Message View Model Constructor
        /// </summary>
        /// <param name="mainwindow">Main page window</param>
        public CloudResetMsgVM(Window mainwindow)
        {
            // Kept so the command can close this window whatever parameter the binding passes.
            _mainWindow = mainwindow;
            NavigateNextCommand = new DelegateCommand<Window>(OnNavigateNextCommand);
        }

        /// <summary>
        /// Command to handle the continue click event on the dialog.
        /// </summary>
        public DelegateCommand<Window> NavigateNextCommand { get; set; }

        /// <summary>
        /// The parameter bound from XAML is not used; the window given to the constructor is the
        /// one closed.
        /// </summary>
        private void OnNavigateNextCommand(Window parentWindow)
        {
            _mainWindow.Close();
        }
    }
}
