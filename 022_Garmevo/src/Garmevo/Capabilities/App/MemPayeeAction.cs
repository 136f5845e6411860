namespace Garmevo.Capabilities.App
{
    /// <summary>
    /// List of supported actions on Payee List
    /// </summary>
    public enum MemPayeeAction
    {
        /// <summary>
        /// Each member is one payee-list action.
        /// </summary>
        NewPayee,
        Edit,
        Delete,
        Report,
        MergeRename,
        RenameRules,
        Use,
        Lock,
        NeverAutoCategorize,
        ShowOnCalendar,
        Print,
        Close,
        Cleanup,
        AutoDeleteFrequency,
        AutoDelete,
        /// <summary>
        /// Members ending in Column toggle the visibility of a column in the payee list.
        /// </summary>
        LockColumn,
        TypeColumn,
        CategoryColumn,
        TagColumn,
        MemoColumn,
        AmountColumn,
        LastUsedColumn,
        NeverAutoCatColumn,
        LockAll,
        UnlockAll
    }
}
