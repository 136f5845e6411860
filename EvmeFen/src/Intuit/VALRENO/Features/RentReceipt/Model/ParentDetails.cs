/*
 * Carries three long identifiers that TenantInfo exposes through its ParentInfo property; the type
 * has no behavior.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Newtonsoft.Json;
namespace EvmeFen.RentReceipt.Model
{
    public class ParentDetails
    {
        public long QIDTenant { get; set; }
        public long QIDSchedTxn { get; set; }
        public long QIDRentalProperty { get; set; }
    }
}
