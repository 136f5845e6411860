/*
 * Contract for a container that is opened either to read or to write documents, and that lists its
 * manifest entries in a string-keyed dictionary.
 */
using Ionic.Zip;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.TaxContainer
{
    public interface IDocumentContainer
    {
        bool IsContainerOpen { get; }
        Dictionary<string, ManifestDocument> DocumentsList
        {
            get;
        }

        void OpenExistingContainerToGetDocuments(string containerPath);
        void OpenContainerToPutDocuments(string containerPath);
        void SaveContainer();
        void CloseContainer();

        /// <summary>
        /// Reads are addressed by EntityType, not by manifest key.
        /// </summary>
        DocumentContext GetDocument(EntityType documentType);
        void PutDocument(DocumentContext documentToStore);
    }
}
