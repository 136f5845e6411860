/*
 * Event data that carries a single read-only message string, set once through the constructor.
 */
using System;

namespace UseCases.Registration.ViewModels.RegistrationPages
{
    public class QBrowserEventArgs : EventArgs
    {
        private string message;
        public QBrowserEventArgs(string message)
        {
            this.message = message;
        }

        public String Message
        {
            get { return message; }
        }
    }
}
