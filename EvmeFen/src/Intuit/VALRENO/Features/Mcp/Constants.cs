/*
 * Declares an internal HTTP verb enum and the public McRules set of eight operations, both
 * numbered from zero.
 */
namespace Intuit.VALRENO.Features.Mcp
{
    /// <summary>
    /// Http support methods
    /// </summary>
    internal enum HttpsMethod
    {
        Get,
        Post,
        Put,
        Delete
    }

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
