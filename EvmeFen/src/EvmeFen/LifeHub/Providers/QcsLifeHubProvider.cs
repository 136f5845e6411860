/*
 * Builds the LifeHub sidebar list: one category entry for each visible group, then one folder
 * entry for each folder tag. GetTagsAsync first applies the remote config, sends the file
 * manifest, checks auth and waits for the dataset, in that order. After that it fetches groups,
 * items, folders, reminders and role names at the same time. Groups and items fall back to empty
 * results when they fail, while failures in the other three fetches reach the caller. The results
 * are joined through lookups keyed by type, group name, tag id and item id, all case-insensitive,
 * to produce LifeHubTagItem entries whose SortOrder places categories before folders.
 */
using EvmeFen.LifeHub.Models;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace EvmeFen.LifeHub.Providers
{
    /// <summary>
    /// Builds the LifeHub sidebar (category groups and folders) from the server data.
    /// </summary>
    public class QcsLifeHubProvider
    {
        /// <summary>Groups that are filtered out of the sidebar.</summary>
        private static readonly HashSet<string> HiddenGroups = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "MISCELLANEOUS",
            "REMINDERS"
        };

        /// <summary>
        /// This instance serves the five fetches, while auth and dataset readiness go through
        /// static members of LifeHubApiService.
        /// </summary>
        private readonly LifeHubApiService apiService;

        public QcsLifeHubProvider()
        {
            apiService = new LifeHubApiService();
        }

        public async Task<IList<LifeHubTagItem>> GetTagsAsync(CancellationToken cancellationToken)
        {
            // The config, manifest, auth and dataset steps all run before any fetch is started
            // below.
            await LifeHubConfigService.TryApplyRemoteConfigAsync(cancellationToken);
            PushFileManifestBestEffort();

            LifeHubApiService.EnsureAuthOnUiThread();

            await LifeHubApiService.EnsureDatasetReadyAsync(cancellationToken);

            // Groups and items degrade to empty results on failure rather than failing the whole sidebar.
            var groupsTask = FetchGroupsSafeAsync(cancellationToken);
            // Each call starts its request at once, so all five fetches run at the same time.
            var itemsTask = FetchItemsSafeAsync(cancellationToken);
            var foldersTask = apiService.GetFoldersAsync(cancellationToken);
            var remindersTask = apiService.GetRemindersAsync(cancellationToken);
            var rolesTask = apiService.GetRoleNamesAsync(cancellationToken);

            // If the folder, reminder or role fetch throws, this await throws and GetTagsAsync
            // fails. Otherwise every task has finished, so the Result reads below do not block.
            await Task.WhenAll(groupsTask, itemsTask, foldersTask, remindersTask, rolesTask);

            var groups = groupsTask.Result;
            var items = itemsTask.Result;
            var tagResources = foldersTask.Result;
            var reminderResources = remindersTask.Result;

            LifeHubRoleCatalog.Apply(rolesTask.Result);

            List<QLHFolderMember> householdMembers;
            List<QcsTagResource> folderTags;
            try
            {
                // USER-type Tag rows are household member identities.
                householdMembers = tagResources
                    .Where(t => string.Equals(t.Type, "USER", StringComparison.OrdinalIgnoreCase))
                    .Select(t => new QLHFolderMember { Name = t.Name })
                    .ToList();

                // Every non-USER Tag is a folder target.
                folderTags = tagResources
                    .Where(t => !string.Equals(t.Type, "USER", StringComparison.OrdinalIgnoreCase))
                    .ToList();
            }
            catch (Exception ex)
            {
                // If splitting fails, there are no household members and every tag resource is
                // treated as a folder target.
                LogWarning("QcsLifeHubProvider::GetTagsAsync:MemberExtraction", ex);
                householdMembers = new List<QLHFolderMember>();
                folderTags = tagResources;
            }

            var foldersById = new Dictionary<string, QLHFolder>(StringComparer.OrdinalIgnoreCase);
            foreach (var tag in folderTags)
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(tag.Id))
                    {
                        continue;
                    }

                    // Assigning by key means a later tag with the same Id, compared
                    // case-insensitively, replaces an earlier one. Every folder shares the same
                    // householdMembers list instance.
                    foldersById[tag.Id] = new QLHFolder
                    {
                        Id = tag.Id,
                        Name = tag.Name,
                        Color = tag.Color,
                        Icon = tag.Icon,
                        Members = householdMembers
                    };
                }
                catch (Exception ex)
                {
                    LogWarning("QcsLifeHubProvider::GetTagsAsync:FolderBuild", ex);
                }
            }

            var remindersByLinkedItem = new Dictionary<string, List<QLHReminder>>(StringComparer.OrdinalIgnoreCase);
            foreach (var reminderResource in reminderResources)
            {
                var linkedItemId = reminderResource.LinkedItemId;
                // Reminders without a linked item are dropped. Each remaining reminder is grouped
                // under its item id, and a blank name becomes "Reminder".
                if (string.IsNullOrWhiteSpace(linkedItemId))
                {
                    continue;
                }

                if (!remindersByLinkedItem.ContainsKey(linkedItemId))
                {
                    remindersByLinkedItem[linkedItemId] = new List<QLHReminder>();
                }

                remindersByLinkedItem[linkedItemId].Add(new QLHReminder
                {
                    Id = reminderResource.Id,
                    Name = string.IsNullOrWhiteSpace(reminderResource.Name) ? "Reminder" : reminderResource.Name,
                    DueDate = reminderResource.EffectiveDate
                });
            }

            var typeToGroupName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var group in groups.Values)
            {
                if (group.Types == null)
                {
                    continue;
                }
                foreach (var type in group.Types)
                {
                    // A type listed in several groups ends up mapped to the group that comes last
                    // in the enumeration.
                    typeToGroupName[type] = group.Name;
                }
            }

            // Tally counts per Group and bucket the items by Group.
            var countByGroup = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            var itemsByGroup = new Dictionary<string, List<QcsItemResource>>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in items)
            {
                // An item whose type is blank or not mapped to any group is left out of the counts
                // and the buckets. Because folder contents come from category items, it also never
                // shows in a folder.
                if (string.IsNullOrWhiteSpace(item.Type) || !typeToGroupName.TryGetValue(item.Type, out var groupName))
                {
                    continue; // type unknown to the groups Dictionary
                }

                if (!countByGroup.ContainsKey(groupName))
                {
                    countByGroup[groupName] = 0;
                }
                countByGroup[groupName]++;

                if (!itemsByGroup.ContainsKey(groupName))
                {
                    itemsByGroup[groupName] = new List<QcsItemResource>();
                }
                itemsByGroup[groupName].Add(item);
            }

            // This index holds every item with an Id, including items left out above, and is
            // passed to each LifeHubItem.
            var itemsById = new Dictionary<string, QcsItemResource>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in items)
            {
                if (!string.IsNullOrWhiteSpace(item.Id))
                {
                    itemsById[item.Id] = item;
                }
            }

            var maxUpdatedAtByGroup = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in items.Where(i => i.UpdatedAt.HasValue && !string.IsNullOrWhiteSpace(i.Type)))
            {
                if (!typeToGroupName.TryGetValue(item.Type, out var groupName))
                {
                    continue;
                }
                // Keeps the latest UpdatedAt per group. For example, items dated the 3rd and the
                // 7th give the group the 7th.
                if (!maxUpdatedAtByGroup.ContainsKey(groupName) || item.UpdatedAt.Value > maxUpdatedAtByGroup[groupName])
                {
                    maxUpdatedAtByGroup[groupName] = item.UpdatedAt.Value;
                }
            }

            var tags = new List<LifeHubTagItem>();
            var taggedItems = new List<LifeHubItem>();
            foreach (var kvp in groups)
            {
                var group = kvp.Value;
                // Items in a hidden group are not turned into LifeHubItems, so they appear neither
                // here nor in any folder.
                if (HiddenGroups.Contains(group.Name))
                {
                    continue;
                }

                // A group with no mapped items keeps count 0, a default lastUpdated and a null
                // item list.
                countByGroup.TryGetValue(group.Name, out var count);
                maxUpdatedAtByGroup.TryGetValue(group.Name, out var lastUpdated);
                itemsByGroup.TryGetValue(group.Name, out var groupItemResources);

                var groupItems = new List<LifeHubItem>();
                if (groupItemResources != null)
                {
                    foreach (var itemResource in groupItemResources)
                    {
                        // A null TagIds counts as no tags. Ids with no matching folder, such as
                        // USER tags, are kept in itemTagIds but produce no folder model.
                        var itemTagIds = itemResource.TagIds ?? new List<string>();
                        var folderModels = new List<QLHFolder>();
                        foreach (var tagId in itemTagIds)
                        {
                            if (foldersById.TryGetValue(tagId, out var folderModel))
                            {
                                folderModels.Add(folderModel);
                            }
                        }

                        List<QLHReminder> itemReminders = null;
                        // The null check is needed because Dictionary.TryGetValue throws on a null
                        // key. An item without reminders gets null rather than an empty list.
                        if (itemResource.Id != null)
                        {
                            remindersByLinkedItem.TryGetValue(itemResource.Id, out itemReminders);
                        }

                        // The same LifeHubItem instance goes into both the group's list and
                        // taggedItems, which feeds the folders.
                        var taggedItem = new LifeHubItem(itemResource, itemTagIds, folderModels, itemReminders, itemsById);
                        groupItems.Add(taggedItem);
                        taggedItems.Add(taggedItem);
                    }
                }

                // The sidebar layout tables take priority. Without an entry, the group's
                // Description becomes the label and the group's Name becomes the icon value.
                var displayName = EvmeFen.LifeHub.Models.LifeHubSidebarLayout.GroupDisplayNames.TryGetValue(group.Name, out var layoutName) ? layoutName : group.Description;
                var icon = EvmeFen.LifeHub.Models.LifeHubSidebarLayout.GroupIcons.TryGetValue(group.Name, out var layoutIcon) ? layoutIcon : group.Name;

                tags.Add(new LifeHubTagItem
                {
                    Id = group.Id.ToString(),
                    Name = group.Name,
                    DisplayName = displayName,
                    Description = string.Empty,
                    Section = "LIFEHUB CATEGORIES",
                    ValuePreview = count.ToString(),
                    ModifiedAtUtc = lastUpdated == default(DateTime) ? DateTime.UtcNow : lastUpdated,
                    Items = groupItems,
                    IconPath = icon
                });
            }

            // Categories are sorted alphabetically by display name and then numbered from 0, so
            // three categories get 0, 1 and 2.
            tags.Sort((a, b) => String.Compare(a.DisplayName, b.DisplayName, StringComparison.OrdinalIgnoreCase));
            for (var index = 0; index < tags.Count; index++)
            {
                tags[index].SortOrder = index;
            }

            // FOLDERS section built from the folder Tags, including folders without any items.
            var folderSortOrder = 1000;
            foreach (var folder in folderTags.OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase))
            {
                // A folder with a blank name is still present in foldersById and attached to
                // items, but gets no sidebar entry here.
                if (string.IsNullOrWhiteSpace(folder.Id) || string.IsNullOrWhiteSpace(folder.Name))
                {
                    continue;
                }

                // Each folder scans every category item, and an item with several folder tags
                // appears in each matching folder.
                var folderItems = taggedItems
                    .Where(item => item.TagIds != null && item.TagIds.Contains(folder.Id))
                    .ToList();

                tags.Add(new LifeHubTagItem
                {
                    Id = "__FOLDER__" + folder.Id,
                    Name = "FOLDER_" + folder.Id,
                    DisplayName = folder.Name,
                    Section = "FOLDERS",
                    ValuePreview = folderItems.Count > 0 ? folderItems.Count.ToString() : string.Empty,
                    SortOrder = folderSortOrder++,
                    Items = folderItems,
                    FolderColor = string.IsNullOrWhiteSpace(folder.Color) ? "#9AAAB8" : folder.Color,
                    ModifiedAtUtc = DateTime.UtcNow
                });
            }

            // Every SortOrder is distinct, so this sort gives a fixed order of categories and then
            // folders.
            tags.Sort((a, b) => a.SortOrder.CompareTo(b.SortOrder));

            return tags;
        }

        /// <summary>
        /// Degrades to an empty Dictionary when fetching the Groups throws, so the rest
        /// of the sidebar still loads.
        /// </summary>
        private async Task<Dictionary<string, QcsGroupResource>> FetchGroupsSafeAsync(CancellationToken ct)
        {
            try
            {
                return await apiService.GetGroupsAsync(ct);
            }
            catch (Exception ex)
            {
                // This catch also handles cancellation, so a cancelled group fetch returns an
                // empty dictionary instead of throwing.
                LogWarning("QcsLifeHubProvider::FetchGroupsSafeAsync", ex);
                return new Dictionary<string, QcsGroupResource>();
            }
        }

        /// <summary>
        /// Degrades to an empty item list when fetching the items throws, so the rest
        /// of the sidebar still loads.
        /// </summary>
        private async Task<List<QcsItemResource>> FetchItemsSafeAsync(CancellationToken ct)
        {
            try
            {
                return await apiService.GetItemsAsync(ct);
            }
            catch (Exception ex)
            {
                // As with groups, a failed or cancelled item fetch becomes an empty list, so no
                // category gets any items.
                LogWarning("QcsLifeHubProvider::FetchItemsSafeAsync", ex);
                return new List<QcsItemResource>();
            }
        }

        /// <summary>
        /// A manifest failure must never block the sidebar.
        /// </summary>
        private static void PushFileManifestBestEffort()
        {
            try
            {
                var auth = IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.App.IAuth>("Garmevo.Interface.Auth.IAuth");
                // Nothing is sent when IAuth cannot be resolved, and any exception from the call
                // is only logged.
                auth?.PostDataFileManifestIfQEMEntitled();
            }
            catch (Exception ex)
            {
                LogWarning("QcsLifeHubProvider::PushFileManifestBestEffort", ex);
            }
        }

        private static void LogWarning(string context, Exception ex)
        {
            try
            {
                var errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                // Only the exception message is logged, at Diag level, without the stack trace.
                errorReport?.LogData("LifeHub degraded in " + context + ": " + ex.Message, logType.Diag);
            }
            catch
            {
                // IoC / logging itself may be unavailable (design-time or early startup).
            }
        }
    }

    /// <summary>Household identity model.</summary>
    public class LifeHubHousehold
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsOwned { get; set; }
    }
}
