/*
 * Event data for an authentication request that chooses sign-up or sign-in and carries session,
 * vault and token options; a new instance defaults to a managed request that keeps no session and
 * stores no password in the vault.
 */
using System;

namespace Garmevo.Service.Authentication
{
  public class AuthEventArgs : EventArgs
  {
    public enum AuthState
    {
      GetSignUp,
      GetSignIn
    }

    public AuthState TargetAuthState
    { get; set; }
    public bool IsRequestForManaged
    { get; set; }
    public bool bMaintainSession
    { get; set; }
    public IntPtr CallerStruct
    { get; set; }

    public bool NeedOIIToken
    { get; set; }

    public bool OpenVault
    { get; set; }

    public bool StorePasswordInVault
    { get; set; }

    public AuthEventArgs()
    {
      this.IsRequestForManaged = true;
      this.bMaintainSession = false;
      this.StorePasswordInVault = false;
    }
  }
}
