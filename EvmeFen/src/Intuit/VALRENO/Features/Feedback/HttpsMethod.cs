namespace EvmeFen.Feedback
{
    #region Enums

    /// <summary>
    /// Http support methods
    /// </summary>
    internal enum HttpsMethod
    {
        /// <summary>
        /// Members take 0 to 3 in declared order, so inserting a member renumbers the ones after
        /// it.
        /// </summary>
        Get,
        Post,
        Put,
        Delete
    }
    #endregion Enums
}
