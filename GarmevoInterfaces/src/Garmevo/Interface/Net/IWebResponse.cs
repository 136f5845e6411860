/*
 * Declares web operations against an Endpoint: plain and posted requests, fetching to a file,
 * download, upload and a connectivity check. isBinary defaults to false, and DownloadFile returns
 * int?, so callers must handle null.
 */
using System;
using Garmevo.Interface.App;

namespace Garmevo.Interface.Net
{
    public interface IWebResponse
    {
        WebResult GetResponse(Endpoint endPoint, bool isBinary = false);

        WebResult GetPostResponse(Endpoint endpoint, String post, System.Text.Encoding encoding, bool isBinary = false);

        WebResult GetPostResponse(Endpoint endpoint, String post);

        WebResult GetFileResponse(Endpoint endpoint, String fileName, bool isBinary = false);

        Nullable<int> DownloadFile(Endpoint endpoint, String fileName);

        WebResult UploadFile(Endpoint endpoint, String filePath);

        Boolean IsConnected(Endpoint endpoint);
    }
}
