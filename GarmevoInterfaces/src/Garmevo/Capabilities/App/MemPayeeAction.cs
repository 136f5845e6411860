/*
 * Names the actions on the payee list, from item commands through column toggles to lock-all
 * operations. Members after the first block are aliases: each takes the numeric value of the
 * member it names, so both spellings compare equal, and ToString on such a value may give either
 * name. For example, UnusedAutoDelete and MEM_PAYEE_PERFORM_AUTO_DELETE both equal Cleanup, which
 * is 12.
 */
namespace Garmevo.Capabilities.App
{
    /// <summary>
    /// List of supported actions on Payee List
    /// </summary>
    public enum MemPayeeAction
    {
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
        LockColumn,
        TypeColumn,
        CategoryColumn,
        TagColumn,
        MemoColumn,
        AmountColumn,
        LastUsedColumn,
        NeverAutoCatColumn,
        LockAll,
        UnlockAll,

        // Actions callers name that have no member above.
        Unlock,
        /// <summary>
        /// Unlock takes 25 and this takes 26, right after UnlockAll (24); adding members above
        /// shifts both and every alias that points to them.
        /// </summary>
        UseAllPayee,

        // The names callers use for the actions above.
        MemPayeeNew = NewPayee,
        MemPayeeEdit = Edit,
        MemPayeeDelete = Delete,
        MemPayeeRReport = Report,
        MemPayeeAddToRenameRule = MergeRename,
        ManageRenamingRule = RenameRules,
        MemPayeeUse = Use,
        MemPayeeUseAllPayee = UseAllPayee,
        MemPayeeLock = Lock,
        MemPayeeUnlock = Unlock,
        MemPayeeShowPayeeInCal = ShowOnCalendar,
        MemPayeePrintList = Print,
        MemPayeeClose = Close,
        UnusedAutoDelete = Cleanup,
        MEM_PAYEE_PERFORM_AUTO_DELETE = Cleanup,
        MEM_PAYEE_SET_UNUSED_FREQUENCY = AutoDeleteFrequency,
        MEM_PAYEE_SET_AUTO_DELETE = AutoDelete,
        MemPayeeColLock = LockColumn,
        MemPayeeColType = TypeColumn,
        MemPayeeColCategory = CategoryColumn,
        MemPayeeColTag = TagColumn,
        MemPayeeColMemo = MemoColumn,
        MemPayeeColAmount = AmountColumn,
        MemPayeeColLastUsed = LastUsedColumn,
        MemPayeeColNeverAutoCat = NeverAutoCatColumn
    }
}
