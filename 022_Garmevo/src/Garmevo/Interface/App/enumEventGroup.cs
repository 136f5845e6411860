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
        RefreshProperties
    }
    }
