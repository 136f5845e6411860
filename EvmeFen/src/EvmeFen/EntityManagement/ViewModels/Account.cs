using Garmevo.Interface.App;

namespace EvmeFen.EntityManagement.ViewModels
{
    /// <summary>
    /// Row view model for one account, with bindable name, type, assignment and selection state.
    /// </summary>
    public class Account : ViewModelBase
    {
        private string acctName;
        private string accountType;
        private string assignedEntityName;
        private bool isAssigned;
        /// <summary>
        /// Rows start selectable; a false value disables the checkbox and ignores row clicks.
        /// </summary>
        private bool isSelectable = true;
        private bool isSelected;

        /// <summary>
        /// The account handle.
        /// </summary>
        public int AcctHandle { get; set; }

        public string AcctName
        {
            get { return acctName; }
            set
            {
                acctName = value;
                RaisePropertyChanged(() => AcctName);
            }
        }

        public string AccountType
        {
            get { return accountType; }
            set
            {
                accountType = value;
                RaisePropertyChanged(() => AccountType);
            }
        }

        public string AssignedEntityName
        {
            get { return assignedEntityName; }
            set
            {
                assignedEntityName = value;
                RaisePropertyChanged(() => AssignedEntityName);
            }
        }

        /// <summary>
        /// Balance in cents for this account.
        /// </summary>
        public long BalanceCents { get; set; }

        /// <summary>
        /// Formatted balance string.
        /// </summary>
        public string Balance => BalanceFormatter.FormatCents(BalanceCents);

        /// <summary>
        /// Whether this account is currently assigned to some entity.
        /// </summary>
        public bool IsAssigned
        {
            get { return isAssigned; }
            set
            {
                isAssigned = value;
                RaisePropertyChanged(() => IsAssigned);
                // AssignButtonText derives from isAssigned, so it is re-raised together with
                // IsAssigned.
                RaisePropertyChanged(() => AssignButtonText);
            }
        }

        /// <summary>
        /// The entity index this account is assigned to.
        /// </summary>
        public int EntityIndex { get; set; }

        /// <summary>
        /// Whether this account is hidden.
        /// </summary>
        public bool IsHidden { get; set; }

        /// <summary>
        /// Whether this account row can change its checkbox selection.
        /// </summary>
        public bool IsSelectable
        {
            get { return isSelectable; }
            set
            {
                isSelectable = value;
                RaisePropertyChanged(() => IsSelectable);
            }
        }

        /// <summary>
        /// Whether the account is currently selected (checkbox) for bulk operations.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// Reads the field directly; it changes only through the IsAssigned setter.
        /// </summary>
        public string AssignButtonText => isAssigned ? "Unassign" : "Assign";
    }
}
