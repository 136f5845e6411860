/*
 * Numbers four receipt request kinds from zero to three, with RECEIPT_ALL last.
 */
namespace EvmeFen.RentReceipt.Model
{
    public enum RequestType
    {
        RECEIPT_CREATE = 0,
        RECEIPT_VIEW = 1,
        RECEIPT_DESIGNER = 2, 
        RECEIPT_ALL = 3
    }
}
