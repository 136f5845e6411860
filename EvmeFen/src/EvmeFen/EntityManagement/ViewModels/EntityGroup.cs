namespace EvmeFen.EntityManagement.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Garmevo.Interface.App;

    /// <summary>
    /// A group (tier) of <see cref="Entity"/> items - Business, Personal, or Rental - rendered as
    /// one tree item in the Entities and Subaccounts tree.
    /// Holds a collection of entities plus group-level fields that drive the tree-item header.
    /// Extends <see cref="ViewModelBase"/> with notifications over observable properties in the UI.
    /// </summary>
    public class EntityGroup : ViewModelBase
    {
        private string groupName;
        private bool isDragTarget;
        private bool isDeleted;
        /// <summary>
        /// Groups start expanded, so a new group with no entities shows the empty placeholder
        /// straight away.
        /// </summary>
        private bool isExpanded = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityGroup"/> class.
        /// Wires the Entities collection's CollectionChanged event so the group-aggregate properties
        /// (Balance, EntityCountText, IsEmpty, ShowEmptyPlaceholder) recompute automatically when entities
        /// are added, removed, or replaced.
        /// </summary>
        public EntityGroup()
        {
            this.Entities = new ObservableCollection<Entity>();
            // Every change kind, including a Reset from Clear(), re-raises all aggregates. The
            // event arguments are ignored, so one batch of changes can raise several refreshes.
            this.Entities.CollectionChanged += (_, __) => this.RefreshProperties();
        }

        /// <summary>
        /// Gets the entities that belong to this group.
        /// Mutations fire the CollectionChanged subscription wired in the constructor, which calls
        /// RefreshProperties() - so the aggregate properties stay in sync.
        /// </summary>
        public ObservableCollection<Entity> Entities { get; }

        /// <summary>
        /// Gets or sets the display name shown on the group's tree-item header.
        /// </summary>
        public string GroupName
        {
            get => this.groupName;
            set
            {
                this.groupName = value;
                this.RaisePropertyChanged(() => this.GroupName);
            }
        }

        /// <summary>
        /// Gets or sets the index that identifies which group this is.
        /// </summary>
        public int GroupIndex { get; set; }

        /// <summary>
        /// Gets the sum of all non-deleted entities' BalanceCents.
        /// </summary>
        public long BalanceCents => this.Entities.Where(e => !e.IsDeleted).Sum(e => e.BalanceCents);

        /// <summary>
        /// Gets the formatted balance string shown on the group's tree-item header.
        /// Empty string when the group has no non-deleted entities.
        /// </summary>
        public string Balance => this.Entities.Any(e => !e.IsDeleted) ? BalanceFormatter.FormatCents(this.BalanceCents) : string.Empty;

        /// <summary>
        /// Gets the short status text shown on the group's tree-item header (e.g. "3 entities").
        /// </summary>
        public string EntityCountText
        {
            get
            {
                int count = this.Entities.Count(e => !e.IsDeleted);
                // The singular form is used only for exactly one, so zero gives "0 entities".
                return count == 1 ? "1 entity" : $"{count} entities";
            }
        }

        /// <summary>
        /// Gets a value indicating whether this group contains no non-deleted entities.
        /// </summary>
        public bool IsEmpty => !this.Entities.Any(e => !e.IsDeleted);

        /// <summary>
        /// Gets a value indicating whether the empty-state placeholder should be rendered
        /// inside this group's tree-item. Requires the group to be expanded and empty.
        /// </summary>
        public bool ShowEmptyPlaceholder => this.IsGroupExpanded && this.IsEmpty;

        /// <summary>
        /// Gets or sets a value indicating whether this group is currently the hover target for a
        /// rearrange drag.
        /// </summary>
        public bool IsDragTarget
        {
            get => this.isDragTarget;
            set
            {
                this.isDragTarget = value;
                this.RaisePropertyChanged(() => this.IsDragTarget);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user has removed the whole group (i.e. "hide group").
        /// </summary>
        public bool IsDeleted
        {
            get => this.isDeleted;
            set
            {
                this.isDeleted = value;
                this.RaisePropertyChanged(() => this.IsDeleted);
            }
        }

        /// <summary>
        /// Occurs when the group's <see cref="IsGroupExpanded"/> flag changes.
        /// </summary>
        public event EventHandler IsGroupExpandedChanged;

        /// <summary>
        /// Gets or sets a value indicating whether the group is expanded (collapse state for the tree item).
        /// </summary>
        public bool IsGroupExpanded
        {
            get => this.isExpanded;
            set
            {
                // Setting the current value returns early, so no notifications fire and
                // IsGroupExpandedChanged is not raised.
                if (this.isExpanded == value)
                {
                    return;
                }

                this.isExpanded = value;
                this.RaisePropertyChanged(() => this.IsGroupExpanded);
                // ShowEmptyPlaceholder depends on the expansion state too, so it must be re-raised
                // here as well as from RefreshProperties.
                this.RaisePropertyChanged(() => this.ShowEmptyPlaceholder);
                // Listeners are told only after both bound properties have been notified, so they
                // see a consistent state.
                this.IsGroupExpandedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises PropertyChanged for the aggregate properties whose values depend on the Entities
        /// collection.
        /// </summary>
        public void RefreshProperties()
        {
            // These values are computed on every read and never cached. Raising the notifications
            // is enough to make bindings re-query them.
            this.RaisePropertyChanged(() => this.BalanceCents);
            this.RaisePropertyChanged(() => this.Balance);
            this.RaisePropertyChanged(() => this.EntityCountText);
            this.RaisePropertyChanged(() => this.IsEmpty);
            this.RaisePropertyChanged(() => this.ShowEmptyPlaceholder);
        }
    }
}
