// Stands in for the bill-pay feature library's helper and page view model (Garmevo.BillPay.Helper,
// Garmevo.BillPay.ViewModel), which are not in the repository: only the members the dashboard's reminders tile calls.
using System;
using System.Collections.ObjectModel;
using Garmevo.BillPay.Models;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Capabilities.App;

namespace Garmevo.BillPay.Helper
{
    /// <summary>
    /// The bill-pay lists shared by the screens that show bills.
    /// </summary>
    public class BillPayHelper
    {
        public static BillPayHelper Instance { get; } = new BillPayHelper();

        private BillPayHelper()
        {
            Reminders = new ObservableCollection<Reminders>();
            Billers = new ObservableCollection<BillerDetails>();
            BillPayLists = new BillPayLists();
        }

        public ObservableCollection<Reminders> Reminders { get; }

        public ObservableCollection<BillerDetails> Billers { get; }

        public BillPayLists BillPayLists { get; }
    }

    public class BillPayLists
    {
        public BillPayDataCollections BillPayDataCollections { get; } = new BillPayDataCollections();
    }

    public class BillPayDataCollections
    {
        public ulong DatasetId { get; set; }
    }
}

namespace Garmevo.BillPay.ViewModel
{
    public class BillPayPagesBaseVm
    {
        /// <summary>
        /// Asks the host to refresh the online billers.
        /// </summary>
        public static void OnRefreshBillers()
        {
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.RefreshBillers();
        }

        /// <summary>
        /// Earliest due date first; same day by name.
        /// </summary>
        public static int SortForDueDateView(ReminderDisplay first, ReminderDisplay second)
        {
            int result = first.DueDate.CompareTo(second.DueDate);
            return result != 0 ? result : string.Compare(first.Name, second.Name, StringComparison.CurrentCulture);
        }
    }
}
