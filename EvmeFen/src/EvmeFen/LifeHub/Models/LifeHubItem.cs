using System;
using System.Collections.Generic;
using System.Linq;
using EvmeFen.LifeHub.Providers;
using Newtonsoft.Json.Linq;

namespace EvmeFen.LifeHub.Models
{
    /// <summary>
    /// One LifeHub item as the sidebar lists it, built from the server's item resource: its
    /// documents (the avatar first), folders, reminders, detail fields and linked items.
    /// </summary>
    public class LifeHubItem
    {
        public LifeHubItem(QcsItemResource resource, List<string> tagIds, List<QLHFolder> folders, List<QLHReminder> reminders, Dictionary<string, QcsItemResource> itemsById)
        {
            Id = resource.Id;
            Type = resource.Type;
            Description = resource.Description;
            ModifiedAt = resource.UpdatedAt;
            Name = !string.IsNullOrWhiteSpace(resource.Name)
                ? resource.Name
                : string.Join(" ", new[] { resource.FirstName, resource.LastName }.Where(p => !string.IsNullOrWhiteSpace(p)));
            TagIds = tagIds ?? new List<string>();
            Folders = folders ?? new List<QLHFolder>();
            Reminders = reminders ?? new List<QLHReminder>();

            // The avatar is a document too and comes first; the other documents follow once each.
            AvatarDocumentId = string.IsNullOrWhiteSpace(resource.Avatar) ? null : resource.Avatar;
            DocumentIds = new List<string>();
            if (AvatarDocumentId != null)
                DocumentIds.Add(AvatarDocumentId);
            foreach (var documentId in resource.Documents ?? new List<string>())
            {
                if (!string.IsNullOrWhiteSpace(documentId) && !DocumentIds.Contains(documentId))
                    DocumentIds.Add(documentId);
            }

            DetailFields = BuildDetailFields(resource);
            LinkedContactGroups = BuildLinkedContactGroups(resource, itemsById);

            var webUrl = LifeHubApiService.WebAppUrl;
            LifeHubUrl = string.IsNullOrWhiteSpace(webUrl) || string.IsNullOrWhiteSpace(Id)
                ? null
                : webUrl.TrimEnd('/') + "/items/ids/" + Uri.EscapeDataString(Id);
        }

        public string Id { get; }

        public string Name { get; }

        public string Type { get; }

        public string Description { get; }

        public DateTime? ModifiedAt { get; }

        public List<string> TagIds { get; }

        public List<QLHFolder> Folders { get; }

        public List<QLHReminder> Reminders { get; }

        public List<string> DocumentIds { get; }

        public string AvatarDocumentId { get; }

        public bool HasDocuments => DocumentIds.Count > 0;

        /// <summary>
        /// Set once the avatar was compared with the other documents.
        /// </summary>
        public bool AvatarDedupeChecked { get; set; }

        public List<LifeHubDetailField> DetailFields { get; }

        public List<LinkedContactGroup> LinkedContactGroups { get; }

        /// <summary>
        /// The item's page in the LifeHub web app; null when that address is not set.
        /// </summary>
        public string LifeHubUrl { get; }

        /// <summary>
        /// A blank search matches every item; otherwise the name, type, description or a field
        /// value must contain the text, ignoring case.
        /// </summary>
        public bool MatchesSearch(string searchText)
        {
            if (string.IsNullOrWhiteSpace(searchText))
                return true;

            var text = searchText.Trim();
            return Contains(Name, text) || Contains(Type, text) || Contains(Description, text)
                || DetailFields.Any(f => Contains(f.Value, text));
        }

        private static bool Contains(string value, string text)
        {
            return value != null && value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// The contact's main phone, email, address, company, title and link, then the item type's
        /// other fields, each under the label the remote config gives its path (else the path
        /// itself); when the config defines the type, only the fields it defines. Blank values are
        /// left out.
        /// </summary>
        private static List<LifeHubDetailField> BuildDetailFields(QcsItemResource resource)
        {
            var typeUpper = (resource.Type ?? string.Empty).ToUpperInvariant();
            var fields = new List<LifeHubDetailField>();

            AddField(fields, LifeHubFieldLabels.GetLabel(typeUpper, "phones", "phones"), resource.PrimaryPhone);
            AddField(fields, LifeHubFieldLabels.GetLabel(typeUpper, "emails", "emails"), resource.PrimaryEmail);
            AddField(fields, LifeHubFieldLabels.GetLabel(typeUpper, "addresses", "addresses"), resource.PrimaryAddress, isWide: true);
            AddField(fields, LifeHubFieldLabels.GetLabel(typeUpper, "company", "company"), resource.Company);
            AddField(fields, LifeHubFieldLabels.GetLabel(typeUpper, "jobTitle", "jobTitle"), resource.JobTitle);
            AddField(fields, LifeHubFieldLabels.GetLabel(typeUpper, "url", "url"), resource.Url, isLink: true);

            var definedOnly = LifeHubFieldLabels.HasFieldDefinitions(typeUpper);
            foreach (var raw in resource.ToRawFieldStrings())
            {
                if (definedOnly && !LifeHubFieldLabels.IsFieldDefined(typeUpper, raw.Key))
                    continue;

                var value = LifeHubFieldLabels.GetOptionLabel(typeUpper, raw.Key, raw.Value, raw.Value);
                AddField(fields, LifeHubFieldLabels.GetLabel(typeUpper, raw.Key, raw.Key), value,
                    isSensitive: LifeHubFieldLabels.IsMaskedField(typeUpper, raw.Key));
            }

            return fields;
        }

        private static void AddField(List<LifeHubDetailField> fields, string label, string value, bool isWide = false, bool isSensitive = false, bool isLink = false)
        {
            if (!string.IsNullOrWhiteSpace(value))
                fields.Add(new LifeHubDetailField(label, value, isWide, isSensitive, isLink));
        }

        /// <summary>
        /// Linked items by relation: each property of "items" names a relation and lists item ids
        /// (plain or as {"id": ...}); ids of items not loaded are left out.
        /// </summary>
        private static List<LinkedContactGroup> BuildLinkedContactGroups(QcsItemResource resource, Dictionary<string, QcsItemResource> itemsById)
        {
            var groups = new List<LinkedContactGroup>();
            if (resource.LinkedItemRefs == null || itemsById == null)
                return groups;

            foreach (var relation in resource.LinkedItemRefs.Properties())
            {
                var contacts = new List<LinkedContact>();
                var refs = relation.Value as JArray ?? new JArray(relation.Value);
                foreach (var linked in refs)
                {
                    var id = linked.Type == JTokenType.String ? linked.ToString() : (linked as JObject)?["id"]?.ToString();
                    if (string.IsNullOrWhiteSpace(id) || !itemsById.TryGetValue(id, out var target))
                        continue;

                    var name = !string.IsNullOrWhiteSpace(target.Name)
                        ? target.Name
                        : string.Join(" ", new[] { target.FirstName, target.LastName }.Where(p => !string.IsNullOrWhiteSpace(p)));
                    contacts.Add(new LinkedContact(id, name));
                }

                if (contacts.Count > 0)
                    groups.Add(new LinkedContactGroup { Label = relation.Name, Contacts = contacts });
            }

            return groups;
        }
    }
}
