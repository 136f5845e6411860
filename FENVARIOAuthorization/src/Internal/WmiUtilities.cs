using System;
using System.Management;

namespace FENVARIO.Authorization.Internal
{
    /// <summary>
    /// A static class that provides access to common WMI procedures.
    /// </summary>
    internal static class WmiUtilities
    {
        /// <summary>
        /// Check if a WMI class generates a class that exists.
        /// </summary>
        /// <param name="className">Name of the WMI class.</param>
        /// <returns>Returns a <see cref="T:System.Boolean"/> value that indicates whether or not the WMI class exists.</returns>
        public static bool DoesWmiClassExist(string className)
        {
            // Backslashes are escaped before quotes so the quote escapes are not doubled; a null
            // name becomes an empty class name.
            var escapedClassName = (className ?? String.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"");
            var searcher = new ManagementObjectSearcher("SELECT * FROM meta_class WHERE __CLASS = \"" + escapedClassName + "\"");
            using (searcher)
            {
                var results = searcher.Get();
                // A null result and an empty result both mean the class does not exist.
                if (results == null) return false;
                else if (results.Count <= 0) return false;

                return true;
            }
        }

        /// <summary>
        /// Query an entire system for a specified WMI domain and field.
        /// </summary>
        /// <param name="className">The WMI domain that we are trying to request.</param>
        /// <param name="field">The field that we want to request.</param>
        /// <returns>The value returned by WMI; null otherwise.</returns>
        public static object QueryWmi(string className, string field)
        {
            object result = null;

            // Define our search
            var searcher = new ManagementObjectSearcher(new WqlObjectQuery("SELECT " + field + " FROM " + className));
            using (searcher)
            {
                var results = searcher.Get();

                if (results != null && results.Count >= 1)
                {
                    // Only the first object returned is read; any others are ignored.
                    foreach (var obj in results)
                    {
                        return ((ManagementObject)obj)[field];
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Query an entire system for a specified WMI domain and field.
        /// </summary>
        /// <param name="domain">The WMI domain that we are tring to request.</param>
        /// <param name="field">The field that we want to request.</param>
        /// <returns>The value returned by WMI; empty string otherwise</returns>
        public static string QueryWmiText(string domain, string field)
        {
            // The cast throws when the WMI value is not a string; a null value passes through as
            // null.
            return (string)WmiUtilities.QueryWmi(domain, field);
        }
    }
}
