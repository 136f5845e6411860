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
        FinicityNonProd
    }

    /// <summary>
    /// User actions offered for the family and entity management feature.
    /// </summary>
    public enum FamilyEnterpriseManagementUserAction
    {
        ManageEntities,
        LearnMore,
        TurnOnSync,
        SwitchToEntitySharing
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
        RefreshDataset
    }
}
