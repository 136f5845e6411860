// Stands in for the native host program: the event args it raises with CQWAppManager.ApplicationSubscrStatusChange.
using System;

namespace QuickenInteropNS
{
    /// <summary>
    /// The host's subscription status line: the shell sizes its status row from it ("0" = none).
    /// </summary>
    public class SubscrStatusEventArgs : EventArgs
    {
        public string SubscrStatus { get; set; } = string.Empty;
    }
}
