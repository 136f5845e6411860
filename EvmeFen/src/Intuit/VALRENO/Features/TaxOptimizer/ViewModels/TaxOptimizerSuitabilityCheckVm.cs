/*
 * Runs a one-time suitability check for the tax optimizer when it is constructed. It scans the
 * helper's investment account list and household allocation data, sets five bindable flags and
 * three message strings, then reports the outcome as one behavior-tracking event. Each flag setter
 * raises a change notification so a bound view refreshes. Nothing is recomputed after
 * construction, so the values reflect the data as it was then.
 */
using System;
using Intuit.Dalvevik.Quicken.Interface;
using EvmeFen.TaxOptimizer.Models;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using EvmeFen.TaxOptimizer.Resources;

namespace EvmeFen.TaxOptimizer.ViewModels
{
    class TaxOptimizerSuitabilityCheckVm : ViewModelBase
    {
        private bool hasTaxableInvAccount;
        public Boolean HasTaxableInvAccount
        {
            get { return hasTaxableInvAccount; }
            set
            {
                hasTaxableInvAccount = value;
                RaisePropertyChanged(() => HasTaxableInvAccount);
            }
        }

        private bool hasPlaceHolders;
        public Boolean HasPlaceHolders
        {
            get { return hasPlaceHolders; }
            set
            {
                hasPlaceHolders = value;
                RaisePropertyChanged(() => HasPlaceHolders);
            }
        }

        private bool hasAssetClassesForAll;
        public Boolean HasAssetClassesForAll
        {
            get { return hasAssetClassesForAll; }
            set
            {
                hasAssetClassesForAll = value;
                RaisePropertyChanged(() => HasAssetClassesForAll);
            }
        }

        private bool hasTargetAllocation;
        public Boolean HasTargetAllocation
        {
            get { return hasTargetAllocation; }
            set
            {
                hasTargetAllocation = value;
                RaisePropertyChanged(() => HasTargetAllocation);
            }
        }

        private bool isContinueEnabled;
        public Boolean IsContinueEnabled
        {
            get { return isContinueEnabled; }
            set
            {
                isContinueEnabled = value;
                RaisePropertyChanged(() => IsContinueEnabled);
            }
        }

        public string HasTaxableInvAccountMessage { get; set; }

        public string HasPlaceHoldersMessage { get; set; }

        public string HasAssetClassesMessage { get; set; }

        /// <summary>
        /// Flags start false and are only ever set to true here. With an empty account list both
        /// counts stay 0, and the taxable and placeholder flags stay false.
        /// </summary>
        public TaxOptimizerSuitabilityCheckVm()
        {
            Int32 taxableInvSecCount = 0, placeholderInvSecCount = 0;
            foreach (InvestmentAccountModel iam in TaxOptimizerHelper.Instance.InvestmentAccountsData.InvestmentAccountModelList)
            {
                if (iam.IsTaxableAccount)
                {
                    HasTaxableInvAccount = true;
                    taxableInvSecCount++;
                }
                if (iam.HasPlaceholders)
                {
                    HasPlaceHolders = true;
                    placeholderInvSecCount++;
                }
            }

            // The second format argument is a plural suffix. A count of 1 gives an empty suffix,
            // while 0, 2 or any other count gives "s", so 3 accounts are formatted with 3 and "s".
            if (1 == taxableInvSecCount)
            {
                HasTaxableInvAccountMessage = String.Format(Resources.TaxOptimizer.TaxableInvAccountMessage, taxableInvSecCount, "");
            }
            else
            {
                HasTaxableInvAccountMessage = String.Format(Resources.TaxOptimizer.TaxableInvAccountMessage, taxableInvSecCount, "s");
            }

            if (1 == placeholderInvSecCount)
            {
                HasPlaceHoldersMessage = String.Format(Resources.TaxOptimizer.PlaceHoldersMessage, placeholderInvSecCount, "");
            }
            else
            {
                HasPlaceHoldersMessage = String.Format(Resources.TaxOptimizer.PlaceHoldersMessage, placeholderInvSecCount, "s");
            }

            // ActualUnclassified is used as a fraction, so 0.05 means at most 5 percent of
            // household assets lack an asset class. A value of 0.05 passes and 0.06 does not.
            if (TaxOptimizerHelper.Instance.InvestmentAccountsData.HouseHoldData.ActualUnclassified <= 0.05)
            {
                HasAssetClassesForAll = true;
            }

            // Convert.ToInt32 rounds to the nearest integer, sending halves to the even number. An
            // unclassified fraction of 0.03 gives (1 - 0.03) * 100 = 97, and 0.125 gives 87.5,
            // shown as 88.
            Int32 percentAssetClassesDefined = Convert.ToInt32((1 - TaxOptimizerHelper.Instance.InvestmentAccountsData.HouseHoldData.ActualUnclassified) * 100);
            HasAssetClassesMessage = String.Format(Resources.TaxOptimizer.AssetClassDefinedMessage, percentAssetClassesDefined);

            // The comparison is exact, so any nonzero unclassified target fraction, however small,
            // leaves HasTargetAllocation false.
            if (TaxOptimizerHelper.Instance.InvestmentAccountsData.HouseHoldData.TargetUnclassified == 0.0)
            {
                HasTargetAllocation = true;
            }
            // Continue needs a taxable account, at least 95 percent of assets classified and a
            // complete target allocation. Placeholders are reported but do not block it.
            IsContinueEnabled = hasTaxableInvAccount && hasAssetClassesForAll && hasTargetAllocation;

            // instrument all combinations fo suitability check.
            InstrumentCriteria();
        }

        /// <summary>
        /// Joins the flags into one semicolon-separated string of name:Yes/No pairs in a fixed
        /// order, with no trailing semicolon, and sends it as a single feature event. It must run
        /// after every flag is set, which the constructor's order ensures.
        /// </summary>
        private void InstrumentCriteria()
        {
            string suitabilityCheckCriteria = "viewSuitabilityCheckScreenInTaxOp;";
            suitabilityCheckCriteria += HasTaxableInvAccount ? "hasTaxableAccount:Yes;" : "hasTaxableAccount:No;";
            suitabilityCheckCriteria += HasPlaceHolders ? "hasPlaceHolders:Yes;" : "hasPlaceHolders:No;";
            suitabilityCheckCriteria += HasAssetClassesForAll ? "has95%PlusAssetsClassified:Yes;" : "has95%PlusAssetsClassified:No;";
            suitabilityCheckCriteria += HasTargetAllocation ? "hasTargetAllocation:Yes;" : "hasTargetAllocation:No;";
            suitabilityCheckCriteria += IsContinueEnabled ? "allMandatoryCriteriasMet:Yes" : "allMandatoryCriteriasMet:No";

            IBehaviorTracker behaviorTracker = IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker");
            behaviorTracker.TrackFeatureEvent(suitabilityCheckCriteria);
        }
    }
}
