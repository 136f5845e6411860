using EvmeFen.Common;
using System.Windows;

namespace EvmeFen.PasswordResetHandler.ViewModel
{
    /// <summary>
    /// View model class for error page page
    /// </summary>
    internal class TxnErrorPageVM : NavigationVm
    {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentWindow"></param>
        public TxnErrorPageVM(Window parentWindow)
        {
            // This page only offers a way out; Forward closes the whole modal window.
            MainModalWindow = parentWindow;
        }

        /// <summary>
        /// Calls whenever the forward button is clicked
        /// </summary>
        protected override void OnNavigateForwardExecuted()
        {
            // Closing ends the reset flow without a result.
            MainModalWindow.Close();
        }

    }
}
