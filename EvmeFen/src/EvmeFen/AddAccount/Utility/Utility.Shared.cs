using System;
using Garmevo.Interface.GarmevoConfig;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;

namespace EvmeFen.AddAccount.Utility
{
    /// <summary>
    /// Edition, country and environment checks of the add-account flow and the screens around it,
    /// and the flag telling whether the last institution search results still apply.
    /// </summary>
    public static partial class Utility
    {
        private static bool lastSearchResults;

        /// <summary>
        /// True when the Canadian version runs.
        /// </summary>
        public static bool IsCanadaVersion()
        {
            return ConfigInfo.IsCanadaVersion();
        }

        public static bool IsCanada
        {
            get { return IsCanadaVersion(); }
        }

        /// <summary>
        /// Starter edition (SKU QNUE or STARTER), in either country. False when the auth service
        /// is not there.
        /// </summary>
        public static bool IsStarter()
        {
            return IsSku("QNUE") || IsSku("STARTER");
        }

        /// <summary>
        /// Starter edition of the US version.
        /// </summary>
        public static bool IsStarterSku
        {
            get { return !IsCanada && IsStarter(); }
        }

        /// <summary>
        /// Starter edition of the Canadian version.
        /// </summary>
        public static bool IsCAStarterSku
        {
            get { return IsCanada && IsStarter(); }
        }

        /// <summary>
        /// Family enterprise edition (SKU familyorganization).
        /// </summary>
        public static bool IsCfeSKU()
        {
            return IsSku("familyorganization");
        }

        /// <summary>
        /// True when the program runs against the QA environment.
        /// </summary>
        public static bool IsCQATEnvironment
        {
            get { return ConfigInfo.Instance.GetGarmevoRunningEnvironment() == ConfigInfo.EnvironmentMode.QA; }
        }

        /// <summary>
        /// Whether the last institution search results still apply (the flow comes back to them).
        /// </summary>
        public static bool GetLastSearchResults()
        {
            return lastSearchResults;
        }

        public static void SetLastSearchResults(bool value)
        {
            lastSearchResults = value;
        }

        private static bool IsSku(string sku)
        {
            IAuth auth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
            return auth != null && string.Compare(auth.GetSkuName(), sku, StringComparison.OrdinalIgnoreCase) == 0;
        }
    }
}
