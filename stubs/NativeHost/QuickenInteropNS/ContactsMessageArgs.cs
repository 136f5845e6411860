// Stands in for the native host program: the event args it raises with CQWAppManager.ContactMessageRequest.
using System;

namespace QuickenInteropNS
{
    /// <summary>
    /// The host asks for the support contact text; the handler fills ContactMessage.
    /// </summary>
    public class ContactsMessageArgs : EventArgs
    {
        public string ContactMessage { get; set; } = string.Empty;
    }
}
