/*
 * Codes document kinds from 1 (PROOF) to 16 (LOGO); no member is zero, so a default-initialized
 * value matches none of them.
 */
using Newtonsoft.Json;

namespace EvmeFen.DocumentUploadHandler.RequestObjects
{
    enum eDocumentType
    {
        PROOF = 1,
        BILL = 2,
        CHECK = 3,
        AGREEMENT = 4,
        INVOICE = 5,
        STATEMENT = 6,
        OTHER = 7,
        CONFIRMATION = 8,
        RECEIPT = 9,
        TEMPLATE = 10,
        DOCUMENT = 11,
        WARRANTY = 12,
        PICTURE = 13,
        ESTIMATE = 14,
        TAX_DOCUMENT = 15,
        LOGO = 16
    }
}
