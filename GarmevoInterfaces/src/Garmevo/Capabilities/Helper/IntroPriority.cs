namespace Garmevo.Capabilities.Helper
{
    /// <summary>
    /// Rank of a first-run overlay; a lower value is shown first.
    /// </summary>
    public enum IntroPriority
    {
        /// <summary>
        /// Declaration order sets the rank: LifeHub (0) has the highest priority.
        /// </summary>
        LifeHub,
        RegisterColumns,
        OnlineBackupBanner,
        Normal,
        Low
    }
}
