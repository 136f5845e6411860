using System;
using System.Collections.Specialized;

namespace FENVARIO.Authorization.Internal
{
    internal static class HttpUtilities
    {
        /// <summary>
        /// Splits a URL query ("?a=1&b=x%20y", the leading '?' optional) into its unescaped names
        /// and values; '+' stands for a space. A name without '=' gets an empty value.
        /// </summary>
        public static NameValueCollection ParseQueryString(string query)
        {
            var values = new NameValueCollection();
            if (String.IsNullOrEmpty(query))
                return values;

            if (query[0] == '?')
                query = query.Substring(1);

            foreach (string pair in query.Split('&'))
            {
                if (pair.Length == 0)
                    continue;

                int separator = pair.IndexOf('=');
                string name = separator < 0 ? pair : pair.Substring(0, separator);
                string value = separator < 0 ? String.Empty : pair.Substring(separator + 1);
                values.Add(Unescape(name), Unescape(value));
            }
            return values;
        }

        private static string Unescape(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }
    }
}
