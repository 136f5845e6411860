/*
 * Opens a modal entity-management dialog from a JSON description of accounts, entities, groups and
 * settings, and returns the user's edits as JSON. ShowManageEntitiesWindow deserializes the input
 * into the private data classes, and BuildViewModel turns them into a ManageEntitiesViewModel.
 * Accounts are built first so each entity can collect its accounts, and entities are built before
 * groups so each group can collect its entities by GroupIndex. After a confirmed save, BuildResult
 * serializes the view model's final state. A null input, a dialog closed without saving, or any
 * exception yields an empty string. The Add and Sort helpers keep observable collections free of
 * duplicates and ordered by name, and the add-entity window calls them too.
 */
using Newtonsoft.Json;
using Garmevo.Capabilities.Helper;
using EvmeFen.Common.Utility;
using EvmeFen.EntityDashboard;
using EvmeFen.EntityManagement.ViewModels;
using EvmeFen.EntityManagement.Views;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvmeFen.EntityManagement
{
  public class ManageEntitiesHelper
  {
    public static ManageEntitiesHelper Instance { get; } = new ManageEntitiesHelper();

    /// <summary>
    /// Shape of the incoming JSON, with key names fixed by the JsonProperty attributes; the list
    /// initializers leave empty lists, not null, when a key is absent from the input.
    /// </summary>
    private class ManageEntitiesData
    {
      [JsonProperty("showAccounts")] public bool ShowAccounts { get; set; }
      [JsonProperty("useEntityGroups")] public bool UseEntityGroups { get; set; }
      [JsonProperty("accounts")] public List<AccountData> Accounts { get; set; } = new List<AccountData>();
      [JsonProperty("entities")] public List<EntityData> Entities { get; set; } = new List<EntityData>();
      [JsonProperty("groups")] public List<GroupData> Groups { get; set; } = new List<GroupData>();
      [JsonProperty("pvAcctOverride")] public bool PvAcctOverride { get; set; }
      [JsonProperty("reselectNonEntityReports")] public bool ReselectNonEntityReports { get; set; }
      [JsonProperty("pvCustomViewNames")] public List<PvCustomViewNameData> PvCustomViewNames { get; set; } = new List<PvCustomViewNameData>();
    }

    private class PvCustomViewNameData
    {
      [JsonProperty("ordinal")] public int Ordinal { get; set; }
      [JsonProperty("name")] public string Name { get; set; }
    }

    private class AccountData
    {
      [JsonProperty("handle")] public int Handle { get; set; }
      [JsonProperty("name")] public string Name { get; set; }
      [JsonProperty("type")] public string Type { get; set; }
      [JsonProperty("balanceCents")] public long BalanceCents { get; set; }
      /// <summary>
      /// Zero means the account belongs to no entity; BuildViewModel derives IsAssigned from this.
      /// </summary>
      [JsonProperty("entityIndex")] public int EntityIndex { get; set; }
      [JsonProperty("isHidden")] public bool IsHidden { get; set; }
    }

    private class EntityData
    {
      [JsonProperty("entityIndex")] public int EntityIndex { get; set; }
      [JsonProperty("name")] public string EntityName { get; set; }
      [JsonProperty("groupIndex")] public int GroupIndex { get; set; }
      [JsonProperty("pvViewOrdinal")] public int PvViewOrdinal { get; set; }
    }

    private class GroupData
    {
      [JsonProperty("groupIndex")] public int GroupIndex { get; set; }
      [JsonProperty("name")] public string GroupName { get; set; }
    }

    /// <summary>
    /// Written for every entity in the view model, deleted ones included and flagged, unlike
    /// EntityPvAssignment, which lists only live entities.
    /// </summary>
    private class EntityLifecycle
    {
      [JsonProperty("entityIndex")] public int EntityIndex { get; set; }
      [JsonProperty("name")] public string Name { get; set; }
      [JsonProperty("groupIndex")] public int GroupIndex { get; set; }
      [JsonProperty("pvViewOrdinal")] public int PvViewOrdinal { get; set; }
      [JsonProperty("isDeleted")] public bool IsDeleted { get; set; }
    }

    private class GroupLifecycle
    {
      [JsonProperty("groupIndex")] public int GroupIndex { get; set; }
      [JsonProperty("name")] public string Name { get; set; }
      [JsonProperty("isDeleted")] public bool IsDeleted { get; set; }
    }

    /// <summary>
    /// Output JSON shape; BuildResult fills every list, so none is serialized as null.
    /// </summary>
    private class ManageEntitiesResult
    {
      [JsonProperty("showAccounts")] public bool ShowAccounts { get; set; }
      [JsonProperty("useEntityGroups")] public bool UseEntityGroups { get; set; }
      [JsonProperty("accountAssignments")] public List<AccountAssignment> AccountAssignments { get; set; }
      [JsonProperty("pvAcctOverride")] public bool PvAcctOverride { get; set; }
      [JsonProperty("reselectNonEntityReports")] public bool ReselectNonEntityReports { get; set; }
      [JsonProperty("entityPvAssignments")] public List<EntityPvAssignment> EntityPvAssignments { get; set; }
      [JsonProperty("groupLifecycle")] public List<GroupLifecycle> GroupLifecycle { get; set; }
      [JsonProperty("entityLifecycle")] public List<EntityLifecycle> EntityLifecycle { get; set; }
    }

    private class AccountAssignment
    {
      [JsonProperty("handle")] public int Handle { get; set; }
      [JsonProperty("entityIndex")] public int EntityIndex { get; set; }
    }

    private class EntityPvAssignment
    {
      [JsonProperty("entityIndex")] public int EntityIndex { get; set; }
      [JsonProperty("pvViewOrdinal")] public int PvViewOrdinal { get; set; }
    }

    public static string ShowManageEntitiesWindow(string entityData)
    {
      try
      {
        ManageEntitiesData data = JsonConvert.DeserializeObject<ManageEntitiesData>(entityData);

        if (data == null)
        {
          return string.Empty;
        }

        ManageEntitiesViewModel viewModel = BuildViewModel(data);
        // Runs after BuildViewModel has set every property and filled every collection, so the
        // view model's change state starts clean from the loaded data.
        viewModel.MarkClean();

        ManageEntitiesWindow window = new ManageEntitiesWindow(viewModel);

        // Blocks until the window closes, so SaveResult and the view model hold their final values
        // on the next lines.
        UtilityClass.ShowDialog(window, true);

        if (!window.SaveResult)
        {
          return string.Empty;
        }

        // Compares the loaded value with the value after the dialog, so only settings the user
        // actually changed are tracked.
        TrackSettingChange("Adjust reports to match entity selection", data.ReselectNonEntityReports, viewModel.ReselectNonEntityReports);
        TrackSettingChange("Set Portfolio View accounts by entity", data.PvAcctOverride, viewModel.PvAcctOverride);
        if (viewModel.ResetAllConfirmed)
        {
          CfeMixpanel.Track("Entity", "ManageEntities", "Settings", "Reset all");
        }

        return BuildResult(data, viewModel);
      }
      catch (Exception ex)
      {
        // Failures from deserializing, building, showing the dialog or serializing all end here:
        // the message is logged and the caller gets an empty string, as for a cancelled dialog.
        IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
        errorReport.LogData("Exception in ShowManageEntitiesWindow - " + ex.Message, logType.Error);
        return string.Empty;
      }
    }

    /// <summary>
    /// Example: initial false and final true sends the setting name with "On"; equal values send
    /// nothing.
    /// </summary>
    private static void TrackSettingChange(string settingName, bool initialValue, bool finalValue)
    {
      if (initialValue != finalValue)
      {
        CfeMixpanel.Track("Entity", "ManageEntities", "Settings", settingName, finalValue ? "On" : "Off");
      }
    }

    private static ManageEntitiesViewModel BuildViewModel(ManageEntitiesData data)
    {
      ManageEntitiesViewModel viewModel = new ManageEntitiesViewModel();

      viewModel.ShowAccounts = data.ShowAccounts;
      viewModel.UseEntityGroups = data.UseEntityGroups;
      viewModel.PvAcctOverride = data.PvAcctOverride;
      viewModel.ReselectNonEntityReports = data.ReselectNonEntityReports;

      foreach (PvCustomViewNameData nameData in data.PvCustomViewNames)
      {
        viewModel.PvCustomViewNames.Add(new PvCustomViewName(nameData.Ordinal, nameData.Name));
      }

      // Collects each distinct non-empty account type once, so the filter list built below has no
      // repeats.
      HashSet<string> typeSet = new HashSet<string>();
      // Groups accounts by their entity index so each entity takes its accounts in one lookup;
      // index 0, meaning unassigned, is never a key.
      Dictionary<int, List<Account>> accountsByEntity = new Dictionary<int, List<Account>>();

      foreach (AccountData accountData in data.Accounts)
      {
        Account account = new Account()
        {
          AcctName = accountData.Name,
          AccountType = accountData.Type,
          BalanceCents = accountData.BalanceCents,
          AcctHandle = accountData.Handle,
          EntityIndex = accountData.EntityIndex,
          IsAssigned = accountData.EntityIndex != 0,
          IsHidden = accountData.IsHidden,
        };

        viewModel.Accounts.Add(account);

        if (!string.IsNullOrEmpty(accountData.Type))
        {
          typeSet.Add(accountData.Type);
        }

        if (accountData.EntityIndex != 0)
        {
          if (!accountsByEntity.ContainsKey(accountData.EntityIndex))
          {
            accountsByEntity[accountData.EntityIndex] = new List<Account>();
          }

          accountsByEntity[accountData.EntityIndex].Add(account);
        }
      }

      // Called only after every account is in viewModel.Accounts.
      viewModel.AttachAccountSelectionListeners();

      // Filter options use default string ordering, not the case-insensitive ordinal ordering the
      // Sort helpers use.
      foreach (string type in typeSet.OrderBy(t => t))
      {
        viewModel.TypeFilterOptions.Add(type);
      }

      foreach (EntityData entityData in data.Entities)
      {
        Entity entity = new Entity()
        {
          EntityName = entityData.EntityName,
          EntityIndex = entityData.EntityIndex,
          GroupIndex = entityData.GroupIndex,
          PvViewOrdinal = entityData.PvViewOrdinal,
        };

        // An entity with no matching accounts gets an empty list; an account whose index matches
        // no entity stays in viewModel.Accounts but belongs to no entity.
        if (accountsByEntity.TryGetValue(entityData.EntityIndex, out List<Account> assignedAccounts))
        {
          foreach (Account account in assignedAccounts)
          {
            AddAccount(entity.Accounts, account);
          }
        }

        AddEntity(viewModel.Entities, entity);
      }
      // Runs once every entity and its accounts are in place.
      viewModel.RefreshAssignedEntityNames();

      foreach (GroupData groupData in data.Groups)
      {
        EntityGroup group = new EntityGroup()
        {
          GroupName = groupData.GroupName,
          GroupIndex = groupData.GroupIndex,
        };

        // Group membership comes from each entity's GroupIndex, so the group holds the same Entity
        // objects as viewModel.Entities; an entity whose GroupIndex matches no group joins none.
        foreach (Entity entity in viewModel.Entities.Where(e => e.GroupIndex == groupData.GroupIndex))
        {
          AddEntity(group.Entities, entity);
        }

        AddGroup(viewModel.EntityGroups, group);
      }

      // Runs last, when accounts, entities and groups are all filled.
      viewModel.RefreshFilterState();

      return viewModel;
    }

    private static string BuildResult(ManageEntitiesData original, ManageEntitiesViewModel vm)
    {
      // Lists every account, changed or not, with its current entity index, where 0 means
      // unassigned.
      List<AccountAssignment> accountAssignments = vm.Accounts.Select(a => new AccountAssignment()
      {
        Handle = a.AcctHandle,
        EntityIndex = a.EntityIndex,
      }).ToList();

      List<EntityPvAssignment> pvAssignments = vm.Entities.Where(e => !e.IsDeleted).Select(e => new EntityPvAssignment()
      {
        EntityIndex = e.EntityIndex,
        PvViewOrdinal = e.PvViewOrdinal,
      }).ToList();

      List<GroupLifecycle> groupLifecycle = vm.EntityGroups.Select(g => new GroupLifecycle()
      {
        GroupIndex = g.GroupIndex,
        Name = g.GroupName,
        IsDeleted = g.IsDeleted,
      }).ToList();

      List<EntityLifecycle> entityLifecycle = vm.Entities.Select(e => new EntityLifecycle()
      {
        EntityIndex = e.EntityIndex,
        Name = e.EntityName,
        GroupIndex = e.GroupIndex,
        PvViewOrdinal = e.PvViewOrdinal,
        IsDeleted = e.IsDeleted,
      }).ToList();

      ManageEntitiesResult result = new ManageEntitiesResult()
      {
        ShowAccounts = vm.ShowAccounts,
        UseEntityGroups = vm.UseEntityGroups,
        AccountAssignments = accountAssignments,
        PvAcctOverride = vm.PvAcctOverride,
        ReselectNonEntityReports = vm.ReselectNonEntityReports,
        EntityPvAssignments = pvAssignments,
        GroupLifecycle = groupLifecycle,
        EntityLifecycle = entityLifecycle,
      };

      return JsonConvert.SerializeObject(result);
    }

    /// <summary>
    /// A null collection, a null entity or one the collection already contains (by Equals) is
    /// ignored; otherwise the entity is appended and the whole collection is re-sorted.
    /// </summary>
    internal static void AddEntity(
      System.Collections.ObjectModel.ObservableCollection<Entity> entities, Entity entity)
    {
      if (entities == null || entity == null || entities.Contains(entity))
      {
        return;
      }

      entities.Add(entity);
      SortEntities(entities);
    }

    internal static void SortEntities(
      System.Collections.ObjectModel.ObservableCollection<Entity> entities)
    {
      if (entities == null)
      {
        return;
      }

      // Case-insensitive ordinal order, and OrderBy is stable, so equal names keep their relative
      // order; for example "beta", "Alpha" becomes "Alpha", "beta".
      List<Entity> sorted = entities.OrderBy(entity => entity.EntityName, StringComparer.OrdinalIgnoreCase).ToList();

      // Clears and refills the same instance rather than replacing it, so anything holding or
      // bound to this collection sees the new order.
      entities.Clear();

      foreach (Entity entity in sorted)
      {
        entities.Add(entity);
      }
    }

    /// <summary>
    /// Same duplicate and null rules as AddEntity, sorting accounts by AcctName.
    /// </summary>
    internal static void AddAccount(
      System.Collections.ObjectModel.ObservableCollection<Account> accounts, Account account)
    {
      if (accounts == null || account == null || accounts.Contains(account))
      {
        return;
      }

      accounts.Add(account);
      SortAccounts(accounts);
    }

    internal static void SortAccounts(
      System.Collections.ObjectModel.ObservableCollection<Account> accounts)
    {
      if (accounts == null)
      {
        return;
      }

      List<Account> sorted = accounts.OrderBy(account => account.AcctName, StringComparer.OrdinalIgnoreCase).ToList();

      accounts.Clear();

      foreach (Account account in sorted)
      {
        accounts.Add(account);
      }
    }

    /// <summary>
    /// Same duplicate and null rules as AddEntity, sorting groups by GroupName.
    /// </summary>
    internal static void AddGroup(
      System.Collections.ObjectModel.ObservableCollection<EntityGroup> groups, EntityGroup group)
    {
      if (groups == null || group == null || groups.Contains(group))
      {
        return;
      }

      groups.Add(group);
      SortGroups(groups);
    }

    internal static void SortGroups(
      System.Collections.ObjectModel.ObservableCollection<EntityGroup> groups)
    {
      if (groups == null)
      {
        return;
      }

      List<EntityGroup> sorted = groups.OrderBy(group => group.GroupName, StringComparer.OrdinalIgnoreCase).ToList();

      groups.Clear();

      foreach (EntityGroup group in sorted)
      {
        groups.Add(group);
      }
    }
  }
}
