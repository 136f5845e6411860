namespace EvmeFen.UserMessage
{
    /// <summary>
    /// 0 -Normal Type messageBox
    /// 1 -Information type and it will show information icon
    /// 2 -Warning type and it will show Warning icon
    /// 3 -Error type and it will show Error icon
    /// default normal
    /// </summary>
    public enum MessageBoxType
    {
        /// <summary>
        /// Only None is declared; the values 1 to 3 listed above are passed as plain ints.
        /// </summary>
        None

    }
}
