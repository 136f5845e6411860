/*
 * Event data for an authentication request: the target sign-up or sign-in state, plus session,
 * vault, token and managed-request flags and a native pointer supplied by the caller.
 */
namespace Intuit.Dalvevik.Service.Authentication
{
    using Intuit.Dalvevik.Quicken.Interface;
    using Garmevo.Interface.Authentication;
    using System;

    public class AuthEventArgs : System.EventArgs
    {
        public enum AuthState
        {
            GetSignUp,
            GetSignIn,
        }

        public AuthState TargetAuthState { get; set; }

        public bool IsRequestForManaged { get; set; }

        public bool bMaintainSession { get; set; }

        public System.IntPtr CallerStruct { get; set; }

        public bool NeedOIIToken { get; set; }

        public bool OpenVault { get; set; }

        public bool StorePasswordInVault { get; set; }

        /// <summary>
        /// A new request defaults to managed, with no session kept and no password stored.
        /// NeedOIIToken and OpenVault stay false and CallerStruct stays IntPtr.Zero.
        /// </summary>
        public AuthEventArgs()
        {
            IsRequestForManaged = true;
            bMaintainSession = false;
            StorePasswordInVault = false;
        }
    }
}
