/*
 * Describes one share of the entity data for display. It derives flags and labels from raw strings
 * and counts. Only RecentAction and HasRecentAction raise change notifications, so every other
 * value must be set before binding. AccessRights is parsed as a comma-separated list in which a "
 * (r/o)" suffix marks a view-only entry.
 */
using System.ComponentModel;
using System.Linq;

namespace EvmeFen.EntityDashboard.Models
{
	public class EntityShareRow : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		void OnPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		public string Name { get; set; }
		public string Email { get; set; }
		public string Type { get; set; }
		public string Status { get; set; }
		public string AccessRights { get; set; }
		public string LastAccess { get; set; }
		public bool IsOwner { get; set; }
		public bool IsExpired => Status == "Expired";

		/// <summary>
		/// Number of accounts included in this share.
		/// </summary>
		public int AccountCount { get; set; }

		/// <summary>
		/// Total entitled accounts.
		/// </summary>
		public int TotalEntitledCount { get; set; }

		public bool HasAccountCount => AccountCount > 0;

		/// <summary>
		/// For example, TotalEntitledCount 5 and AccountCount 3 gives true, which shows the sync
		/// link unless the share's Status is "Expired".
		/// </summary>
		public bool HasUnsyncedAccounts => TotalEntitledCount > AccountCount;

		public bool ShowCloudSyncLink => HasUnsyncedAccounts && !IsExpired;

		/// <summary>
		/// Gives "1 account" for 1 and "3 accounts" for 3, and an empty string for zero or a
		/// negative count.
		/// </summary>
		public string AccountCountLabel
			=> AccountCount > 0 ? $"{AccountCount} account{(AccountCount == 1 ? "" : "s")}" : string.Empty;

		string _recentAction = string.Empty;

		public string RecentAction
		{
			get => _recentAction;
			set
			{
				// Returning early on an equal value avoids raising events that change nothing.
				// HasRecentAction is raised as well because it is computed from the same field.
				if (_recentAction == value)
					return;

				_recentAction = value;
				OnPropertyChanged(nameof(RecentAction));
				OnPropertyChanged(nameof(HasRecentAction));
			}
		}

		public bool HasRecentAction => !string.IsNullOrEmpty(_recentAction);

		public bool IsFullAccess => AccessRights == "Full Access";

		/// <summary>True when AccessRights is exactly an access-level label.</summary>
		public bool IsSimpleLabel => AccessRights == "Full Access" || AccessRights == "Custom Access";

		public string ViewOnlyEntities
		{
			get
			{
				if (IsFullAccess || string.IsNullOrEmpty(AccessRights))
					return string.Empty;

				// For example, "A (r/o), B" gives "A". The 6 is the length of the " (r/o)" suffix
				// that is cut off.
				return string.Join(", ",
					AccessRights.Split(',')
						.Select(p => p.Trim())
						.Where(p => p.EndsWith(" (r/o)"))
						.Select(p => p.Substring(0, p.Length - 6)));
			}
		}

		public string ViewEditEntities
		{
			get
			{
				if (IsFullAccess || string.IsNullOrEmpty(AccessRights))
					return string.Empty;

				// For the same input this gives "B". An entry without the suffix lands here, and
				// that includes the label "Custom Access".
				return string.Join(", ",
					AccessRights.Split(',')
						.Select(p => p.Trim())
						.Where(p => !p.EndsWith(" (r/o)")));
			}
		}
	}
}
