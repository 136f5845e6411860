/*
 * Numbers four payment modes, from Cash at zero to Other at three.
 */
namespace EvmeFen.RentReceipt.Model
{
    public enum ModeOfPayment
    {
        Cash = 0,
        Check = 1,
        Card = 2,
        Other = 3
    }
}
