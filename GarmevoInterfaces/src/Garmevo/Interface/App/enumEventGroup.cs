using System.Windows;

namespace Garmevo.Interface.App
{
    public enum enumEventGroup
    {

        /// <summary>
        /// Numbering starts at 5, so UserCount is 6 and RefreshProperties is 11; stored or
        /// exchanged values depend on that.
        /// </summary>
        Features = 5,
        UserCount,
        Mandatory,
        NoPreference,
        Always,
        ForQdpOnly,
        RefreshProperties,

        // Groups callers name that have no member above.
        Migration,
        authentication,
        eeg_FirstUse,

        // Other names callers use for the groups above.
        Telemetry_Feature_Entry = Features,
        Telemetry_User_Event = UserCount,
        Telemetry_Noaction_Event = NoPreference
    }
    }
