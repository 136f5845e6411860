/*
 * Lists eight rule operations, implicitly numbered from Execute at zero to ResetDataset at seven.
 */
namespace EvmeFen.Mcp
{
    public enum McRules
    {
        Execute,
        SubmitData,
        Poll,
        GetRuleGroups,
        GetUserPreferences,
        SetPreferences,
        TrackRemindMe,
        ResetDataset
    }
}
