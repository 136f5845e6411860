using System;
using System.Runtime.InteropServices.ComTypes;

namespace Garmevo.Interface.App
{
    /// <summary>
    /// Options for requesting auth headers. The defaults target managed callers, keep no session,
    /// show no forced UI and store nothing in the vault.
    /// </summary>
    public class RequestAuthHeadersEventArgs : EventArgs
    {
        public RequestAuthHeadersEventArgs()
        {
            // Callers on the native side must set this to false explicitly.
            IsRequestForManaged = true; // Default
            bMaintainSession = false;
            ShowUIAlways = false;
            StorePasswordInVault = false;
        }

        /// <summary>
        /// Native pointer handed back to the requester; it is not interpreted here.
        /// </summary>
        public IntPtr CallerStruct { get; set; }
        public bool IsRequestForManaged { get; set; }
        public bool OpenVault { get; set; } // Invoke login dialog if no credentials are passed
        public bool ShowUIAlways { get; set; } // Bypass default flow and get in-app login window
        public bool StorePasswordInVault { get; set; } // Store Password In Vault like in case of Payment sign In
       //NeedOIIToken set to true or false.
        //in case of If true from managed interface we get OII token is either already in the form of Bearer header or if the user not signed in then in the form of 
       //encrypted state
        public bool NeedOIIToken { get; set; }
        /// <summary>
        /// The initializer and the constructor both set this to false.
        /// </summary>
        public Boolean bMaintainSession { get; set; } = false;
    }
}
