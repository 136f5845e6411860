namespace Intuit.Dalvevik.Wte.TaxContainer
{
    /// <summary>
    /// A document taken from or put into a container through IDocumentContainer.
    /// </summary>
    public class DocumentContext
    {
    }
}
