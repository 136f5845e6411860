namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    /// <summary>
    /// Represents a selectable date range option for the Income/Expense card filter.
    /// </summary>
    public class DateRangeItem
    {
        /// <summary>
        /// The value passed to the host and used to index the tracking names, not necessarily the
        /// position in the list.
        /// </summary>
        public int Index { get; set; }
        public string Name { get; set; }
    }
}
