namespace Intuit.Dalvevik.Quicken.Interface.App
{
#pragma warning disable 1591

    /// <summary>
    /// Values start at 5 and are given explicitly, so they do not depend on member order.
    /// </summary>
    public enum enumEventGroup
    {
        Features = 5,
        UserCount = 6,
        Mandatory = 7,
        NoPreference = 8,
          //To distinguish between NoPreference and Always use 9 for the Always type as it is missed so far
        Always = 9,
        /// <summary>
        /// Numbered after Always; the explicit values keep these numbers fixed.
        /// </summary>
        ForQdpOnly = 10,
    }

#pragma warning restore 1591
}
