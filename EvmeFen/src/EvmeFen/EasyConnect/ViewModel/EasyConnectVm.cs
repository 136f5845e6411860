namespace EvmeFen.EasyConnect.ViewModel
{
    using System;
    using System.Windows;
    using Garmevo.Interface.App;
    using Intuit.Dalvevik.Quicken.Interface.Commanding;

    /// <summary>
    /// View model of the mobile connect window: Next and Back move the session's page index and
    /// ask the window to show that page (LoadPages); Next on the last page closes the window.
    /// </summary>
    public class EasyConnectVm : ViewModelBase
    {
        private readonly Window easyConnectWindow;

        public EasyConnectVm(Window easyConnectWindow)
        {
            this.easyConnectWindow = easyConnectWindow;
            this.NextCommand = new DelegateCommand(this.OnNext);
            this.BackCommand = new DelegateCommand(this.OnBack);
        }

        public event EventHandler LoadPages;

        public DelegateCommand NextCommand { get; set; }

        public DelegateCommand BackCommand { get; set; }

        /// <summary>
        /// The index of the last page: the updated flow has five pages, the older one four.
        /// </summary>
        private static int LastPageIndex
        {
            get { return EasyConnectHelper.SessionInfo.ShowUpdated ? 4 : 3; }
        }

        private void OnNext()
        {
            if (EasyConnectHelper.SessionInfo.PageIndex >= LastPageIndex)
            {
                this.easyConnectWindow.Close();
                return;
            }
            EasyConnectHelper.SessionInfo.PageIndex++;
            this.LoadPages?.Invoke(this, EventArgs.Empty);
        }

        private void OnBack()
        {
            if (EasyConnectHelper.SessionInfo.PageIndex > 0)
            {
                EasyConnectHelper.SessionInfo.PageIndex--;
                this.LoadPages?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
