/*
 * Backs an error page whose forward action closes the whole modal window instead of moving on to
 * another page.
 */
using System.Windows;
using Intuit.VALRENO.Features.Common;

namespace Intuit.VALRENO.Features.PasswordResetHandler.ViewModel
{
    internal class TxnErrorPageVM : NavigationVm
    {
        #region VmConstructor

        public TxnErrorPageVM(Window parentWindow)
        {
            MainModalWindow = parentWindow;
        }

        #endregion


        #region Commands

        protected override void OnNavigateForwardExecuted()
        {
            MainModalWindow.Close();
        }
        #endregion

    }
}
