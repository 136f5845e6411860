/*
 * Error codes for container operations; ContainerNotOpen sets the base value at 1000.
 */
namespace Intuit.Dalvevik.Wte.TaxContainer
{
    public enum ContainerErrorCodes
    {
        ContainerNotOpen = 1000,
        /// <summary>
        /// Members without an explicit value count up by one, so this is 1001.
        /// </summary>
        FilePathEmpty,
        AccessDenied,
        DocumentNotFound,
        CorruptContainer,
        EncryptionError,
        DecryptionError,
        ContainerSaveError,
        ContainerLoadError,
        ContailerLoadErrorDuringTaxMLLoad,
        ContailerSaveErrorDuringTaxMLSave
    }
}
