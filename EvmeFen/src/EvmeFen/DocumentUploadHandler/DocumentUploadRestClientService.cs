namespace EvmeFen.DocumentUploadHandler
{
    using System;
    using System.Net;
    using EvmeFen.Common.RestClient;
    using EvmeFen.DocumentUploadHandler.RequestObjects;
    using EvmeFen.Properties;
    using Garmevo.Interface.Net;
    using Newtonsoft.Json;

    /// <summary>
    /// Uploads a local file to the document service (Features DocumentServiceEndPoint below the
    /// service base URL) and keeps the id the service gives the stored document.
    /// </summary>
    internal class DocumentUploadRestClientService
    {
        private string fileName;
        private string documentId;

        /// <summary>
        /// The name the document is stored under; when not set, the uploaded file's own name.
        /// </summary>
        public void SetFileName(string name)
        {
            fileName = name;
        }

        /// <summary>
        /// The id of the document the last successful upload stored; empty before that.
        /// </summary>
        public string GetDocumentID()
        {
            return documentId ?? string.Empty;
        }

        /// <summary>
        /// Posts the file with its document type and description; returns the stored document's
        /// address, or an empty string when the upload fails.
        /// </summary>
        public string UploadDocument(string filePath, eDocumentType documentType, string description)
        {
            string name = string.IsNullOrEmpty(fileName) ? System.IO.Path.GetFileName(filePath) : fileName;
            string endPoint = string.Format("{0}{1}?documentType={2}&description={3}&fileName={4}",
                ServiceEndpoints.Instance.ServiceBaseUrl, Features.Default.DocumentServiceEndPoint, documentType,
                Uri.EscapeDataString(description ?? string.Empty), Uri.EscapeDataString(name ?? string.Empty));
            WebResult result = new RestClientServiceHandler(false).MakeHttpsRequest(endPoint, HttpsMethod.Post, string.Empty, "*/*", "application/octet-stream", true, filePath);
            if (result.HttpStatusCode != HttpStatusCode.OK && result.HttpStatusCode != HttpStatusCode.Created || string.IsNullOrEmpty(result.Response))
            {
                return string.Empty;
            }
            UploadedDocument document = JsonConvert.DeserializeObject<UploadedDocument>(result.Response);
            documentId = document.documentId;
            return document.url ?? string.Empty;
        }

        private class UploadedDocument
        {
            public string documentId { get; set; }

            public string url { get; set; }
        }
    }
}
