using Garmevo.Capabilities.App;
using EvmeFen.AddAccount.Views;
using EvmeFen.Institutions;

namespace EvmeFen.AddAccount
{
    /// <summary>
    /// The entries that open the connection-method and aggregator sign-in dialogs.
    /// </summary>
    public partial class AddAccountHelper
    {
        /// <summary>
        /// Lets the user pick how to connect to the institution (direct, web or aggregator connect).
        /// </summary>
        public static void ShowAdvancedOptions(ulong institutionId)
        {
            var institution = Instance.InstitutionModel.GetInstitution(institutionId) ?? SessionInfo.SelectedInstitution;
            if (institution != null)
            {
                Utility.Utility.ShowDialog(new AdvancedOptions(institution, SessionInfo.IsLoanAccountFlow));
            }
        }

        /// <summary>
        /// The aggregator sign-in for an institution the host names; the directory's record is used when it
        /// has one, else one is made from the host's name and the aggregator's institution id.
        /// </summary>
        public void ShowMultiAggUserInfoDialog(int aggregatorType, ulong institutionId, string institutionName, string cpInstitutionId, bool isInReauthorizeFlow, bool isInBidMigrationFlow, ulong institutionLoginId, bool isInActivationFlow)
        {
            var aggregator = (Aggregator)aggregatorType;
            var institution = this.InstitutionModel.GetInstitution(institutionId) ?? new Institution { Id = institutionId, Name = institutionName };
            institution.CpInstitutionId = cpInstitutionId;
            if (aggregator == Aggregator.PLAID || aggregator == Aggregator.PLAID_SANDBOX || aggregator == Aggregator.PARTNERSTACK)
            {
                institution.Plaid = institution.Plaid ?? new Plaid { InstitutionId = cpInstitutionId, Name = institutionName };
            }
            else
            {
                institution.Finicity = institution.Finicity ?? new Finicity { InstitutionId = cpInstitutionId, Name = institutionName };
            }

            Utility.Utility.ShowDialog(new MultiAggUserInfoDialog(institution, aggregator, isInReauthorizeFlow, isInBidMigrationFlow, institutionLoginId, isInActivationFlow));
        }
    }
}
