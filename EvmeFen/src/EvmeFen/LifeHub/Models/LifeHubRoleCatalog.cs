using System;
using System.Collections.Generic;
using System.Linq;

namespace EvmeFen.LifeHub.Models
{
    /// <summary>
    /// Client-side catalog of household role names keyed by role id, so
    /// grid cells can show the role <i>name</i> ("Manager") instead of the
    /// numeric id ("4").
    /// </summary>
    public static class LifeHubRoleCatalog
    {
        /// <summary>
        /// Replaces the cached role names (id → name). A null dictionary
        /// clears the cache. Subsequent FormatRoles calls map ids → names
        /// using this snapshot.
        /// </summary>
        public static void Apply(Dictionary<string, string> roleNames)
        {
            // Swapping in a whole new dictionary, rather than editing the shared one, means a
            // reader that already took a reference keeps a consistent snapshot.
            namesById = roleNames ?? new Dictionary<string, string>();
        }

        private static volatile Dictionary<string, string> namesById = new Dictionary<string, string>();

        /// <summary>
        /// Returns a comma-joined name list for an item's raw roles string
        /// (e.g. "4, 5" → "Manager, Manager (View Only)"). Ids that don't
        /// resolve are passed through unchanged so we never lose data.
        /// </summary>
        public static string FormatRoles(string commaJoinedIds)
        {
            // Null, empty or blank input is returned as given, so a null stays null instead of
            // becoming an empty string.
            if (string.IsNullOrWhiteSpace(commaJoinedIds)) return commaJoinedIds;
            // Reads the volatile field once so every id in this call resolves against the same
            // dictionary even if Apply runs concurrently.
            var cache = namesById;
            // Splits on comma-plus-space only, so "4,5" stays one token, is looked up whole and
            // passes through unchanged.
            var names = commaJoinedIds
                .Split(new[] { ", " }, StringSplitOptions.None)
                .Select(id =>
                {
                    string name;
                    // Lookups use the trimmed id, and an unknown id is returned trimmed, e.g. " 7"
                    // with no entry becomes "7".
                    return cache.TryGetValue(id.Trim(), out name) ? name : id.Trim();
                });
            return string.Join(", ", names);
        }
    }
}
