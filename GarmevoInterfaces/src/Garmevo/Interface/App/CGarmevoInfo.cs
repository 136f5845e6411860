/*
 * Bag of settable string properties for product version and other identifiers, each null until
 * assigned.
 */
namespace Garmevo.Interface.App
{
    public class CGarmevoInfo
    {
        public string strProductVersion { get; set; }
        public string strSKU { get; set; }
        public string strUCID { get; set; }
        public string strBillPay { get; set; }
        public string strInvesting { get; set; }    
    }
}
