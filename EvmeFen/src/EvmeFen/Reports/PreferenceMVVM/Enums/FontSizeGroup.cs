namespace EvmeFen.Reports.PreferenceMVVM.Enums
{
    /// <summary>
    /// Font size groups offered by the report VisualSettings pop-up, in the order of its buttons.
    /// </summary>
    public enum FontSizeGroup
    {
        Compact,
        Standard,
        Comfort
    }
}
