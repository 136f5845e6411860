using System;
using System.Runtime.InteropServices;
using System.Security;

namespace FENVARIO.Authorization
{
    /// <summary>
    /// Converts between plain text and SecureString.
    /// </summary>
    public static class SecureStringUtility
    {
        /// <summary>
        /// A null text gives null. The result is read-only.
        /// </summary>
        public static SecureString ConvertToSecureString(string text)
        {
            if (text == null)
            {
                return null;
            }

            var secureString = new SecureString();
            foreach (char c in text)
            {
                secureString.AppendChar(c);
            }
            secureString.MakeReadOnly();
            return secureString;
        }

        /// <summary>
        /// A null SecureString gives null. The unmanaged copy is zeroed and freed before returning.
        /// </summary>
        public static string ConvertToUnsecureString(SecureString secureString)
        {
            if (secureString == null)
            {
                return null;
            }

            IntPtr unmanagedString = IntPtr.Zero;
            try
            {
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(secureString);
                return Marshal.PtrToStringUni(unmanagedString);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }
    }
}
