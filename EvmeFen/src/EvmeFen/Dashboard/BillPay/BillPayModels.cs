// Stands in for the bill-pay feature library's models (Garmevo.BillPay.Models), which is not in the repository:
// only the members the dashboard's reminders tile calls, with plain behaviour.
using System;
using Garmevo.Capabilities.Collection;

namespace Garmevo.BillPay.Models
{
    /// <summary>
    /// A bill, income or transfer reminder as the host sends it.
    /// </summary>
    public class Reminders : KeyedObservableItemBase
    {
        public string Name { get; set; }

        public double Amount { get; set; }

        public DateTime DueDate { get; set; }

        public uint AccountHandle { get; set; }

        public uint BillerQid { get; set; }

        public bool Income { get; set; }

        public bool Transfer { get; set; }

        public bool IsImplicitBillerLinking { get; set; }

        public bool AwaitingNextBill { get; set; }

        /// <summary>
        /// The row shown for this reminder; an online biller with an error marks it.
        /// </summary>
        public ReminderDisplay GetReminderDisplayForDashboard(BillerDetails biller)
        {
            return new ReminderDisplay
            {
                Qid = Qid,
                Name = Name,
                Amount = Amount,
                DueDate = DueDate,
                AccountHandle = AccountHandle,
                AwaitingNextBill = AwaitingNextBill,
                ShowError = biller != null && biller.HasError
            };
        }
    }

    public class BillerDetails : KeyedObservableItemBase
    {
        public string Name { get; set; }

        public bool HasError { get; set; }
    }

    public class BillerDetailsCollection : KeyedObservableCollection<BillerDetails>
    {
        /// <summary>
        /// The biller with this Qid, or null.
        /// </summary>
        public BillerDetails TryGetValue(uint qid)
        {
            foreach (BillerDetails biller in this)
            {
                if (biller.Qid == qid)
                    return biller;
            }
            return null;
        }
    }

    /// <summary>
    /// One reminder row of a bill list.
    /// </summary>
    public class ReminderDisplay
    {
        public uint Qid { get; set; }

        public string Name { get; set; }

        public double Amount { get; set; }

        public DateTime DueDate { get; set; }

        public uint AccountHandle { get; set; }

        public bool AwaitingNextBill { get; set; }

        public bool ShowError { get; set; }

        public bool SkipStatus { get; set; }

        public string GroupHeader { get; set; }

        /// <summary>
        /// Rows are grouped by their due month.
        /// </summary>
        public void PopulateGroupHeader()
        {
            GroupHeader = DueDate.ToString("MMMM yyyy");
        }
    }
}
