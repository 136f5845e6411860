using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace EvmeFen.LifeHub.Models
{
    /// <summary>
    /// Per-item-type field display labels fetched from the LifeHub config endpoint.
    /// Falls back silently to the caller-supplied English string when the config is
    /// unavailable or the (itemType, path) pair is not in the map.
    /// </summary>
    public static class LifeHubFieldLabels
    {
        // Replaced wholesale by ApplyRemoteConfig; outer key is the item type id,
        // inner key is the field path. Both comparisons are case-insensitive.
        private static volatile Dictionary<string, Dictionary<string, FieldMeta>> fieldsByType
            = new Dictionary<string, Dictionary<string, FieldMeta>>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Label is always non-empty once built; RenderType and Options may be null.
        /// </summary>
        private class FieldMeta
        {
            public string Label;
            public string RenderType;
            public Dictionary<string, string> Options;
        }

        /// <summary>
        /// Returns the config-driven label for (<paramref name="typeUpper"/>, <paramref name="path"/>),
        /// or <paramref name="fallback"/> when no config entry exists.
        /// </summary>
        public static string GetLabel(string typeUpper, string path, string fallback)
        {
            var meta = FindMeta(typeUpper, path);
            // A whitespace-only label counts as missing and the caller's fallback is used.
            return string.IsNullOrWhiteSpace(meta?.Label) ? fallback : meta.Label;
        }

        /// <summary>
        /// True when the config map contains any entry for the given item type
        /// (case-insensitive).
        /// </summary>
        public static bool HasFieldDefinitions(string typeUpper)
        {
            var byType = fieldsByType;
            // Checks the type key only; a type that has an empty fields array still counts as
            // defined.
            return !string.IsNullOrEmpty(typeUpper) && byType.ContainsKey(typeUpper);
        }

        /// <summary>
        /// True when the config map contains a definition for
        /// (<paramref name="typeUpper"/>, <paramref name="path"/>).
        /// </summary>
        public static bool IsFieldDefined(string typeUpper, string path)
        {
            // Snapshot the volatile map once so both lookups use the same version even if
            // ApplyRemoteConfig swaps it concurrently.
            var byType = fieldsByType;
            Dictionary<string, FieldMeta> byPath;
            // A null path would throw here inside ContainsKey, unlike FindMeta, which returns null
            // for it.
            return !string.IsNullOrEmpty(typeUpper)
                && byType.TryGetValue(typeUpper, out byPath)
                && byPath.ContainsKey(path);
        }

        /// <summary>
        /// True when the config marks (<paramref name="typeUpper"/>, <paramref name="path"/>)
        /// as a masked/sensitive field.
        /// </summary>
        public static bool IsMaskedField(string typeUpper, string path)
        {
            var meta = FindMeta(typeUpper, path);
            // Only the exact render type MASKED_FIELD, in any case, marks a field as masked; a
            // missing entry means not masked.
            return string.Equals(meta?.RenderType, "MASKED_FIELD",
                System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the config-driven label for a specific option value of a
        /// (<paramref name="typeUpper"/>, <paramref name="path"/>) field, or
        /// <paramref name="fallback"/> when the field or option isn't in the config.
        /// Option matching is case-insensitive.
        /// </summary>
        public static string GetOptionLabel(string typeUpper, string path, string rawValue, string fallback)
        {
            var meta = FindMeta(typeUpper, path);
            // Falls back when the field has no options, the raw value is empty, or its label is
            // blank.
            if (meta?.Options != null
                && !string.IsNullOrEmpty(rawValue)
                && meta.Options.TryGetValue(rawValue, out var label)
                && !string.IsNullOrWhiteSpace(label))
            {
                return label;
            }
            return fallback;
        }

        private static FieldMeta FindMeta(string typeUpper, string path)
        {
            // Snapshot the volatile map before validating arguments so every lookup in this call
            // reads one consistent map.
            var byType = fieldsByType;
            if (string.IsNullOrEmpty(typeUpper) || path == null) return null;
            if (!byType.TryGetValue(typeUpper, out var byPath)) return null;
            return byPath.TryGetValue(path, out var meta) ? meta : null;
        }

        /// <summary>
        /// Parses <c>itemTypes[].layout.fields[]</c> and rebuilds the field-label map.
        /// Called by LifeHubConfigService after a version-aware config fetch succeeds.
        /// Failure is silent — the previous (or empty) map stays in effect.
        /// </summary>
        public static void ApplyRemoteConfig(string configJson)
        {
            try
            {
                var root = JToken.Parse(configJson);
                var itemTypes = root["itemTypes"] as JArray;
                // A config without an itemTypes array returns early and keeps the current map,
                // unlike an empty array, which clears every type.
                if (itemTypes == null) return;

                var newMap = new Dictionary<string, Dictionary<string, FieldMeta>>(System.StringComparer.OrdinalIgnoreCase);

                foreach (var typeToken in itemTypes)
                {
                    var typeObj = typeToken as JObject;
                    if (typeObj == null) continue;

                    var type = typeObj["id"]?.ToString();
                    if (string.IsNullOrEmpty(type)) continue;

                    var layout = typeObj["layout"] as JObject;
                    var fields = layout?["fields"] as JArray;
                    // Types lacking a layout.fields array are left out of the new map entirely, so
                    // HasFieldDefinitions reports false for them.
                    if (fields == null) continue;

                    var byPath = new Dictionary<string, FieldMeta>(System.StringComparer.OrdinalIgnoreCase);
                    foreach (var fieldToken in fields)
                    {
                        var field = fieldToken as JObject;
                        if (field == null) continue;

                        var path = field["path"]?.ToString();
                        var label = field["label"]?.ToString();
                        // Fields without a label are dropped, so a config cannot set options or
                        // masking on an unlabelled field.
                        if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(label)) continue;

                        var meta = new FieldMeta
                        {
                            Label = label,
                            RenderType = field["renderType"]?.ToString(),
                            Options = ParseOptions(field["options"] as JArray)
                        };
                        // Last-write-wins for duplicate paths within the same type.
                        byPath[path] = meta;
                    }

                    // A repeated type id replaces the earlier entry, so the last occurrence in
                    // itemTypes wins.
                    newMap[type] = byPath;
                }

                // The new map is published only after the whole parse succeeds, so readers see
                // either the old map or the complete new one.
                fieldsByType = newMap;
            }
            catch
            {
                // Keep whatever map we already had; fallback labels still apply.
            }
        }

        // Builds the raw-value -> relabeled-value dictionary from an options[] JSON
        // array. Returns null when there are no options so the common case (most
        // fields) doesn't allocate a dictionary per entry. Entries whose value or
        // label is missing are skipped.
        private static Dictionary<string, string> ParseOptions(JArray options)
        {
            if (options == null) return null;

            var map = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
            foreach (var optionToken in options)
            {
                var optionObj = optionToken as JObject;
                if (optionObj == null) continue;
                var value = optionObj["value"]?.ToString();
                var optionLabel = optionObj["label"]?.ToString();
                if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(optionLabel)) continue;
                map[value] = optionLabel;
            }
            // An options array whose entries were all skipped also yields null, the same as no
            // array.
            return map.Count > 0 ? map : null;
        }
    }
}
