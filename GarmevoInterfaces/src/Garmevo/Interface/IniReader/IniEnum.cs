/*
 * Names five choices used by INI reading, with BullseyeSetting as the default value 0.
 */
namespace Garmevo.Interface.IniReader
{
    public enum IniEnum
    {
        BullseyeSetting,
        BillPaySettings,
        Secure,
        UserSpecificDataStorage,
        LocalIniFile
    }
}
