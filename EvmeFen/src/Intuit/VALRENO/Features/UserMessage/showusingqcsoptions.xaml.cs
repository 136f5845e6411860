using System.Windows;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using EvmeFen.Common.Utility;

namespace EvmeFen.UserMessage
{
    /// <summary>
    /// This class provides UI and code to show the "Using QCS Options" window.
    /// </summary>
    public partial class ShowQCSOptions : Window
    {
        /// <summary>
        /// Keeps track of whether QCS is used.
        /// </summary>
        private bool m_bUseQcs;

        /// <summary>
        /// Construcutor.
        /// </summary>
        public ShowQCSOptions(bool useQcs)
        {
            InitializeComponent();
            // The flag is stored before InitializeText so the label shows the channel passed in by
            // the caller.
            m_bUseQcs = useQcs;
            InitializeText();
        }

        /// <summary>
        /// This function initializes the "currently using" label text based on whether
        /// QCS is being used.
        /// </summary>
        private void InitializeText()
        {
            if (m_bUseQcs)
            {
                currentChannel.Text = "Currently using QCS";
            }
            else
            {
                currentChannel.Text = "Currently using FDS";
            }
        }

        /// <summary>
        /// This function changes the connection type.
        /// </summary>
        /// <param name="sender">button</param>
        /// <param name="e">event arguments</param>
        private void OnChangeConnectionType(object sender, RoutedEventArgs e)
        { 
            // Each click flips the channel, and the new state is applied at once; there is no OK
            // or Cancel to undo it.
            m_bUseQcs = !m_bUseQcs;
            InitializeText();

            // The app manager is resolved on every click, so the setting reaches the app even if
            // the dialog is still open.
            IQWAppManager appMgr = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Garmevo.Interface.App.ICQWAppManager");
            appMgr.SetQcsForTransactionDownload(m_bUseQcs);
        }

    }

    /// <summary>
    /// Wrapper class to show the dialog.
    /// </summary>
    public class ShowQCSOptionsHelper
    {
        /// <summary>
        /// This function shows the ShowQCSOptions dialog.
        /// </summary>
        public static void ShowDialog(bool useQcs)
        {
            ShowQCSOptions qcsOptionsWindow = new ShowQCSOptions(useQcs);
            UtilityClass.ShowDialog(qcsOptionsWindow);
        }
    }
}
