using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvmeFen.LifeHub.Models
{
    /// <summary>
    /// Defines how LifeHub category groups are arranged in the sidebar.
    /// </summary>
    public static class LifeHubSidebarLayout
    {
        /// <summary>Label for the parent section that contains LifeHub category groups.</summary>
        public const string CategorySectionLabel = "LIFEHUB CATEGORIES";

        /// <summary>
        /// Static fallback layout applied at startup. Keys are QCS codes.
        /// </summary>
        private const string LayoutJson = @"{
  ""sections"": [
    { ""label"": """",          ""groups"": [""CONTACTS"", ""INSTITUTIONS""] },
    { ""label"": ""PERSONAL"",  ""groups"": [""IDS"", ""DOCUMENTS_IDS"", ""PASSWORD"", ""PASSWORDS"", ""MEDICAL"", ""PETS""] },
    { ""label"": ""FINANCIAL"", ""groups"": [""FINANCIAL"", ""BILLS"", ""TAXES"", ""INSURANCE"", ""INSURANCES""] },
    { ""label"": ""ESTATE"",    ""groups"": [""HOME_PROPERTY"", ""LEGAL"", ""AFTER_GONE""] },
    { ""label"": ""MORE"",      ""groups"": [""CUSTOM_GROUP"", ""CUSTOM""] }
  ],
  ""groupLabels"": {
    ""IDS"":           ""IDs"",
    ""DOCUMENTS_IDS"": ""IDs"",
    ""PASSWORD"":      ""Passwords"",
    ""PASSWORDS"":     ""Passwords"",
    ""MEDICAL"":       ""Medical"",
    ""PETS"":          ""Pets"",
    ""FINANCIAL"":     ""Accounts"",
    ""BILLS"":         ""Bills & Income"",
    ""TAXES"":         ""Taxes"",
    ""INSURANCE"":     ""Insurance"",
    ""INSURANCES"":    ""Insurance"",
    ""HOME_PROPERTY"": ""Home & Property"",
    ""LEGAL"":         ""Legal, Will & Trust"",
    ""AFTER_GONE"":    ""After I'm Gone"",
    ""CUSTOM_GROUP"":  ""Other"",
    ""CUSTOM"":        ""Other"",
    ""CONTACTS"":      ""Contacts"",
    ""INSTITUTIONS"":  ""Institutions""
  }
}";

        /// <summary>Matches the JSON structure above.</summary>
        private class SidebarLayoutData
        {
            [JsonProperty("sections")]
            public List<SidebarSectionData> Sections { get; set; }

            [JsonProperty("groupLabels")]
            public Dictionary<string, string> GroupLabels { get; set; }
        }

        private class SidebarSectionData
        {
            [JsonProperty("label")]
            public string Label { get; set; }

            [JsonProperty("groups")]
            public List<string> Groups { get; set; }
        }

        /// <summary>
        /// Display names for QCS codes.
        /// </summary>
        public static readonly Dictionary<string, string> GroupDisplayNames =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Maps QCS code to the section label it belongs to.
        /// Built from the sections array — order within a section is preserved via GroupSortOrders.
        /// </summary>
        public static readonly Dictionary<string, string> GroupSections =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Global display order across all sections. Lower = higher in the list.
        /// </summary>
        public static readonly Dictionary<string, int> GroupSortOrders =
            new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Maps QCS code to a Telerik resource key for its sidebar icon.
        /// </summary>
        public static readonly Dictionary<string, string> GroupIcons =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "CONTACTS",     "QLH_Icon_CONTACTS" },
            { "INSTITUTIONS", "QLH_Icon_INSTITUTIONS" },
            { "IDS",          "QLH_Icon_IDS" },
            { "DOCUMENTS_IDS","QLH_Icon_IDS" },
            { "PASSWORD",     "QLH_Icon_PASSWORD" },
            { "PASSWORDS",    "QLH_Icon_PASSWORD" },
            { "MEDICAL",      "QLH_Icon_MEDICAL" },
            { "PETS",         "QLH_Icon_PETS" },
            { "FINANCIAL",    "QLH_Icon_FINANCIAL" },
            { "BILLS",        "QLH_Icon_BILLS" },
            { "TAXES",        "QLH_Icon_TAXES" },
            { "INSURANCE",    "QLH_Icon_INSURANCE" },
            { "INSURANCES",   "QLH_Icon_INSURANCE" },
            { "HOME_PROPERTY","QLH_Icon_HOME_PROPERTY" },
            { "LEGAL",        "QLH_Icon_LEGAL" },
            { "AFTER_GONE",   "QLH_Icon_AFTER_GONE" },
            { "CUSTOM_GROUP", "QLH_Icon_CUSTOM_GROUP" },
            { "CUSTOM",       "QLH_Icon_CUSTOM_GROUP" }
        };

        /// <summary>
        /// Fills the dictionaries from the built-in JSON before any code can read them, so a later
        /// remote config only overrides this base.
        /// </summary>
        static LifeHubSidebarLayout() => ApplyLayout(LayoutJson);

        /// <summary>
        /// Applies a layout JSON string (e.g. the static fallback) to the
        /// internal dictionaries. Safe to call multiple times — clears previous state first.
        /// </summary>
        public static void ApplyLayout(string json)
        {
            // Clearing before parsing means malformed or null-producing JSON leaves all three maps
            // empty rather than keeping the previous layout.
            GroupDisplayNames.Clear();
            GroupSections.Clear();
            GroupSortOrders.Clear();
            try
            {
                var layout = JsonConvert.DeserializeObject<SidebarLayoutData>(json);
                if (layout == null) return;

                if (layout.GroupLabels != null)
                    foreach (var kv in layout.GroupLabels)
                        GroupDisplayNames[kv.Key] = kv.Value;

                // One counter runs across all sections, so order is global, e.g. CONTACTS=0,
                // INSTITUTIONS=1, IDS=2.
                int order = 0;
                if (layout.Sections != null)
                {
                    foreach (var section in layout.Sections)
                    {
                        var label = section.Label ?? string.Empty;
                        if (section.Groups != null)
                        {
                            foreach (var group in section.Groups)
                            {
                                // A code listed in two sections ends up with the later section's
                                // label and position.
                                GroupSections[group] = label;
                                GroupSortOrders[group] = order++;
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Applies the sidebar sections and collections of the remote feature config on top of
        /// the current layout dictionaries.
        /// </summary>
        public static void ApplyRemoteConfig(string configJson)
        {
            try
            {
                // A null or non-object config makes the indexers throw, and the empty catch then
                // leaves the current layout unchanged.
                var token = Newtonsoft.Json.Linq.JToken.Parse(configJson);
                var sections = token["sidebarSections"] as Newtonsoft.Json.Linq.JArray;
                var collections = token["collections"] as Newtonsoft.Json.Linq.JArray;
                if (sections == null || collections == null) return;

                // Build section label and order lookups from config
                var sectionIdToLabel = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                var sectionIdToOrder = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < sections.Count; i++)
                {
                    var sid = sections[i]["id"]?.ToString();
                    if (!string.IsNullOrEmpty(sid))
                    {
                        sectionIdToLabel[sid] = sections[i]["label"]?.ToString() ?? string.Empty;
                        // Sections are spaced 100 apart, e.g. the third section starts at 200; a
                        // section holding more than 100 collections would run into the next one.
                        sectionIdToOrder[sid] = i * 100; // leave room for sub-ordering
                    }
                }

                // Track per-section item counter so collections within a section maintain relative order
                var sectionItemCount = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

                foreach (var col in collections)
                {
                    bool show = col["showInSidebar"]?.ToObject<bool>() ?? false;
                    if (!show) continue;

                    var code = col["id"]?.ToString();
                    // Collections with no section id share the "DEFAULT" bucket and counter.
                    var sectionId = col["sidebarSectionId"]?.ToString() ?? "DEFAULT";
                    var pluralLabel = col["label"]?["plural"]?.ToString();

                    if (string.IsNullOrEmpty(code)) continue;

                    if (!sectionItemCount.ContainsKey(sectionId))
                        sectionItemCount[sectionId] = 0;

                    // An unknown section id sorts at 900 and up, below the first nine configured
                    // sections.
                    int baseOrder = sectionIdToOrder.TryGetValue(sectionId, out var o) ? o : 900;
                    int order = baseOrder + sectionItemCount[sectionId]++;

                    // Entries are overwritten or added, never removed, so built-in codes absent
                    // from the config keep their earlier values.
                    GroupDisplayNames[code] = pluralLabel ?? code;
                    // An unknown section id gets the empty label, the same as the unnamed top
                    // section.
                    GroupSections[code]     = sectionIdToLabel.TryGetValue(sectionId, out var lbl) ? lbl : string.Empty;
                    GroupSortOrders[code]   = order;
                }
            }
            catch { }
        }
    }
}
