/*
 * Event payload for a signup flow: a caller pointer, a child window, async, cancel and status
 * flags, the chosen flow type (None by default) and a user name.
 */
using System;

namespace Garmevo.Interface.App
{
    public class SignupEventArgs : EventArgs
    {
        public SignupEventArgs() 
        {
            RegType = RegFlowSelection.RegistrationType.None;
        }
        public IntPtr CallerStruct { get; set; }
        public bool IsCancelled { get; set; }
        public bool Status { get; set; }
        public bool Async { get; set; }
        public IntPtr ChildWindow { get; set; }
        public RegFlowSelection.RegistrationType RegType { get; set; }
        public string UserName { get; set; }
        public bool UserSignedUp { get; set; } = false;
    }
}
