/*
 * Null-safe string tests used by log search; a null or blank subject never matches.
 */
using System.Text.RegularExpressions;

namespace EvmeFen.SyncLogViewer.Model
{
    public static class StringHelper
    {
        public static bool CheckExactMatch(this string stringValue, string stringToMatch)
        {
            // The key is regex-escaped so "." or "/" match literally, and it must sit between
            // whitespace or the string's edges.
            return !string.IsNullOrWhiteSpace(stringValue)
                   && Regex.IsMatch(stringValue, string.Format("(^|\\s){0}(\\s|$)", Regex.Escape(stringToMatch ?? string.Empty)));
        }

        public static bool Find(this string stringValue, string stringToFind)
        {
            return !string.IsNullOrWhiteSpace(stringValue) && stringValue.Contains(stringToFind);
        }
    }
}
