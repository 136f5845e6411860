// Stands in for the native host program: the event args it raises with CQWAppManager.UpdateUserAttributeEvent and GetUserAttributeEvent.
using System;
using Garmevo.Interface.App;

namespace QuickenInteropNS
{
    /// <summary>
    /// The host asks to write (UserAttributeData) or read (AttributeName, for UserId, with
    /// QDBNotOpen when no data file is open) a user attribute; EncryptData says whether the value
    /// travels encrypted. The handler answers with Status, response and, on a read,
    /// UserAttributeData.
    /// </summary>
    public class UserAttributeEventArgs : EventArgs
    {
        public UserAttribute UserAttributeData { get; set; }

        public string AttributeName { get; set; } = string.Empty;

        public string UserId { get; set; }

        public bool EncryptData { get; set; } = true;

        public bool QDBNotOpen { get; set; }

        public bool Status { get; set; }

        public SignUpResponse response { get; set; }
    }
}
