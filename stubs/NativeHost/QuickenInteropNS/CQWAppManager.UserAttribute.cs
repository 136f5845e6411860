// Stands in for the native host program: the user attribute requests of CQWAppManager.
using System;

namespace QuickenInteropNS
{
    public partial class CQWAppManager
    {
        public event EventHandler<UserAttributeEventArgs> UpdateUserAttributeEvent;
        public event EventHandler<UserAttributeEventArgs> GetUserAttributeEvent;

        public void RaiseUpdateUserAttributeEvent(UserAttributeEventArgs e) { UpdateUserAttributeEvent?.Invoke(this, e); }
        public void RaiseGetUserAttributeEvent(UserAttributeEventArgs e) { GetUserAttributeEvent?.Invoke(this, e); }
    }
}
