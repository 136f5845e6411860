/*
 * Event payload carrying one string of single sign-on parameters.
 */
using System;

namespace Garmevo.Interface.App
{
    public class IQCSingleSignOnEventArgs : EventArgs
    {
        public string IQCSingleSignOnParameters
        {
            get;
            set;
        }
    }
}
