/*
 * Declares an enum with one member, BullseyeSetting, whose value is zero.
 */
namespace Intuit.Dalvevik.Quicken.Interface.IniReader
{
    public enum IniEnum
    {
        BullseyeSetting
    };
}
