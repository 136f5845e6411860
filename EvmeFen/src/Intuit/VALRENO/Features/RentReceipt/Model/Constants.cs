/*
 * Three enums numbered from zero, except SignatureRequestType.
 */
namespace EvmeFen.RentReceipt.Model
{
    #region Enums
    public enum RequestType
    {
        RECEIPT_CREATE,
        RECEIPT_VIEW,
        RECEIPT_DESIGNER,
        RECEIPT_ALL
    }

    public enum ModeOfPayment
    {
        Cash,
        Check,
        Card,
        Other
    }

    public enum SignatureRequestType
    {
        /// <summary>
        /// At -1, SIGN_UNKNOWN shifts SIGN_ADD to 0, making SIGN_ADD the default value.
        /// </summary>
        SIGN_UNKNOWN = -1,
        SIGN_ADD,
        SIGN_UPDATE,
        SIGN_DELETE
    }

    #endregion Enums
}
