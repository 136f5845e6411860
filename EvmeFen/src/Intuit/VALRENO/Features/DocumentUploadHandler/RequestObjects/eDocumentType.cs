/*
 * PROOF is set to 1, so the members count up to LOGO at 16, and zero matches none.
 */
using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.DocumentUploadHandler.RequestObjects
{
    internal enum eDocumentType
    {
        PROOF = 1, BILL, CHECK, AGREEMENT, INVOICE, STATEMENT, OTHER, CONFIRMATION, RECEIPT, TEMPLATE,
        DOCUMENT, WARRANTY, PICTURE, ESTIMATE, TAX_DOCUMENT, LOGO
    }
}
