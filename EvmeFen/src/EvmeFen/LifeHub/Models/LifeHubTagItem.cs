using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace EvmeFen.LifeHub.Models
{
    /// <summary>
    /// Represents a tag item in the sidebar that can be expanded to show items.
    /// </summary>
    public class LifeHubTagItem
    {
        /// <summary>
        /// Gets or sets the unique identifier for this tag.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the internal name of this tag.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the display name of this tag.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the sort order for display in the sidebar.
        /// </summary>
        public int SortOrder { get; set; }

        /// <summary>
        /// Gets or sets the section this tag belongs to (e.g., "PERSONAL", "FINANCIAL", "ESTATE").
        /// </summary>
        public string Section { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the icon path for this tag.
        /// </summary>
        public string IconPath { get; set; }

        /// <summary>
        /// Gets or sets the description of this category.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the ModifiedAt date.
        /// </summary>
        public DateTime ModifiedAtUtc { get; set; }

        /// <summary>
        /// Time is shown in 12-hour form with AM/PM even when the culture's own pattern uses
        /// 24-hour time.
        /// </summary>
        public string ModifiedAtDisplay
        {
            get
            {
                DateTime tempDateTime = ModifiedAtUtc;
                // A value with Kind Unspecified is treated as UTC by ToLocalTime, and one already
                // Local is left as it is.
                tempDateTime = tempDateTime.ToLocalTime();
                var result = tempDateTime.ToString(System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern + " h:mm tt", CultureInfo.CurrentCulture);

                return result;
            }
        }

        /// <summary>
        /// Gets or sets the list of items associated with this tag.
        /// </summary>
        public List<LifeHubItem> Items { get; set; } = new List<LifeHubItem>();

        /// <summary>
        /// Gets or sets the formatted value preview for the sidebar tooltip.
        /// </summary>
        public string ValuePreview { get; set; }

        /// <summary>
        /// Gets the tooltip text used by the sidebar item.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                // A null Items list counts as zero, giving for example "Bills - 0 Items".
                var itemCount = Items == null ? 0 : Items.Count;
                return string.Format("{0} - {1} {2}", 
                    DisplayName, 
                    itemCount, 
                    itemCount == 1 ? "item" : "Items");
            }
        }

        /// <summary>
        /// Gets or sets the folder color (for QLH Folders only, null for tags).
        /// </summary>
        public string FolderColor { get; set; }

        /// <summary>
        /// Gets a value indicating whether this tag is a folder.
        /// </summary>
        public bool IsFolder => !string.IsNullOrEmpty(FolderColor);
    }

    /// <summary>
    /// Represents a QLH Folder (user-created grouping, distinct from system Tags).
    /// </summary>
    public class QLHFolder
    {
        /// <summary>
        /// Gets or sets the folder ID.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the folder name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the folder color.
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Gets or sets the folder icon.
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// Collaborators this folder is shared with; empty for non-shared or
        /// owner-only folders.
        /// </summary>
        public List<QLHFolderMember> Members { get; set; } = new List<QLHFolderMember>();

        /// <summary>
        /// True when the folder is shared with at least one collaborator.
        /// </summary>
        public bool HasMembers => Members != null && Members.Count > 0;

        /// <summary>
        /// "Shared with N people" text shown under the group name (and as the tooltip).
        /// Null when the folder is owner-only.
        /// </summary>
        public string SharedWithText
        {
            get
            {
                // Null and empty Members are treated alike, so the text disappears instead of
                // reading "Shared with 0 people".
                if (Members == null || Members.Count == 0) return null;
                return Members.Count == 1 ? "Shared with 1 person" : $"Shared with {Members.Count} people";
            }
        }

        /// <summary>
        /// Collaborators to render as overlapping avatars — a max of 4 (empty when owner-only).
        /// </summary>
        public System.Collections.Generic.IEnumerable<QLHFolderMember> DisplayMembers
            => Members == null ? System.Linq.Enumerable.Empty<QLHFolderMember>() : System.Linq.Enumerable.Take(Members, 4);
    }

    /// <summary>
    /// A collaborator a folder is shared with, shown as an avatar (initials) with a
    /// tooltip carrying the name/email.
    /// </summary>
    public class QLHFolderMember
    {
        /// <summary>
        /// Either field may be null or blank; Initials falls back in turn from Name to Email to
        /// "?".
        /// </summary>
        public string Name { get; set; }
        public string Email { get; set; }

        /// <summary>
        /// Up-to-2-letter initials for the avatar: first + last name initials when we
        /// have a name, otherwise the first two letters of the email local-part.
        /// </summary>
        public string Initials
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Name))
                {
                    // Only spaces separate names, so "Mary-Jane Smith" gives "MS" and tabs are not
                    // split on.
                    var parts = Name.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length >= 2)
                        return (parts[0][0].ToString() + parts[parts.Length - 1][0]).ToUpper();

                    // Single-token name: when it's CamelCase (no spaces) take the first + last
                    // capital letters (e.g. "JohnDoe" -> "JD"); otherwise the first one or two letters.
                    var token = parts[0];
                    // Only the first and last capitals are used, e.g. "McDonaldSmith" gives "MS";
                    // initials from this path are not upper-cased again.
                    var capitals = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(token, char.IsUpper));
                    if (capitals.Length >= 2)
                        return new string(new[] { capitals[0], capitals[capitals.Length - 1] });
                    // Keeps the first one or two characters of a token with fewer than two
                    // capitals, e.g. "alice" gives "AL" and "X" gives "X".
                    return token.Substring(0, Math.Min(2, token.Length)).ToUpper();
                }

                if (!string.IsNullOrWhiteSpace(Email))
                {
                    // Email without "@" uses the whole string; an email starting with "@" has an
                    // empty local part and yields an empty string, not "?".
                    var local = Email.Split('@')[0];
                    return local.Substring(0, Math.Min(2, local.Length)).ToUpper();
                }

                return "?";
            }
        }
    }

    /// <summary>
    /// Represents a QLH Reminder (reminder tied to an item).
    /// </summary>
    public class QLHReminder
    {
        /// <summary>
        /// Gets or sets the reminder ID.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the reminder name/label.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the nearest upcoming due date, or null if all instances are in the past or deleted.
        /// </summary>
        public DateTime? DueDate { get; set; }

        /// <summary>
        /// Gets the due date formatted as a short date for display.
        /// Returns empty string if due date is null.
        /// </summary>
        public string DueDateDisplay => DueDate?.ToShortDateString() ?? string.Empty;
    }

    /// <summary>
    /// Models for the QCS API responses.
    /// Uses Newtonsoft.Json for deserialization.
    /// </summary>

    public class QcsTagsResponse
    {
        [Newtonsoft.Json.JsonProperty("resources")]
        public List<QcsTagResource> Resources { get; set; } = new List<QcsTagResource>();
    }

    public class QcsTagResource
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("color")]
        public string Color { get; set; }

        [Newtonsoft.Json.JsonProperty("icon")]
        public string Icon { get; set; }

        [Newtonsoft.Json.JsonProperty("type")]
        public string Type { get; set; }

        [Newtonsoft.Json.JsonProperty("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// The collaborators this folder is shared with.
        /// Drives the avatars + tooltip next to folder names in the sidebar.
        /// </summary>
        public List<QcsTagMember> Members { get; set; } = new List<QcsTagMember>();
    }

    /// <summary>
    /// A collaborator entry on a shared QLH Folder Tag.
    /// </summary>
    public class QcsTagMember
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("firstName")]
        public string FirstName { get; set; }

        [Newtonsoft.Json.JsonProperty("lastName")]
        public string LastName { get; set; }

        [Newtonsoft.Json.JsonProperty("email")]
        public string Email { get; set; }
    }

    public class QcsGroupResource
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public long Id { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; }

        [Newtonsoft.Json.JsonProperty("types")]
        public List<string> Types { get; set; } = new List<string>();
    }

    public class QcsItemsResponse
    {
        [Newtonsoft.Json.JsonProperty("metaData")]
        public QcsMetaData MetaData { get; set; }

        [Newtonsoft.Json.JsonProperty("resources")]
        public List<QcsItemResource> Resources { get; set; } = new List<QcsItemResource>();
    }

    public class QcsMetaData
    {
        [Newtonsoft.Json.JsonProperty("totalSize")]
        public int TotalSize { get; set; }
    }

    public class QcsItemResource
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("type")]
        public string Type { get; set; }

        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; }

        [Newtonsoft.Json.JsonProperty("modifiedAt")]
        public DateTime? UpdatedAt { get; set; }

        [Newtonsoft.Json.JsonProperty("createdAt")]
        public DateTime? CreatedAt { get; set; }

        [Newtonsoft.Json.JsonProperty("avatar")]
        public string Avatar { get; set; }

        /// <summary>
        /// Kept as a raw array because entries may be plain id strings or objects with an "id"
        /// field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("tags")]
        public Newtonsoft.Json.Linq.JArray Tags { get; set; }

        /// <summary>Extracts tag IDs from the API's tag array (objects with "id" or plain strings).</summary>
        public List<string> TagIds
        {
            get
            {
                if (Tags == null) return new List<string>();
                var result = new List<string>();
                foreach (var t in Tags)
                {
                    // Any other token shape, such as a number or nested array, makes t["id"]
                    // throw, so the payload must stick to the two shapes.
                    var id = t.Type == Newtonsoft.Json.Linq.JTokenType.String
                        ? t.ToString()
                        : t["id"]?.ToString();
                    // Blank ids are dropped; duplicates are kept.
                    if (!string.IsNullOrWhiteSpace(id)) result.Add(id);
                }
                return result;
            }
        }

        // ---- Contact-specific typed properties ----

        [Newtonsoft.Json.JsonProperty("firstName")]
        public string FirstName { get; set; }

        [Newtonsoft.Json.JsonProperty("lastName")]
        public string LastName { get; set; }

        [Newtonsoft.Json.JsonProperty("middleName")]
        public string MiddleName { get; set; }

        [Newtonsoft.Json.JsonProperty("prefix")]
        public string Prefix { get; set; }

        [Newtonsoft.Json.JsonProperty("jobTitle")]
        public string JobTitle { get; set; }

        [Newtonsoft.Json.JsonProperty("company")]
        public string Company { get; set; }

        [Newtonsoft.Json.JsonProperty("serviceType")]
        public string ServiceType { get; set; }

        [Newtonsoft.Json.JsonProperty("url")]
        public string Url { get; set; }

        [Newtonsoft.Json.JsonProperty("phones")]
        public Newtonsoft.Json.Linq.JArray Phones { get; set; }

        [Newtonsoft.Json.JsonProperty("emails")]
        public Newtonsoft.Json.Linq.JArray Emails { get; set; }

        [Newtonsoft.Json.JsonProperty("addresses")]
        public Newtonsoft.Json.Linq.JArray Addresses { get; set; }

        [Newtonsoft.Json.JsonProperty("specialDates")]
        public Newtonsoft.Json.Linq.JArray SpecialDates { get; set; }

        [Newtonsoft.Json.JsonProperty("socialProfiles")]
        public Newtonsoft.Json.Linq.JArray SocialProfiles { get; set; }

        [Newtonsoft.Json.JsonProperty("contacts")]
        public Newtonsoft.Json.Linq.JToken Contacts { get; set; }

        /// <summary>
        /// URLs from the Client response format: [{"url": "...", "type": "..."}]
        /// </summary>
        [Newtonsoft.Json.JsonProperty("urls")]
        public Newtonsoft.Json.Linq.JArray Urls { get; set; }

        /// <summary>
        /// Linked QLH items from the Client response format:
        /// {"document": [{"itemId": "...", "label": "...", "reminders": [...]}],
        ///  "credential": [...], "insurance": [...], ...}
        /// </summary>
        [Newtonsoft.Json.JsonProperty("items")]
        public Newtonsoft.Json.Linq.JObject LinkedItemRefs { get; set; }

        /// <summary>Gets the primary phone number string.</summary>
        public string PrimaryPhone =>
            Phones != null && Phones.Count > 0 ? Phones[0]["phoneNumber"]?.ToString() : null;

        /// <summary>Gets the primary email string.</summary>
        public string PrimaryEmail =>
            Emails != null && Emails.Count > 0 ? Emails[0]["email"]?.ToString() : null;

        /// <summary>Gets a formatted primary address (street, city, state, zip).</summary>
        public string PrimaryAddress
        {
            get
            {
                if (Addresses == null || Addresses.Count == 0) return null;
                // Only the first address is used; street line 2 and country are not included.
                var a = Addresses[0];
                var parts = new System.Collections.Generic.List<string>();

                AddPart(parts, a["streetAddress1"]?.ToString());
                AddPart(parts, a["city"]?.ToString());
                AddPart(parts, a["stateProvince"]?.ToString());
                AddPart(parts, a["postalCode"]?.ToString());

                // Returns null instead of an empty string when all four parts are blank.
                return parts.Count > 0 ? string.Join(", ", parts) : null;
            }
        }

        /// <summary>
        /// Converts captured extension fields to raw string values.
        /// Arrays are joined from their string entries; other values use their JSON text.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> ToRawFieldStrings()
        {
            var results = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (ExtraFields == null) return results;

            foreach (var kvp in ExtraFields)
            {
                // Non-string array entries, such as objects or numbers, are dropped, so an array
                // holding only objects becomes an empty string.
                if (kvp.Value is Newtonsoft.Json.Linq.JArray arr)
                {
                    var joined = string.Join(", ", System.Linq.Enumerable.Where(
                        System.Linq.Enumerable.Select(arr, t => t?.Type == Newtonsoft.Json.Linq.JTokenType.String ? t.ToString() : null),
                        s => !string.IsNullOrWhiteSpace(s)));
                    results[kvp.Key] = joined;
                }
                else
                {
                    // A JSON null token becomes an empty string here, while a real null reference
                    // stays null.
                    results[kvp.Key] = kvp.Value?.ToString();
                }
            }
            return results;
        }

        private static void AddPart(System.Collections.Generic.List<string> list, string value)
        {
            if (!string.IsNullOrWhiteSpace(value)) list.Add(value.Trim());
        }

        [Newtonsoft.Json.JsonProperty("documents")]
        public System.Collections.Generic.List<string> Documents { get; set; } = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Collects every JSON property with no mapped member, which ToRawFieldStrings reads;
        /// anything given a JsonProperty elsewhere never shows up here.
        /// </summary>
        [Newtonsoft.Json.JsonExtensionData]
        public Dictionary<string, Newtonsoft.Json.Linq.JToken> ExtraFields { get; set; } =
            new Dictionary<string, Newtonsoft.Json.Linq.JToken>();
    }

    public class QcsRemindersResponse
    {
        [Newtonsoft.Json.JsonProperty("resources")]
        public List<QcsReminderResource> Resources { get; set; } = new List<QcsReminderResource>();
    }

    public class QcsReminderResource
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("type")]
        public string Type { get; set; }

        [Newtonsoft.Json.JsonProperty("itemId")]
        public string ItemId { get; set; }

        /// <summary>Alias for ItemId — used when matching reminders to items at the sidebar level.</summary>
        public string LinkedItemId => ItemId;

        [Newtonsoft.Json.JsonProperty("startOn")]
        public string StartOn { get; set; }

        [Newtonsoft.Json.JsonProperty("reminderInstances")]
        public List<QcsReminderInstance> ReminderInstances { get; set; } = new List<QcsReminderInstance>();

        /// <summary>Returns the nearest upcoming (non-deleted, today or later) due date parsed into a DateTime.</summary>
        public DateTime? EffectiveDate =>
            ReminderInstances
                .Where(i => !i.IsDeleted && i.DueDateParsed.HasValue && i.DueDateParsed.Value >= DateTime.Today)
                .OrderBy(i => i.DueDateParsed)
                .Select(i => i.DueDateParsed)
                .FirstOrDefault();
    }

    public class QcsReminderInstance
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("dueDate")]
        public string DueDate { get; set; }

        [Newtonsoft.Json.JsonProperty("status")]
        public string Status { get; set; }

        [Newtonsoft.Json.JsonProperty("isDeleted")]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Parsing uses the current culture, so ambiguous dates like "03/04/2024" can resolve to
        /// different days on different machines.
        /// </summary>
        public DateTime? DueDateParsed =>
            DateTime.TryParse(DueDate, out var dt) ? dt : (DateTime?)null;
    }
}
