/*
 * Declares web calls keyed by Endpoint: most return WebResult, DownloadFile returns a nullable
 * Int32, IsConnected a bool, and every optional isBinary parameter defaults to false.
 */
using System;
using System.Text;

namespace Intuit.Dalvevik.Quicken.Interface.Net
{
    public interface IWebResponse
    {
        WebResult GetResponse(Endpoint endPoint, bool isBinary = false);
        WebResult GetPostResponse(Endpoint endpoint, string post, System.Text.Encoding encoding, bool isBinary = false);
        WebResult GetPostResponse(Endpoint endpoint, string post);
        WebResult GetFileResponse(Endpoint endpoint, string fileName, bool isBinary = false);
        Int32? DownloadFile(Endpoint endpoint, string fileName);
        WebResult UploadFile(Endpoint endpoint, string filePath);
        bool IsConnected(Endpoint endpoint);
    }
}
