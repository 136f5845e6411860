/*
 * Uses -1 for an unknown signature request, and 0 to 2 for add, update and delete.
 */
namespace EvmeFen.RentReceipt.Model
{
    public enum SignatureRequestType
    {
        SIGN_UNKNOWN = -1,
        SIGN_ADD = 0,
        SIGN_UPDATE = 1,
        SIGN_DELETE = 2

    }
}
