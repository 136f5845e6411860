using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Garmevo.Interface.Helpers
{
    /// <summary>
    /// Converts passwords between SecureString and plain strings; a null input gives null.
    /// </summary>
    public static class PasswordHelper
    {
        public static string MarshallPasswordString(SecureString securePassword)
        {
            if (securePassword == null)
            {
                return null;
            }
            IntPtr buffer = IntPtr.Zero;
            try
            {
                buffer = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                return Marshal.PtrToStringUni(buffer);
            }
            finally
            {
                // The unmanaged copy is wiped before it is freed.
                Marshal.ZeroFreeGlobalAllocUnicode(buffer);
            }
        }

        public static SecureString MarshallStringToSecureString(string password)
        {
            if (password == null)
            {
                return null;
            }
            var securePassword = new SecureString();
            foreach (char c in password)
            {
                securePassword.AppendChar(c);
            }
            return securePassword;
        }
    }
}
