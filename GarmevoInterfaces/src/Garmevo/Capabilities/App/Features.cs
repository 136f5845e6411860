namespace Garmevo.Capabilities.App
{
    /// <summary>
    /// Host features the screens ask IQWAppManager.InvokeFeature to open.
    /// </summary>
    public enum Features
    {
        CLASSIC,
        CustomReports,
        DashboardRefresh,
        GarmevoPreferences,
        MigrationAssistant2,
        ReportsAndGraphCenter,
        ResetDataset,
        RetailCategorization,
        RetailOrderCategorization,
        ShowAllCloudAccounts,
        SwitchLogin,
        UnassignMerchant,
        WhatsNewInGarmevo
    }

    /// <summary>
    /// Host flags read and written through IQWAppManager.GetFlags/SetFlags.
    /// </summary>
    public enum FlagId
    {
        QW2024FeatureFeedback
    }
}
