/*
 * Sends HTTP requests described by an Endpoint and packs the outcome into a WebResult. Each public
 * call forwards to a private worker, which creates an HttpWebRequest and configures it through
 * InitializeWebRequest (which first checks the endpoint with ValidateEndpoint). The worker then
 * writes any body and reads the reply as text, bytes or a local file. Failures are caught rather
 * than thrown: the GET and POST paths return a WebException's reply body and status, while the
 * file, download and upload paths keep only the status. Other errors are logged through the
 * IoC-resolved error report and leave a blank or partly filled result. ReadToEnd is shared by the
 * binary paths to drain a stream into an exactly sized array.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System.IO.Compression;

namespace Garmevo.Interface.Net
{
    /// <summary>
    /// Which payload field is filled depends on the call: Response for text and error bodies,
    /// ByteResponse for binary reads, streamResponse for the two-argument POST, and FileResult for
    /// downloads. StatusCode holds either a WebExceptionStatus from a transport failure or an HTTP
    /// status cast into that enum, e.g. a 404 reply stores (WebExceptionStatus)404. A result that
    /// never reached the network keeps 0, which is WebExceptionStatus.Success.
    /// </summary>
    public class WebResult
    {
        /// <summary>
        /// StatusCode, HttpStatusCode, AuthHeaderMissing and Headers are not assigned here and stay
        /// at 0, false or null.
        /// </summary>
        public WebResult()
        {
            this.streamResponse = null;
            this.Response = null;
            this.ByteResponse = null;
            this.HasAuthError = false;
            this.FileResult = null;
        }

        public string Response
        {
            get;
            set;
        }
        /// <summary>
        /// Only the two-argument GetPostResponse fills this, storing the raw reply bytes instead of
        /// text.
        /// </summary>
        public byte[] streamResponse
        {
            get;
            set;
        }

        public byte[] ByteResponse
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the byte count from DownloadFile. It stays null when the request was rejected
        /// before sending or any exception occurred.
        /// </summary>
        public int? FileResult
        {
            get;
            set;
        }

        public bool HasAuthError
        {
            get;
            set;
        }

        public WebExceptionStatus StatusCode
        {
            get;
            set;
        }

        /// <summary>
        /// Set only on successful replies by GetResponse, the encoding POST, the file response and
        /// both uploads. Error paths leave it 0 and report through StatusCode instead.
        /// </summary>
        public HttpStatusCode HttpStatusCode
        {
            get;
            set;
        }

        public bool AuthHeaderMissing
        {
            get;
            set;
        }

        /// <summary>
        /// Filled only on success, with the reply headers added into a new collection.
        /// </summary>
        public WebHeaderCollection Headers
        {
            get;
            set;
        }
    }

    public class WebResponse : IWebResponse
    {
        public static readonly int DefaultTimeout = 100000;

        /// <summary>
        /// Resolved from the IoC container on each access, so every LogData call looks the report
        /// up again by its string key.
        /// </summary>
        private static IErrorReport GetErrorReport
        {
            get { return IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport"); }
        }

        #region GetResponse

        public WebResult GetResponse(Endpoint endpoint, bool isBinary = false)
        {
            return GetResponseResult(endpoint, isBinary);
        }

        /// <summary>
        /// The method actually used is whatever the endpoint's binding names, uppercased by
        /// InitializeWebRequest. An invalid endpoint returns a blank result without sending
        /// anything. An unparsable Address makes new Uri throw UriFormatException, which the
        /// general catch logs.
        /// </summary>
        private WebResult GetResponseResult(Endpoint endpoint, bool isBinary)
        {
            var result = new WebResult();

            HttpWebResponse httpWebResponse = null;
            HttpWebRequest httpWebRequest = null;

            try
            {
                httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(endpoint.Address));
                if (!InitializeWebRequest(httpWebRequest, endpoint))
                {
                    return result;
                }
                // Non-success HTTP statuses arrive here as a WebException rather than a response
                // and are handled by the first catch.
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                Stream s = httpWebResponse.GetResponseStream();
                // Decompresses by Content-Encoding: "gzip" wraps the stream in GZipStream,
                // "deflate" in DeflateStream, and any other or empty value reads the raw stream.
                // No other method in this class decodes compressed bodies.
                if (httpWebResponse.ContentEncoding.ToLower().Contains("gzip"))
                {
                    s = new GZipStream(s, CompressionMode.Decompress);
                }
                else if (httpWebResponse.ContentEncoding.ToLower().Contains("deflate"))
                {
                    s = new DeflateStream(s, CompressionMode.Decompress);
                }

                if(isBinary)
                {
                    // A decompression wrapper can't seek, so ReadToEnd reads it from its current
                    // position and skips its rewind.
                    result.ByteResponse = ReadToEnd(s);
                    s.Close();
                }
                else
                {
                    // Text is decoded with StreamReader's default UTF-8, with byte-order-mark
                    // detection.
                    StreamReader sr = new StreamReader(s);
                    string responseString = sr.ReadToEnd();

                    result.Response = responseString;

                    sr.Close();
                }
                result.HasAuthError = false;
                // The HTTP status number is cast into WebExceptionStatus so that failures and
                // replies share one field. HttpStatusCode keeps the typed value.
                result.StatusCode = (WebExceptionStatus)httpWebResponse.StatusCode;
                result.HttpStatusCode = httpWebResponse.StatusCode;
                // The collection initializer calls Add with the whole header collection, which
                // puts every reply header into a new WebHeaderCollection kept on the result.
                result.Headers = new WebHeaderCollection { httpWebResponse.Headers };
                return result;

            }
            catch (WebException ex)
            {
                // Starts from the transport status, e.g. Timeout or NameResolutionFailure. It is
                // replaced below when the server actually answered.
                result.StatusCode = ex.Status;
                if (!result.HasAuthError)
                {
                    // An HTTP error that carries a body, say a 500 page, is read as UTF-8 text
                    // into Response and returned without logging. Only failures with no response
                    // fall through to the log call.
                    if (ex.Response != null)
                    {
                        StreamReader sr = new StreamReader(ex.Response.GetResponseStream(), Encoding.UTF8);
                        string responseString = sr.ReadToEnd();
                        sr.Close();

                        if (ex.Response is HttpWebResponse)
                        {
                            var httpResponse = ex.Response as HttpWebResponse;
                            // A 500 reply stores (WebExceptionStatus)500 here, replacing the
                            // ProtocolError status that the exception reported.
                            result.StatusCode = (WebExceptionStatus)httpResponse.StatusCode;
                        }

                        result.HasAuthError = false;

                        result.Response = responseString;
                        return result;
                    }
                }

                GetErrorReport.LogData("WebResponse.GetResponse(Endpoint)", logType.Error);
            }
            catch (Exception ex)
            {
                GetErrorReport.LogData("WebResponse.GetResponse(Endpoint)", logType.Error);
            }

            return result;
        }

        /// <summary>
        /// Drains a stream into an exactly sized array, rewinding a seekable stream to 0 first and
        /// restoring its position afterwards. The 4096-byte buffer fills, then one extra byte is
        /// probed; if one is present, the buffer doubles with that byte appended. E.g. for 5000
        /// bytes: 4096 fill the buffer, the probe puts the 4097th into an 8192-byte buffer, later
        /// reads bring the total to 5000, and a trimmed 5000-byte copy is returned. Exactly 4096
        /// bytes returns the buffer itself, and an empty stream returns an empty array.
        /// </summary>
        public static byte[] ReadToEnd(Stream stream)
        {
            long originalPosition = 0;

            if (stream.CanSeek)
            {
                originalPosition = stream.Position;
                stream.Position = 0;
            }

            try
            {
                byte[] readBuffer = new byte[4096];

                int totalBytesRead = 0;
                int bytesRead;

                // Each read appends at totalBytesRead and asks only for the room left in the
                // buffer.
                while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
                {
                    totalBytesRead += bytesRead;

                    if (totalBytesRead == readBuffer.Length)
                    {
                        // Probing a single byte tells a buffer that is merely full apart from the
                        // end of the stream, so an exact fit doesn't force a resize.
                        int nextByte = stream.ReadByte();
                        if (nextByte != -1)
                        {
                            byte[] temp = new byte[readBuffer.Length * 2];
                            Buffer.BlockCopy(readBuffer, 0, temp, 0, readBuffer.Length);
                            Buffer.SetByte(temp, totalBytesRead, (byte)nextByte);
                            readBuffer = temp;
                            totalBytesRead++;
                        }
                    }
                }

                byte[] buffer = readBuffer;
                // Trims unless the data exactly filled the buffer.
                if (readBuffer.Length != totalBytesRead)
                {
                    buffer = new byte[totalBytesRead];
                    Buffer.BlockCopy(readBuffer, 0, buffer, 0, totalBytesRead);
                }
                return buffer;
            }
            finally
            {
                // Runs even if Read throws, so a seekable caller stream is left where it was.
                if (stream.CanSeek)
                {
                    stream.Position = originalPosition;
                }
            }
        }


        public WebResult GetPostResponse(Endpoint endpoint, string post, Encoding encoding, bool isBinary = false)
        {
            return GetPostResponseResult(endpoint, post, encoding, isBinary);
        }

        public WebResult GetPostResponse(Endpoint endpoint, string post)
        {
            return GetPostResponseResult(endpoint, post);
        }

        /// <summary>
        /// Sends post as UTF-16 (Encoding.Unicode), so ContentLength counts two bytes per ordinary
        /// character, e.g. "abc" sends 6 bytes. The reply is kept as raw bytes in streamResponse
        /// with no decompression, and HttpStatusCode is not set.
        /// </summary>
        private WebResult GetPostResponseResult(Endpoint endpoint, string post)
        {
            var result = new WebResult();
            HttpWebResponse httpWebResponse = null;
            HttpWebRequest httpWebRequest = null;
            
            try
            {
                httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(endpoint.Address));
                if (!InitializeWebRequest(httpWebRequest, endpoint))
                {
                    return result;
                }
                var b = Encoding.Unicode.GetBytes(post);
                // ContentLength is declared before the request stream opens, and it must match the
                // bytes written.
                httpWebRequest.ContentLength = b.Length;

                Stream postStream = httpWebRequest.GetRequestStream();
                postStream.Write(b, 0, b.Length);
                postStream.Close();

                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                
                Stream stream = httpWebResponse.GetResponseStream();

                using (var ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    result.streamResponse = ms.ToArray();
                }
                stream.Close();
                result.HasAuthError = false;
                result.StatusCode = (WebExceptionStatus)httpWebResponse.StatusCode;
                result.Headers = new WebHeaderCollection { httpWebResponse.Headers };
                return result;

            }
            catch (WebException wex)
            {
                // Error replies go to Response as text, not to streamResponse, so callers of this
                // overload look at both fields. A WebException with no response is not logged and
                // returns only the transport status.
                result.StatusCode = wex.Status;
                if (!result.HasAuthError)
                {
                    if (wex.Response != null)
                    {
                        var sr = new StreamReader(wex.Response.GetResponseStream());
                        string resultContent = sr.ReadToEnd();
                        sr.Close();
                        if(wex.Response is HttpWebResponse)
                        {
                            var httpResponse = wex.Response as HttpWebResponse;
                            result.StatusCode = (WebExceptionStatus)httpResponse.StatusCode;
                        }

                        result.HasAuthError = false;

                        result.Response = resultContent;
                        return result;
                    }
                }
            }
            catch(Exception e)
            {
                GetErrorReport.LogData("WebResponse.GetPostResponse",logType.Error);
            }

            return result;
        }

        /// <summary>
        /// The caller's encoding is used in both directions: it encodes the body and decodes the
        /// text reply or error body. isBinary moves a successful reply into ByteResponse instead.
        /// </summary>
        private WebResult GetPostResponseResult(Endpoint endpoint, string post, Encoding encoding, bool isBinary)
        {
            var result = new WebResult();
            HttpWebResponse httpWebResponse = null;
			HttpWebRequest httpWebRequest = null;

            try
            {
                httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(endpoint.Address));
                if (!InitializeWebRequest(httpWebRequest, endpoint))
                {
                    return result;
                }

                var b = encoding.GetBytes(post);
                httpWebRequest.ContentLength = b.Length;

                Stream postStream = httpWebRequest.GetRequestStream();
                postStream.Write(b, 0, b.Length);
                postStream.Close();

                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                if(isBinary)
                {
                    Stream responseStream = httpWebResponse.GetResponseStream();
                    result.ByteResponse = ReadToEnd(responseStream);
                    responseStream.Close();
                }
                else
                {
                    StreamReader sr = new StreamReader(httpWebResponse.GetResponseStream(), encoding);
                    string resultContent = sr.ReadToEnd();
                    result.Response = resultContent;
                    sr.Close();
                }
                result.HasAuthError = false;
                result.StatusCode = (WebExceptionStatus)httpWebResponse.StatusCode;
                result.HttpStatusCode = httpWebResponse.StatusCode;
                result.Headers = new WebHeaderCollection { httpWebResponse.Headers };
                return result;

            }
            catch (WebException wex)
            {
                result.StatusCode = wex.Status;
                if (!result.HasAuthError)
                {
                    if (wex.Response != null)
                    {
                        StreamReader sr = new StreamReader(wex.Response.GetResponseStream(), encoding);
                        string resultContent = sr.ReadToEnd();
                        sr.Close();

                        if (wex.Response is HttpWebResponse)
                        {
                            var httpResponse = wex.Response as HttpWebResponse;
                            result.StatusCode = (WebExceptionStatus)httpResponse.StatusCode;
                        }

                        result.HasAuthError = false;

                        result.Response = resultContent;
                        return result;
                    }
                }
            }
            catch (Exception e)
            {
                GetErrorReport.LogData("WebResponse.GetPostResponse", logType.Error);
            }

            return result;
        }
        #endregion

        #region GetFileResponse

        public WebResult GetFileResponse(Endpoint endpoint, string fileName, bool isBinary = false)
        {
            return GetFileResponseResult(endpoint, fileName, isBinary);
        }

        

        /// <summary>
        /// Sends a local file as the request body, then reads the reply as GetResponse does but
        /// without decompression. The file's length is taken up front, and the body is buffered in
        /// one array of that size. On an error reply the body is not read, so Response stays null
        /// and only StatusCode and a log entry report the failure.
        /// </summary>
        private WebResult GetFileResponseResult(Endpoint endpoint, string fileName, bool isBinary)
        {
            var result = new WebResult();
            HttpWebResponse httpWebResponse = null;
			HttpWebRequest httpWebRequest = null;
            try
            {
                FileInfo fileReference = new FileInfo(fileName);
                int fileSize = (int)fileReference.Length;

                // Request setup runs inside this using, so an invalid endpoint returns with the
                // file handle closed by the using block.
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
					httpWebRequest = (HttpWebRequest)WebRequest.Create(endpoint.Address);
					if (!InitializeWebRequest(httpWebRequest, endpoint))
					{
						return result;
					}
					byte[] byteBuffer = new byte[fileSize];
                    int bytesRead = 0;
					
						httpWebRequest.ContentLength = byteBuffer.Length;
						using (Stream requestStream = httpWebRequest.GetRequestStream())
						{
							while ((bytesRead = fs.Read(byteBuffer, 0, byteBuffer.Length)) != 0)
							{
								requestStream.Write(byteBuffer, 0, bytesRead);
								requestStream.Close();
							}
						}
					
                }

                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                if (isBinary)
                {
                    Stream responseStream = httpWebResponse.GetResponseStream();
                    result.ByteResponse = ReadToEnd(responseStream);
                    responseStream.Close();
                }
                else
                {
                    string resultContent;
                    using (var sr = new StreamReader(httpWebResponse.GetResponseStream()))
                    {
                        resultContent = sr.ReadToEnd();
                        sr.Close();
                    }
                    result.Response = resultContent;
                }
                result.HasAuthError = false;
                result.StatusCode = (WebExceptionStatus)httpWebResponse.StatusCode;
                result.HttpStatusCode = httpWebResponse.StatusCode;
                result.Headers = new WebHeaderCollection { httpWebResponse.Headers };
                return result;

            }
            catch (WebException wex)
            {
                // The error reply's body isn't read here, so it is closed at once to release its
                // connection.
                if (wex.Response is HttpWebResponse)
                {
                    var httpResponse = wex.Response as HttpWebResponse;
                    result.StatusCode = (WebExceptionStatus)httpResponse.StatusCode;
                    httpResponse.Close();
                }
                else
                {
                    result.StatusCode = wex.Status;
                }
                GetErrorReport.LogData("WebResponse.GetFileResponse(Endpoint,filename)", logType.Error);
            }
            catch (Exception e)
            {
                GetErrorReport.LogData("WebResponse.GetFileResponse(Endpoint,filename)", logType.Error);
            }

            return result;
        }
        #endregion

        #region DownloadFile

        /// <summary>
        /// Returns the number of bytes written, or null when InitializeWebRequest rejected the
        /// request or any exception occurred.
        /// </summary>
        public int? DownloadFile(Endpoint endpoint, string fileName)
        {
            return DownloadFileResult(endpoint, fileName).FileResult;
        }

        /// <summary>
        /// Streams the reply into fileName through File.Create, which replaces any existing file.
        /// StatusCode is recorded only in the catches, not on success.
        /// </summary>
        private WebResult DownloadFileResult(Endpoint endpoint, string fileName)
        {
            var result = new WebResult();
            int bytesProcessed = 0;
            Stream remoteStream = null;
            Stream localStream = null;
			HttpWebResponse httpWebResponse = null;
			HttpWebRequest httpWebRequest = null;

            try
            {
				httpWebRequest = (HttpWebRequest)WebRequest.Create(endpoint.Address);
				if (!InitializeWebRequest(httpWebRequest, endpoint))
				{
					return result;
				}

				if (httpWebRequest != null)
				{
					httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
					if (httpWebResponse != null)
					{
						remoteStream = httpWebResponse.GetResponseStream();

						// A null response stream skips the copy but still reaches the lines below,
						// giving FileResult 0.
						if (remoteStream != null)
						{
							localStream = File.Create(fileName);
							// Copies one buffer's length at a time. The last pass reads 0 bytes,
							// writes nothing and ends the loop.
							var byteBuffer = new byte[2024];
							int bytesRead;
							do
							{
								bytesRead = remoteStream.Read(byteBuffer, 0, byteBuffer.Length);
								localStream.Write(byteBuffer, 0, bytesRead);
								bytesProcessed += bytesRead;
							} while (bytesRead > 0);
						}
					}

					result.HasAuthError = false;

					result.FileResult = bytesProcessed;
				}

            }
            catch (WebException wex)
            {
                if (wex.Response is HttpWebResponse)
                {
                    var httpResponse = wex.Response as HttpWebResponse;
                    result.StatusCode = (WebExceptionStatus)httpResponse.StatusCode;
                    httpResponse.Close();
                }
                else {
                    result.StatusCode = wex.Status;
                }
                GetErrorReport.LogData(wex.Message, logType.Error);
                GetErrorReport.LogData("WebResponse.DownloadFile(Endpoint,filename)", logType.Error);
            }
            catch (Exception e)
            {
                GetErrorReport.LogData(e.Message, logType.Error);
                GetErrorReport.LogData("WebResponse.DownloadFile(Endpoint,filename)", logType.Error);
            }
            finally
            {
                // Closes whatever was opened, on every path. An exception during the copy leaves
                // the partly written file on disk.
                if (httpWebResponse != null)
                    httpWebResponse.Close();

                if (remoteStream != null)
                    remoteStream.Close();

                if (localStream != null)
                    localStream.Close();
            }

            return result;
        }
        #endregion

        #region UploadFile

        /// <summary>
        /// Routes on a case-sensitive ".zip" substring anywhere in the path: "backup.zip" takes the
        /// streaming upload, while "backup.ZIP" or "photo.jpg" take the buffered one.
        /// </summary>
        public WebResult UploadFile(Endpoint endpoint, string filePath)
        {
            if (filePath.Contains(".zip"))
            {
                return UploadLargeFileResult(endpoint, filePath);
            }
            else
            {
                return UploadFileResult(endpoint, filePath);
            }
            
        }
        /// <summary>
        /// Streams large files: write buffering is turned off so the body goes out as it is copied
        /// rather than being held in memory. That requires ContentLength to be set before the
        /// request stream opens.
        /// </summary>
        private WebResult UploadLargeFileResult(Endpoint endpoint, string filePath)
        {
            var result = new WebResult();
            HttpWebResponse httpWebResponse = null;
            HttpWebRequest httpWebRequest = null;

            try
            {
                // These lines read BasicHttpBinding before validation, so a missing binding ends
                // in the general catch and is logged; missing Headers leave ContentType unset.
                httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(endpoint.Address));

                httpWebRequest.Method = endpoint.BasicHttpBinding.Method;
                httpWebRequest.AllowWriteStreamBuffering = false;
                httpWebRequest.ContentType = endpoint.BasicHttpBinding.Headers?.ContentType;
     
                string fileName = Path.GetFileName(filePath);
                // Sends only the bare file name, e.g. C:\out\data.zip becomes attachment;
                // filename="data.zip".
                httpWebRequest.Headers["Content-Disposition"] = string.Format("attachment; filename=\"{0}\"", fileName);

                httpWebRequest.Timeout = endpoint.BasicHttpBinding.Timeout;

                // Runs after the manual setup, so its uppercased Method, its Timeout and any
                // non-empty ContentType replace the values set above. The Content-Disposition
                // header stays.
                if (!InitializeWebRequest(httpWebRequest, endpoint))
                {
                    return result;
                }

                // A missing file returns the blank result without sending a request or logging
                // anything.
                if (File.Exists(filePath))
                {
                    using (FileStream fileStream = File.OpenRead(filePath))
                    {
                        // With write buffering off, the length must be known up front, so it is
                        // taken from the open file.
                        httpWebRequest.ContentLength = fileStream.Length;

                        using (Stream allStream = httpWebRequest.GetRequestStream())
                        {
                            fileStream.CopyTo(allStream);
                        }
                    }

                    httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                    var sr = new StreamReader(httpWebResponse.GetResponseStream());
                    string resultContent = sr.ReadToEnd();
                    result.Response = resultContent;
                    sr.Close();

                    result.HasAuthError = false;
                    result.StatusCode = (WebExceptionStatus)httpWebResponse.StatusCode;
                    result.HttpStatusCode = httpWebResponse.StatusCode;
                    result.Headers = new WebHeaderCollection { httpWebResponse.Headers };
                }

            }

            catch (WebException wex)
            {
                if (wex.Response is HttpWebResponse)
                {
                    var httpResponse = wex.Response as HttpWebResponse;
                    result.StatusCode = (WebExceptionStatus)httpResponse.StatusCode;
                    httpResponse.Close();
                }
                else
                {
                    result.StatusCode = wex.Status;
                }
                GetErrorReport.LogData("WebResponse.UploadLargeFileResult", logType.Error);
            }
            catch (Exception e)
            {
                GetErrorReport.LogData("WebResponse.UploadLargeFileResult", logType.Error);
            }

            return result;
        }
        /// <summary>
        /// Buffered upload: the whole file is read into memory and sent with its exact length. A
        /// WebException only records the status and is not logged, while other exceptions are
        /// logged.
        /// </summary>
        private WebResult UploadFileResult(Endpoint endpoint, string filePath)
        {
            var result = new WebResult();
            HttpWebResponse httpWebResponse = null;
            HttpWebRequest httpWebRequest = null;

            try
            {
                httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(endpoint.Address));
                if (!InitializeWebRequest(httpWebRequest, endpoint))
                {
                    return result;
                }

                if (File.Exists(filePath))
                {
                    byte[] bytes = File.ReadAllBytes(filePath);
                    httpWebRequest.ContentLength = bytes.Length;

                    Stream postStream = httpWebRequest.GetRequestStream();
                    postStream.Write(bytes, 0, bytes.Length);
                    postStream.Close();

                    httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                    var sr = new StreamReader(httpWebResponse.GetResponseStream());
                    string resultContent = sr.ReadToEnd();
                    result.Response = resultContent;
                    sr.Close();

                    result.HasAuthError = false;
                    result.StatusCode = (WebExceptionStatus)httpWebResponse.StatusCode;
                    result.HttpStatusCode = httpWebResponse.StatusCode;
                    result.Headers = new WebHeaderCollection { httpWebResponse.Headers };
                }

            }

            catch (WebException wex)
            {
                if (wex.Response is HttpWebResponse)
                {
                    var httpResponse = wex.Response as HttpWebResponse;
                    result.StatusCode = (WebExceptionStatus)httpResponse.StatusCode;
                    httpResponse.Close();
                }
                else
                {
                    result.StatusCode = wex.Status;
                }
            }
            catch (Exception e)
            {
                GetErrorReport.LogData("WebResponse.UploadFileResult", logType.Error);
            }

            return result;
        }
        #endregion
        public bool IsConnected(Endpoint endpoint)
        {
            return Connectivity.IsConnected(endpoint);
        }
        #region internal methods

        /// <summary>
        /// Applies the endpoint's BasicHttpBinding to a request and reports whether the request may
        /// be sent. Every sender calls it before writing a body. It returns false for a null
        /// request, or for an endpoint failing ValidateEndpoint, before changing the request.
        /// </summary>
        public static bool InitializeWebRequest(HttpWebRequest request, Endpoint endpoint)
        {
            if (request == null)
            {
                return false;
            }

            if (!ValidateEndpoint(endpoint))
            {
                return false;
            }

            // Uppercases the method, e.g. "post" becomes "POST".
            request.Method = endpoint.BasicHttpBinding.Method.ToUpper();
            request.Timeout = endpoint.BasicHttpBinding.Timeout;

            // The Specified flag separates an absent setting from false, so the ServicePoint
            // default stays unless the config sets it. The ServicePoint is per host and may be
            // shared with other requests to that host.
            if (endpoint.BasicHttpBinding.Expect100ContinueSpecified)
            {
                request.ServicePoint.Expect100Continue = endpoint.BasicHttpBinding.Expect100Continue;
            }

            // Each header is applied only when it is non-empty. Cookie replaces any existing value
            // through Set, while Accept-Encoding is appended with Add.
            if (endpoint.BasicHttpBinding.Headers != null)
            {
                if (!string.IsNullOrEmpty(endpoint.BasicHttpBinding.Headers.Accept))
                {
                    request.Accept = endpoint.BasicHttpBinding.Headers.Accept;
                }

                if (!string.IsNullOrEmpty(endpoint.BasicHttpBinding.Headers.ContentType))
                {
                    request.ContentType = endpoint.BasicHttpBinding.Headers.ContentType;
                }

                if (!string.IsNullOrEmpty(endpoint.BasicHttpBinding.Headers.Cookie))
                {
                    request.Headers.Set(HttpRequestHeader.Cookie, endpoint.BasicHttpBinding.Headers.Cookie);
                }

                if (!string.IsNullOrEmpty(endpoint.BasicHttpBinding.Headers.Expect))
                {
                    request.Expect = endpoint.BasicHttpBinding.Headers.Expect;
                }

                if (!string.IsNullOrEmpty(endpoint.BasicHttpBinding.Headers.AcceptEncoding))
                {
                    request.Headers.Add(HttpRequestHeader.AcceptEncoding, endpoint.BasicHttpBinding.Headers.AcceptEncoding);
                }
            }

            // Each entry is a full header line such as "Name: value", the form that
            // WebHeaderCollection.Add(string) parses.
            foreach (string customHeader in endpoint.BasicHttpBinding.CustomHeaders)
            {
                request.Headers.Add(customHeader);
            }

            return true;
        }

        /// <summary>
        /// Stricter than EndpointBuilder.ValidateEndpoint: it requires a BasicHttpBinding with a
        /// Method, so this class cannot send a SOAP-only endpoint.
        /// </summary>
        internal static bool ValidateEndpoint(Endpoint endpoint)
        {
            if (endpoint == null)
                return false;
            if (string.IsNullOrEmpty(endpoint.Address))
                return false;
            if (endpoint.BasicHttpBinding == null)
                return false;
            if (string.IsNullOrEmpty(endpoint.BasicHttpBinding.Method))
                return false;
            
            return true;
        }

        #endregion
        
    }
}
