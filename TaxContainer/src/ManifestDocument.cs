namespace Intuit.Dalvevik.Wte.TaxContainer
{
    /// <summary>
    /// One entry of a container's manifest, as listed by IDocumentContainer.DocumentsList.
    /// </summary>
    public class ManifestDocument
    {
    }
}
