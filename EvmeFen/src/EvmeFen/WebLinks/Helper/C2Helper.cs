/*
 * Defines two enums that start at 1: a two-member bank type, and three user actions, RETRY,
 * CONTINUE and CANCEL.
 */
using EvmeFen.C2R.Utilities;
using EvmeFen.BankSync.Helper;
using CyroLix.Logging;
using Quicken.Framework.Runtime.Config;

namespace EvmeFen.WebLinks.Helper
{
    public enum BankType
    {
        CAPITAL_ONE = 1,
        OTHER_BANKs
    }
    public enum eUserAction
    {
        RETRY = 1,
        CONTINUE,
        CANCEL
    }
}
