/*
 * View model for a plain titled message window. It holds the title and body text for binding, and
 * its single OK command closes the window it was given.
 */
using System.Windows;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.CreditScore
{
    public class MessageVm
    {
        private Window selfWindow = null;
       
        public MessageVm(Window wnd, string title, string text)
        {
            this.selfWindow = wnd;
            this.Title = title;
            this.Text = text;
            
            OkCommand = new DelegateCommand(OnOkCommand);
         }

        #region Bindable Commands

        public DelegateCommand OkCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Sets a false DialogResult before closing, so a caller waiting in ShowDialog never reads
        /// the OK button as a confirmation.
        /// </summary>
        public void OnOkCommand()
        {
            this.selfWindow.DialogResult = false;
            this.selfWindow.Close();
        }

        #endregion

        #region Bindable Properties

        public string Title
        {
            get;
            set;
        }

        public string Text
        {
            get;
            set;
        }
        #endregion
    }
}
