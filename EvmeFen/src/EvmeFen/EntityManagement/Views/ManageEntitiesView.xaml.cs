namespace EvmeFen.EntityManagement.Views
{
    /// <summary>
    /// The user's choice when attempting to close the manage entities view
    /// </summary>
    public enum CloseManageEntitiesConfirmationResult
    {
        /// <summary>
        /// An uninitialized result reads as Save, since Save has the value zero.
        /// </summary>
        Save,
        DontSave,
        Cancel
    }
}
