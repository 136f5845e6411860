namespace EvmeFen.OnlineBackupRestore.ViewModel
{
    /// <summary>
    /// Online backup state codes as the backup service reports them (StatusState); 0 (no state
    /// yet) is none of them.
    /// </summary>
    public enum OBUServerStatus
    {
        StatusDisabled = 1,
        StatusNotOnLatestHRInvoked,
        StatusFileNotBackedUp,
        StatusBackupFailed,
        StatusBackupStarted,
        StatusBackupCompleted,
        StatusSubscriptionGrace,
        StatusSubscriptionExpired
    }
}
