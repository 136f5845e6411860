using Garmevo.Interface.App;

namespace Garmevo.Capabilities.App
{
    /// <summary>
    /// NonProd members are separate values for non-production endpoints of the same provider.
    /// </summary>
    public enum Aggregator
    {
        Fds,
        Fdp,
        Plaid,
        PlaidNonProd,
        Finicity,
        FinicityNonProd,
        Express,
        PARTNERSTACK,

        // Other names callers use for the aggregators above.
        PLAID = Plaid,
        PLAID_SANDBOX = PlaidNonProd,
        FINICITY = Finicity,
        FINICITY_SANDBOX = FinicityNonProd
    }

    /// <summary>
    /// User actions offered for the family and entity management feature.
    /// </summary>
    public enum FamilyEnterpriseManagementUserAction
    {
        ManageEntities,
        LearnMore,
        TurnOnSync,
        SwitchToEntitySharing,

        // Other names callers use for the actions above.
        LearnAboutCfe = LearnMore,
        UpdateSync = TurnOnSync
    }

    /// <summary>
    /// Merchant orders management
    /// </summary>
    public enum MerchantOrderAction
    {
        Save,
        FetchUnProcessedOrder,
        /// <summary>
        /// The misspelling is part of the member name, so any code that refers to it by name must
        /// keep it.
        /// </summary>
        UploadCatagory,
        Reset,
        UnlinkFromTransaction,
        RefreshDataset,

        // Actions callers name that have no member above.
        UploadRetailOrders,
        DownloadAndMatch,
        CheckDataset,

        // Other names callers use for the actions above.
        AddMerchantOrders = Save,
        Retrieve = FetchUnProcessedOrder,
        ResetMerchantOrders = Reset,
        UnlinkMerchantOrders = UnlinkFromTransaction
    }
}
