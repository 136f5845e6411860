using System;
using System.Collections.ObjectModel;
using System.Linq;
using Garmevo.Interface.App;

namespace EvmeFen.EntityManagement.ViewModels
{
    /// <summary>
    /// Entity card view model; its count, total and placeholder values are all derived from
    /// Accounts.
    /// </summary>
    public class Entity : ViewModelBase
    {
        private string entityName;
        private bool isDeleted;
        /// <summary>
        /// Entities start expanded, so an empty entity shows the "Drag accounts here" placeholder
        /// at once.
        /// </summary>
        private bool isExpanded = true;
        private bool isDragTarget;

        public event EventHandler IsEntityExpandedChanged;

        public Entity()
        {
            Accounts = new ObservableCollection<Account>();
            // Every add or remove re-raises all values derived from Accounts. A change to an
            // account's own BalanceCents raises nothing, so the total refreshes only when the
            // collection changes.
            Accounts.CollectionChanged += (_, __) =>
            {
                RaisePropertyChanged(() => BalanceCents);
                RaisePropertyChanged(() => Balance);
                RaisePropertyChanged(() => AccountCountText);
                RaisePropertyChanged(() => IsEmpty);
                RaisePropertyChanged(() => ShowEmptyPlaceholder);
            };
            IsDeleted = false;
        }

        public string EntityName
        {
            get { return entityName; }
            set
            {
                entityName = value;
                RaisePropertyChanged(() => EntityName);
            }
        }

        public ObservableCollection<Account> Accounts { get; }

        /// <summary>
        /// The total balance in cents for this entity (sum of account balances).
        /// </summary>
        public long BalanceCents => Accounts.Sum(a => a.BalanceCents);

        /// <summary>
        /// Formatted total balance string for display.
        /// </summary>
        public string Balance => Accounts.Count > 0 ? BalanceFormatter.FormatCents(BalanceCents) : string.Empty;

        /// <summary>
        /// The entity index.
        /// </summary>
        public int EntityIndex { get; set; }

        /// <summary>
        /// The group index.
        /// </summary>
        public int GroupIndex { get; set; }

        /// <summary>
        /// The portfolio view ordinal.
        /// </summary>
        public int PvViewOrdinal { get; set; }

        /// <summary>
        /// Display text for account count.
        /// </summary>
        public string AccountCountText => Accounts.Count != 1 ? $"{Accounts.Count} accounts" : "1 account";

        /// <summary>
        /// Whether this entity has no accounts.
        /// </summary>
        public bool IsEmpty => Accounts.Count == 0;

        /// <summary>
        /// Whether this entity has been marked as deleted.
        /// </summary>
        public bool IsDeleted
        {
            get { return isDeleted; }
            set
            {
                isDeleted = value;
                RaisePropertyChanged(() => IsDeleted);
            }
        }

        /// <summary>
        /// Whether the entity is expanded to show accounts.
        /// </summary>
        public bool IsEntityExpanded
        {
            get => isExpanded;
            set
            {
                // Returns early on an unchanged value, so IsEntityExpandedChanged fires only on a
                // real toggle.
                if (isExpanded == value)
                {
                    return;
                }

                isExpanded = value;
                RaisePropertyChanged(() => IsEntityExpanded);
                // ShowEmptyPlaceholder depends on the expanded state as well as IsEmpty.
                RaisePropertyChanged(() => ShowEmptyPlaceholder);
                IsEntityExpandedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Whether the empty placeholder should be shown (expanded + empty).
        /// </summary>
        public bool ShowEmptyPlaceholder => IsEntityExpanded && IsEmpty;

        /// <summary>
        /// Whether a drag is currently hovering over this entity.
        /// </summary>
        public bool IsDragTarget
        {
            get { return isDragTarget; }
            set
            {
                isDragTarget = value;
                RaisePropertyChanged(() => IsDragTarget);
            }
        }
    }
}
