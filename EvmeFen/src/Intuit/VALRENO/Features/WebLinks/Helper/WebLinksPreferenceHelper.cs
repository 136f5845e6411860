/*
 * Both enums start at 1, so a zero default matches neither; OTHER_BANKs is 2 and CANCEL is 3.
 */
using EvmeFen.Common;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Windows;

namespace EvmeFen.WebLinks.Helper
{
    public enum BankType
    {
        CAPITAL_ONE = 1,
        OTHER_BANKs,
    }

    public enum eUserAction
    {
        RETRY = 1,
        CONTINUE,
        CANCEL
    }
}
