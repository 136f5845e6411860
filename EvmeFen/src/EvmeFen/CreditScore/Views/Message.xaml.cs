/*
 * Builds the message window and binds it to a MessageVm that holds this window, so the OK command
 * can close it.
 */
using System.Windows;

namespace EvmeFen.CreditScore.Views
{
    public partial class Message : Window
    {
        public Message(Window parentWnd, string title, string text)
        {
            InitializeComponent();
            this.DataContext = new MessageVm(this, title, text);
        }
    }
}
