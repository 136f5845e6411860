using System;
using System.Runtime.InteropServices;
using System.Text;
using Garmevo.Interface.GarmevoConfig;

namespace UseCases.ReadCookie
{
    /// <summary>
    /// Reads the user ID the sign-in site left in the system's browser cookies (a user who signed
    /// up on the web before installing), so the sign-in page can be filled in with it.
    /// </summary>
    public class ReadCookie
    {
        /// <summary>
        /// The name of the sign-in site's cookie that holds the user ID.
        /// </summary>
        private const string UserIdCookieName = "userIdentifier";

        private const int INTERNET_COOKIE_HTTPONLY = 0x00002000;

        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool InternetGetCookieEx(string url, string cookieName, StringBuilder cookieData, ref int size, int flags, IntPtr reserved);

        /// <summary>
        /// The user ID from the sign-in site's cookie; an empty string when there is none or the
        /// cookies cannot be read.
        /// </summary>
        public string GetCookie()
        {
            try
            {
                string url = ConfigInfo.Instance.GetSignInURL();
                if (string.IsNullOrEmpty(url))
                {
                    return string.Empty;
                }

                int size = 0;
                if (!InternetGetCookieEx(url, UserIdCookieName, null, ref size, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero) || size <= 0)
                {
                    return string.Empty;
                }
                var cookieData = new StringBuilder(size);
                if (!InternetGetCookieEx(url, UserIdCookieName, cookieData, ref size, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero))
                {
                    return string.Empty;
                }

                // The data comes back as "name=value"; several cookies are separated by "; ".
                foreach (string cookie in cookieData.ToString().Split(';'))
                {
                    string[] pair = cookie.Trim().Split(new[] { '=' }, 2);
                    if (pair.Length == 2 && pair[0] == UserIdCookieName)
                    {
                        return Uri.UnescapeDataString(pair[1]);
                    }
                }
            }
            catch (Exception)
            {
                // No wininet (or no cookie store) means no remembered user.
            }
            return string.Empty;
        }
    }
}
