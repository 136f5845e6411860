using System.Windows;
using Garmevo.Capabilities.App;
using EvmeFen.Common.Utility;
using EvmeFen.Institutions;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Capabilities.App;

namespace EvmeFen.AddAccount.Utility
{
    /// <summary>
    /// The add-account wizard's own helpers: how many tabs it shows, how its dialogs are shown, how an
    /// offline account is handed to the host, and the behaviour events it records.
    /// </summary>
    public static partial class Utility
    {
        /// <summary>
        /// Tabs of the regular flow: connected and offline in the starter editions, plus other assets and
        /// liabilities, plus business accounts in the home and business edition (SKU HAB).
        /// </summary>
        public static int NumberOfAccounts()
        {
            if (IsStarter())
            {
                return 2;
            }

            return IsSku("HAB") ? 4 : 3;
        }

        /// <summary>
        /// Shows a wizard dialog modally over the host.
        /// </summary>
        public static bool? ShowDialog(Window window)
        {
            return UtilityClass.ShowDialog(window);
        }

        /// <summary>
        /// Closes the wizard window (when given) and lets the host add an offline account of the type
        /// (an AccountSubType value).
        /// </summary>
        public static void AccountTypeFunctionality(Window parentWindow, int accountType, bool invokeFromBackCommand, bool isLoanFlow)
        {
            parentWindow?.Close();
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            appManager?.AddAccountFlow(accountType, invokeFromBackCommand, isLoanFlow, 0);
        }

        public static void TrackCloseEvent(string closeMethod)
        {
            Track("addAccount;action:close;method:" + closeMethod);
        }

        public static void TrackCloseEvent(string closeMethod, Institution institution, Aggregator aggregator)
        {
            Track("addAccount;action:close;method:" + closeMethod + InstitutionLabel(institution, aggregator));
        }

        /// <summary>
        /// Records that an institution (connected) or an account type (offline) was picked.
        /// </summary>
        public static void TrackAddAccountPick(bool isConnected, bool isBillPay)
        {
            Track("addAccount;accountpick:" + (isConnected ? "connected" : "offline") + (isBillPay ? ";billpay" : string.Empty));
        }

        public static void TrackAddAccountStartConnected(Institution institution, Aggregator aggregator)
        {
            Track("addAccount;action:startConnected" + InstitutionLabel(institution, aggregator));
        }

        private static string InstitutionLabel(Institution institution, Aggregator aggregator)
        {
            return ";bid:" + institution?.Ofx?.Bid + ";finame:" + institution?.Name + ";aggregator:" + aggregator;
        }

        private static void Track(string eventLabel)
        {
            IBehaviorTracker behavior = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
            behavior?.TrackFeatureEvent(eventLabel);
        }
    }
}
