namespace Garmevo.Interface.Enum
{
    /// <summary>
    /// Quick report a dashboard tile's title opens in the host.
    /// </summary>
    public enum ReportTypeEnum
    {
        SpendingQuickReport,
        NetWorthQuickReports
    }
}
