/*
 * Sends HTTP requests described by an Endpoint and packs the outcome into a WebResult. Each public
 * entry point forwards to a private worker, which creates a request and passes it through
 * InitializeWebRequest. That method first calls ValidateEndpoint, then copies the method, timeout
 * and headers from the endpoint's binding. The worker then writes any body (a string, file bytes
 * or a streamed file) and reads the response as text, as bytes or into a file. Workers catch
 * WebException and other exceptions instead of rethrowing them: they log through an IErrorReport
 * resolved from IoC, or keep the server's error body, and return a partly filled result. ReadToEnd
 * is a shared static helper that drains a stream into an exactly sized byte array.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace Intuit.Dalvevik.Quicken.Interface.Net
{
    /// <summary>
    /// The web response.
    /// </summary>
    public class WebResponse : IWebResponse
    {
        /// <summary>
        /// The default timeout.
        /// </summary>
        public static readonly int DefaultTimeout = 100000;

        #region [Public Methods]
        /// <summary>
        /// The get response.
        /// </summary>
        /// <param name="endpoint">
        /// The endpoint.
        /// </param>
        /// <returns>
        /// The <see cref="WebResult"/>.
        /// </returns>
        public WebResult GetResponse(Endpoint endpoint, bool isBinary = false)
        {
            // The HTTP verb actually sent comes from endpoint.BasicHttpBinding.Method, which
            // InitializeWebRequest applies, so this call can issue a GET, DELETE or any other
            // method the binding names.
            return GetResponseResult(endpoint, isBinary);
        }

        /// <summary>
        /// When InitializeWebRequest rejects the request, the early return hands back a WebResult
        /// that has never been filled, so callers see default fields rather than an exception.
        /// </summary>
        private WebResult GetResponseResult(Endpoint endpoint, bool isBinary)
        {
            var result = new WebResult();
            HttpWebResponse response = null;
            HttpWebRequest httpRequest = null;
            try
            {
                var address = endpoint.Address;
                // A null endpoint or a malformed address throws here, before ValidateEndpoint
                // runs. The exception falls into the general catch below, which logs it and
                // returns the unfilled result.
                var request = System.Net.WebRequest.Create(new Uri(endpoint.Address));
                // For schemes other than http and https, the cast yields null.
                // InitializeWebRequest returns false for a null request, so only HTTP requests go
                // any further.
                httpRequest = request as HttpWebRequest;
                if (!InitializeWebRequest(httpRequest, endpoint))
                {
                    return result;
                }

                // HttpWebRequest throws WebException for non-success statuses such as 404 or 500,
                // so execution only continues past this line for a successful response; error
                // responses are handled in the catch.
                response = (HttpWebResponse)request.GetResponse();
                var responseStream = response.GetResponseStream();
                // Decoding the data before reading
                if (response.ContentEncoding.ToLower().Contains("gzip"))
                {
                    // The server's Content-Encoding header is matched as a lower-cased substring,
                    // so a value like "gzip" or "x-gzip" takes this branch. If both gzip and
                    // deflate appear in the header, gzip is checked first and wins.
                    responseStream = new GZipStream(responseStream, CompressionMode.Decompress);
                }
                else if (response.ContentEncoding.ToLower().Contains("deflate"))
                {
                    // Wrapping the stream here means both the binary and the text branch below
                    // read the decompressed bytes.
                    responseStream = new DeflateStream(responseStream, CompressionMode.Decompress);
                }

                if (isBinary)
                {
                    // The bytes come from the possibly decompressed stream; ReadToEnd cannot
                    // rewind it, because network and decompression streams are not seekable.
                    result.ByteResponse = ReadToEnd(responseStream);
                    responseStream.Close();
                }
                else
                {
                    // With no encoding given, StreamReader decodes as UTF-8 unless a byte order
                    // mark in the body says otherwise.
                    StreamReader readStream = new StreamReader(responseStream);
                    string responseMessage = readStream.ReadToEnd();

                    result.Response = responseMessage;
                    readStream.Close();
                }
                result.HasAuthError = false;                
                // The numeric HTTP status is stored in a WebExceptionStatus field; for example,
                // 200 is stored as (WebExceptionStatus)200. On success this field therefore holds
                // an HTTP code, while a failure without a server response leaves a genuine
                // WebExceptionStatus in it.
                result.StatusCode = (WebExceptionStatus)((HttpWebResponse)response).StatusCode;
                result.HttpStatusCode = ((HttpWebResponse)response).StatusCode;
                // The collection initializer calls Add(NameValueCollection), which copies every
                // response header into a new collection that does not depend on the response
                // object.
                result.Headers = new WebHeaderCollection() { response.Headers };
                return result;
            }
            catch (WebException exception)
            {
                // The transport-level status (for example a timeout or a name resolution failure)
                // is recorded first. It is replaced below by the HTTP code when the exception
                // carries an HTTP response.
                result.StatusCode = exception.Status;
                // This branch runs when the server sent an error response such as a 404 page. Its
                // body is returned in Response, so the caller gets the server's error text rather
                // than an empty result.
                if (!result.HasAuthError && exception.Response != null)
                {
                    // The error body is always decoded as UTF-8 and is not passed through the gzip
                    // or deflate handling used on the success path.
                    StreamReader streamReader = new StreamReader(exception.Response.GetResponseStream(), Encoding.UTF8);
                    string response1 = streamReader.ReadToEnd();
                    streamReader.Close();
                    if (exception.Response is HttpWebResponse)
                    {
                        HttpWebResponse httpResponse = (HttpWebResponse)exception.Response;
                        result.StatusCode = (WebExceptionStatus)httpResponse.StatusCode;
                    }
                    result.HasAuthError = false;                  
                    result.Response = response1;
                    return result;
                }
                // This is reached only when no response body was available, for example on a
                // timeout or a refused connection. It logs a fixed location string, not the
                // exception details.
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("WebResponse.GetResponse(Endpoint)", logType.Error);
            }
            catch (Exception)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("WebResponse.GetResponse(Endpoint)", logType.Error);
            }
            return result;
        }

        /// <summary>
        /// The read to end.
        /// </summary>
        /// <param name="stream">
        /// The stream.
        /// </param>
        /// <returns>
        /// The <see cref="byte"/>.
        /// </returns>
        public static byte[] ReadToEnd(Stream stream)
        {
            // The original position is remembered so the finally block can put a seekable
            // caller-owned stream back where it was.
            long originalPosition = 0;
            if (stream.CanSeek)
            {
                originalPosition = stream.Position;
                // Rewinding to 0 makes a seekable stream return its whole content no matter where
                // the caller left it; non-seekable streams are read from their current position.
                stream.Position = 0;
            }

            try
            {
                // The buffer starts at 4096 bytes and doubles each time the data outgrows it.
                byte[] readBuffer = new byte[4096];

                int totalBytesRead = 0;
                int bytesRead;

                // Each Read fills only the free tail of the buffer. Read may return fewer bytes
                // than requested, so the loop keeps reading until Read returns 0 at the end of the
                // stream.
                while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
                {
                    totalBytesRead += bytesRead;

                    // A full buffer may hold exactly all the data or only part of it. Reading one
                    // extra byte tells the two cases apart, so a stream of exactly 4096 bytes
                    // never triggers a needless doubling.
                    if (totalBytesRead == readBuffer.Length)
                    {
                        int nextByte = stream.ReadByte();
                        if (nextByte != -1)
                        {
                            // For example, with a 5000-byte stream the first reads fill 4096 bytes
                            // and the probe returns byte 4097. The buffer grows to 8192 with 4097
                            // bytes stored. The next Read asks for 4095 bytes and gets 903, for a
                            // total of 5000, and the Read after that returns 0.
                            byte[] temp = new byte[readBuffer.Length * 2];
                            Buffer.BlockCopy(readBuffer, 0, temp, 0, readBuffer.Length);
                            Buffer.SetByte(temp, totalBytesRead, (byte)nextByte);
                            readBuffer = temp;
                            totalBytesRead++;
                        }
                    }
                }
                byte[] buffer = readBuffer;

                // The result is trimmed to the exact byte count. A stream of exactly 4096 bytes is
                // returned without any copy, and an empty stream yields a zero-length array.
                if (readBuffer.Length != totalBytesRead)
                {
                    buffer = new byte[totalBytesRead];
                    Buffer.BlockCopy(readBuffer, 0, buffer, 0, totalBytesRead);
                }

                return buffer;
            }
            finally
            {
                if (stream.CanSeek)
                {
                    // The caller's position is restored even if a Read throws.
                    stream.Position = originalPosition;
                }
            }
        }

        /// <summary>
        /// This overload uses the caller's encoding both to encode the request body and to decode a
        /// text response.
        /// </summary>
        public WebResult GetPostResponse(Endpoint endpoint, string post, Encoding encoding, bool isBinary = false)
        { 
            return GetPostResponseResult(endpoint, post, encoding, isBinary);
        }

        /// <summary>
        /// This overload sends the body as UTF-16 and returns the response as raw bytes in
        /// streamResponse rather than as decoded text.
        /// </summary>
        public WebResult GetPostResponse(Endpoint endpoint, string post)
        { 
            return GetPostResponseResult(endpoint, post);
        }

        private WebResult GetPostResponseResult(Endpoint endpoint, string post)
        {
            var result = new WebResult();
            HttpWebResponse response = null;
            HttpWebRequest httpRequest = null;
            try
            {
                var request = System.Net.WebRequest.Create(new Uri(endpoint.Address));
                httpRequest = request as HttpWebRequest;
                if(!InitializeWebRequest(httpRequest, endpoint))
                {
                    return result;
                }
                // Encoding.Unicode is UTF-16 little-endian without a byte order mark. For example,
                // "ab" becomes 4 bytes, so ContentLength is twice the length of a string made of
                // basic characters.
                byte[] encodedString = Encoding.Unicode.GetBytes(post);
                // HttpWebRequest requires ContentLength to be set before GetRequestStream is
                // called and the written byte count to match it, so this value must come from the
                // same array that is written.
                request.ContentLength = encodedString.Length;
                Stream stream = request.GetRequestStream();
                stream.Write(encodedString, 0, encodedString.Length);
                stream.Close();
               
                response = (HttpWebResponse)request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                // The whole body is copied into memory as received. No gzip or deflate decoding
                // happens here, unlike in GetResponseResult.
                using (MemoryStream ms = new MemoryStream())
                {
                    responseStream.CopyTo(ms);
                    result.streamResponse = ms.ToArray();
                    responseStream.Close();
                }                
                result.HasAuthError = false;               
                // Only StatusCode is filled on this path; HttpStatusCode is left unset.
                result.StatusCode = (WebExceptionStatus)((HttpWebResponse)response).StatusCode;
                result.Headers = new WebHeaderCollection() { response.Headers };
                return result;
            }
            catch (WebException exception)
            {                
                // As in the GET worker, the transport status is overwritten by the HTTP code when
                // the server sent a response.
                result.StatusCode = exception.Status;
                if (!result.HasAuthError && exception.Response != null)
                {
                    // The error body is decoded with StreamReader's default UTF-8 detection, even
                    // though the request body was sent as UTF-16.
                    StreamReader streamReader = new StreamReader(exception.Response.GetResponseStream());
                    string response1 = streamReader.ReadToEnd();
                    streamReader.Close();
                    if (exception.Response is HttpWebResponse)
                    {
                        HttpWebResponse httpResponse = (HttpWebResponse)exception.Response;
                        result.StatusCode = (WebExceptionStatus)httpResponse.StatusCode;
                    }
                    result.HasAuthError = false;
                    result.Response = response1;
                    // A WebException without a response is not logged here; control falls through
                    // and returns the result with only StatusCode set.
                    return result;
                }
            }
            catch (Exception)
            {
                // Failures other than WebException, such as a null endpoint or a malformed
                // address, are logged with this fixed location.
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("WebResponse.GetPostResponse", logType.Error);
            }
            return result;
        }

        private WebResult GetPostResponseResult(Endpoint endpoint, string post, Encoding encoding, bool isBinary)
        {           
            var result = new WebResult();
            HttpWebResponse response = null;
            HttpWebRequest httpRequest = null;
            try
            {

                var request = System.Net.WebRequest.Create(new Uri(endpoint.Address));
                httpRequest = request as HttpWebRequest;
                if (!InitializeWebRequest(httpRequest, endpoint))
                {
                    return result;
                }
                // A null encoding or a null post string throws here, inside the try, so it is
                // logged by the general catch and an unfilled result is returned.
                byte[] buffer = encoding.GetBytes(post);
                request.ContentLength = buffer.Length;
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(buffer, 0, buffer.Length);
                requestStream.Close();
                if (isBinary)
                {
                    // The binary branch reads the raw stream with no gzip or deflate handling.
                    response = (HttpWebResponse)request.GetResponse();
                    using (Stream binaryStream = response.GetResponseStream())
                    {
                        result.ByteResponse = ReadToEnd(binaryStream);
                    }
                }
                else
                {
                    response = (HttpWebResponse)request.GetResponse();

                    // The response text is decoded with the same encoding that encoded the body;
                    // for example, UTF-8 is used in both directions.
                    StreamReader readStream = new StreamReader(response.GetResponseStream(), encoding);               
                    string responseMessage = readStream.ReadToEnd();

                    result.Response = responseMessage;
                    readStream.Close();
                }              
                result.HasAuthError = false;
                result.StatusCode = (WebExceptionStatus)((HttpWebResponse)response).StatusCode;
                result.HttpStatusCode = ((HttpWebResponse)response).StatusCode;
                result.Headers = new WebHeaderCollection() { response.Headers };
                return result;
            }
            catch (WebException exception)
            {             
                result.StatusCode = exception.Status;
                if (!result.HasAuthError && exception.Response != null)
                {
                    // The error body is also decoded with the caller's encoding, which keeps error
                    // text consistent with the success path.
                    StreamReader streamReader = new StreamReader(exception.Response.GetResponseStream(), encoding);
                    string response1 = streamReader.ReadToEnd();
                    streamReader.Close();
                    if (exception.Response is HttpWebResponse)
                    {
                        HttpWebResponse httpResponse = (HttpWebResponse)exception.Response;
                        result.StatusCode = (WebExceptionStatus)httpResponse.StatusCode;
                    }
                    result.HasAuthError = false;
                    result.Response = response1;
                    return result;
                }
            }
            catch (Exception)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("WebResponse.GetPostResponse", logType.Error);
            }
            return result;
        }

        /// <summary>
        /// The get file response.
        /// </summary>
        /// <param name="endpoint">
        /// The endpoint.
        /// </param>
        /// <param name="fileName">
        /// The filename.
        /// </param>
        /// <returns>
        /// The <see cref="WebResult"/>.
        /// </returns>
        public WebResult GetFileResponse(Endpoint endpoint, string fileName, bool isBinary = false)
        {
           // The HTTP method and content type for the upload come from the endpoint's binding
           // through InitializeWebRequest.
           return GetFileResponseResult(endpoint, fileName,isBinary);
        }

        private WebResult GetFileResponseResult(Endpoint endpoint, string fileName, bool isBinary)
        {            
            var result = new WebResult();
            HttpWebResponse response = null;
            HttpWebRequest httpRequest = null;
            try
            {
                FileInfo file = new FileInfo(fileName);
                // If the file does not exist, reading Length throws FileNotFoundException. The
                // general catch logs it, and no request is created.
                int size = (int)file.Length;
                // FileShare.ReadWrite lets the file be opened even while another process has it
                // open for writing.
                using (FileStream uploadFile = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // The address string is passed straight to Create, without the Uri wrapping
                    // the other workers use.
                    var request = System.Net.WebRequest.Create(endpoint.Address);
                    httpRequest = request as HttpWebRequest;
                    // Validation runs only after the file has been opened, so a missing file is
                    // reported even when the endpoint is also invalid.
                    if (!InitializeWebRequest(httpRequest, endpoint))
                    {
                        return result;
                    }
                    // construct a Byte array to load the data into
                    byte[] buffer = new byte[size];
                    // The buffer is sized to the whole file, so the first Read normally takes the
                    // entire content in one pass.
                    int read = 0;
                    // set the ContentLength property of the WebRequest
                    request.ContentLength = buffer.Length;

                    // ContentLength was set to the file size just above, so exactly that many
                    // bytes must reach this stream.
                    using (Stream requestStream = request.GetRequestStream())
                    {
                        // read the file and write to request stream
                        while ((read = uploadFile.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            requestStream.Write(buffer, 0, read);
                            requestStream.Close();
                        }
                    }
                }

                if (isBinary)
                {
                    // httpRequest refers to the same object as request, so this collects the
                    // response to the body written above.
                    response = (HttpWebResponse)httpRequest.GetResponse();
                    using (Stream binaryStream = response.GetResponseStream())
                    {
                        result.ByteResponse = ReadToEnd(binaryStream);
                    }
                }
                else
                {
                    response = (HttpWebResponse)httpRequest.GetResponse();
                    string responseMessage;
                    using (StreamReader responseStream = new StreamReader(response.GetResponseStream()))
                    {
                        responseMessage = responseStream.ReadToEnd();
                        responseStream.Close();
                    }

                    result.Response = responseMessage;
                }
                result.HasAuthError = false;
                result.StatusCode = (WebExceptionStatus)((HttpWebResponse)response).StatusCode;
                result.HttpStatusCode = ((HttpWebResponse)response).StatusCode;
                result.Headers = new WebHeaderCollection() { response.Headers };
                return result;
            }
            catch (WebException exception)
            {
                // Unlike the GET and POST workers, this path does not read the server's error
                // body. It only maps the status, closes the response and logs.
                if (exception.Response is HttpWebResponse)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)exception.Response;
                    result.StatusCode = (WebExceptionStatus)httpResponse.StatusCode;
                    httpResponse.Close();
                }
                else
                {
                    result.StatusCode = exception.Status;
                }
                // The log entry records only a fixed location string.
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("WebResponse.GetFileResponse(Endpoint,filename)", logType.Error);
            }
            catch (Exception)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("WebResponse.GetFileResponse(Endpoint,filename)", logType.Error);
            }
            return result;
        }

        /// <summary>
        /// The download file.
        /// </summary>
        /// <param name="endpoint">
        /// The endpoint.
        /// </param>
        /// <param name="fileName">
        /// The filename.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int? DownloadFile(Endpoint endpoint, string fileName)
        {
            // Callers receive only the byte count; the StatusCode set on failure is not passed on.
            return DownloadFileResult(endpoint, fileName).FileResult;
        }

        private WebResult DownloadFileResult(Endpoint endpoint, string fileName)
        {
            var result = new WebResult();
            // read count
            int count = 0;              
            // response stream
            Stream responseStream = null;
            // create file on system
            Stream outStrem = null;
            // response
            HttpWebResponse response = null;
            // request
            HttpWebRequest httpRequest = null;
            try
            {
                // The address string is passed to Create directly. A malformed address throws here
                // and is logged by the general catch.
                var request = System.Net.WebRequest.Create(endpoint.Address);
                httpRequest = request as HttpWebRequest;
                if (!InitializeWebRequest(httpRequest, endpoint))
                {
                    // On this early return all the stream variables are still null, so the finally
                    // block closes nothing.
                    return result;
                }
                // get response stream from server and save to the file
                if (request != null)
                {
                    // HTTP error statuses throw here, before any file is created, so a failed
                    // download leaves no new file on disk.
                    response = (HttpWebResponse)request.GetResponse();
                    if (response != null)
                    {
                        responseStream = response.GetResponseStream();

                        if (responseStream != null)
                        {
                            // File.Create creates the file or truncates an existing one. A partial
                            // download overwrites the previous contents.
                            outStrem = System.IO.File.Create(fileName);
                            byte[] buffer = new byte[2024];
                            int bytes;

                            // write to file from response stream
                            // define buffer and buffer size
                            do
                            {
                                // read from response and write to file
                                bytes = responseStream.Read(buffer, 0, buffer.Length);
                                // The last pass writes 0 bytes, which has no effect, and the loop
                                // then ends. For a 5000-byte body, count ends at 5000.
                                outStrem.Write(buffer, 0, bytes);
                                count += bytes;
                            }
                            while (bytes > 0);
                        }
                    }
                    result.HasAuthError = false;
                    // FileResult is set after a successful request. If the response had no stream,
                    // count stays 0.
                    result.FileResult = count;
                }
            }
            catch (WebException exception)
            {
                if (exception.Response is HttpWebResponse)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)exception.Response;
                    // The numeric HTTP status is stored in the WebExceptionStatus field, as in the
                    // other workers.
                    result.StatusCode = (WebExceptionStatus)httpResponse.StatusCode;
                    httpResponse.Close();
                }
                else
                {
                    result.StatusCode = exception.Status;
                }
                // Both the exception message and a fixed location string are logged, unlike most
                // other workers, which log only the location.
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(exception.Message, logType.Error);
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("WebResponse.DownloadFile(Endpoint,filename)", logType.Error);
            }
            catch (Exception exception)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData(exception.Message, logType.Error);
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("WebResponse.DownloadFile(Endpoint,filename)", logType.Error);
            }
            finally
            {
                // The finally block closes the response, the network stream and the output file on
                // every path, including failures partway through writing.
                if (response != null)
                {
                    response.Close();
                }
                if (responseStream != null)
                {
                    responseStream.Close();
                }
                if (outStrem != null)
                {
                    outStrem.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// The upload file.
        /// </summary>
        /// <param name="endpoint">
        /// The endpoint.
        /// </param>
        /// <param name="filePath">
        /// The file path.
        /// </param>
        /// <returns>
        /// The <see cref="WebResult"/>.
        /// </returns>
        public WebResult UploadFile(Endpoint endpoint, string filePath)
        {
            // The path is routed by substring. Any path containing ".zip", such as "data.zip.bak"
            // or a folder named "x.zip", takes the streamed upload, and all other paths are read
            // fully into memory.
            if (filePath.Contains(".zip"))
            {
                return UploadLargeFileResult(endpoint, filePath);
            }
            return UploadFileResult(endpoint, filePath);
        }

        private WebResult UploadLargeFileResult(Endpoint endpoint, string filePath)
        {
            var result = new WebResult();
            HttpWebResponse response = null;
            HttpWebRequest httpRequest = null;
            try
            {
                // A non-HTTP address makes this cast yield null. The next line then throws
                // NullReferenceException, which the general catch logs.
                var request = System.Net.WebRequest.Create(new Uri(endpoint.Address)) as HttpWebRequest;
                // Method, ContentType and Timeout are set here and set again by
                // InitializeWebRequest from the same binding. The buffering switch and
                // Content-Disposition exist only on this path.
                request.Method = endpoint.BasicHttpBinding.Method;
                // With write buffering off, the body goes straight to the network instead of into
                // memory. This requires ContentLength to be known before the request stream is
                // opened, which happens below.
                request.AllowWriteStreamBuffering = false;
                request.ContentType = endpoint.BasicHttpBinding.Headers?.ContentType;
                var filename = Path.GetFileName(filePath);
                // For example, a path ending in "backup.zip" produces the header attachment;
                // filename="backup.zip".
                request.Headers["Content-Disposition"] = string.Format("attachment; filename=\"{0}\"", filename);
                request.Timeout = endpoint.BasicHttpBinding.Timeout;
                httpRequest = request as HttpWebRequest;
                if (!InitializeWebRequest(httpRequest, endpoint))
                {
                    return result;
                }

                // If the file does not exist, no request is sent and the unfilled result comes
                // back without any log entry.
                if (File.Exists(filePath))
                {
                    using (var fileStream = File.OpenRead(filePath))
                    {
                        request.ContentLength = fileStream.Length;
                        using (var requestStream = request.GetRequestStream())
                        {
                            // CopyTo moves the file in chunks, so the whole archive never sits in
                            // memory at once.
                            fileStream.CopyTo(requestStream);
                        }
                    }

                    response = (HttpWebResponse)request.GetResponse();
                    StreamReader readStream = new StreamReader(response.GetResponseStream());
                    string responseMessage = readStream.ReadToEnd();
                    result.Response = responseMessage;
                    readStream.Close();
                    result.HasAuthError = false;
                    result.StatusCode = (WebExceptionStatus)((HttpWebResponse)response).StatusCode;
                    result.HttpStatusCode = ((HttpWebResponse)response).StatusCode;
                    result.Headers = new WebHeaderCollection() { response.Headers };                    
                }
            }
            catch (WebException exception)
            {
                if (exception.Response is HttpWebResponse)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)exception.Response;
                    result.StatusCode = (WebExceptionStatus)httpResponse.StatusCode;
                    httpResponse.Close();
                }
                else
                {
                    result.StatusCode = exception.Status;
                }
                // The upload's error body is not read; only the status is kept before logging.
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("WebResponse.UploadLargeFileResult", logType.Error);
            }
            catch (Exception)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("WebResponse.UploadLargeFileResult", logType.Error);
            }
            return result;
        }

        private WebResult UploadFileResult(Endpoint endpoint, string filePath)
        {
            var result = new WebResult();
            HttpWebResponse response = null;
            HttpWebRequest httpRequest = null;
            try
            {
                var request = System.Net.WebRequest.Create(new Uri(endpoint.Address)) as HttpWebRequest;               
                httpRequest = request as HttpWebRequest;
                if (!InitializeWebRequest(httpRequest, endpoint))
                {
                    return result;
                }
                if (File.Exists(filePath))
                {
                    // The whole file is loaded into memory, which is why this path is used only
                    // when the path lacks ".zip".
                    var buffer = File.ReadAllBytes(filePath);
                    request.ContentLength = buffer.Length;
                    Stream stream = request.GetRequestStream();
                    stream.Write(buffer, 0, buffer.Length);
                    stream.Close();
                    response = (HttpWebResponse)request.GetResponse();
                    StreamReader readStream = new StreamReader(response.GetResponseStream());
                    string responseMessage = readStream.ReadToEnd();
                    result.Response = responseMessage;
                    readStream.Close();
                    result.HasAuthError = false;                    
                    result.StatusCode = (WebExceptionStatus)((HttpWebResponse)response).StatusCode;
                    result.HttpStatusCode = ((HttpWebResponse)response).StatusCode;
                    result.Headers = new WebHeaderCollection() { response.Headers };
                }
            }
            catch (WebException exception)
            {
                // WebException failures on this path set only StatusCode and are not logged.
                if (exception.Response is HttpWebResponse)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)exception.Response;
                    result.StatusCode = (WebExceptionStatus)httpResponse.StatusCode;
                    httpResponse.Close();
                }
                else
                {
                    result.StatusCode = exception.Status;
                }
            }
            catch (Exception)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("WebResponse.UploadFileResult", logType.Error);
            }
            return result;
        }

        public bool IsConnected(Endpoint endpoint)
        {
            // The connectivity check is fully delegated to Connectivity and does not use
            // InitializeWebRequest or send a request from this class.
            return Connectivity.IsConnected(endpoint);
            
        }
        /// <summary>
        /// Callers must run this before setting ContentLength or opening the request stream,
        /// because HttpWebRequest rejects header changes after that point. It returns false for a
        /// null request or an endpoint that fails ValidateEndpoint.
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

            // The default value for method is "GET"
            request.Method = endpoint.BasicHttpBinding.Method.ToUpper();

            // The default value for Timeout is 100000 milliseconds
            request.Timeout = endpoint.BasicHttpBinding.Timeout;
            // The default value for Expect100Continue is true

            if (endpoint.BasicHttpBinding.Expect100ContinueSpecified)
            {
                // ServicePoint objects are shared by requests to the same host and port, so this
                // setting also affects other requests to that server.
                request.ServicePoint.Expect100Continue = endpoint.BasicHttpBinding.Expect100Continue;
            }

            if (endpoint.BasicHttpBinding.Headers != null)
            {
                // Only non-empty header values are applied; empty or null values leave the
                // HttpWebRequest defaults in place.
                if (!String.IsNullOrEmpty(endpoint.BasicHttpBinding.Headers.Accept))
                {
                    request.Accept = endpoint.BasicHttpBinding.Headers.Accept;
                }

                if (!String.IsNullOrEmpty(endpoint.BasicHttpBinding.Headers.ContentType))
                {
                    request.ContentType = endpoint.BasicHttpBinding.Headers.ContentType;
                }

                if (!String.IsNullOrEmpty(endpoint.BasicHttpBinding.Headers.Cookie))
                {
                    // Set replaces any Cookie header already present rather than appending to it.
                    request.Headers.Set(HttpRequestHeader.Cookie, endpoint.BasicHttpBinding.Headers.Cookie);
                }

                if (!String.IsNullOrEmpty(endpoint.BasicHttpBinding.Headers.Expect))
                {
                    // HttpWebRequest rejects the value "100-continue" for Expect; that behavior is
                    // controlled through Expect100Continue above instead.
                    request.Expect = endpoint.BasicHttpBinding.Headers.Expect;
                }
                if (!String.IsNullOrEmpty(endpoint.BasicHttpBinding.Headers.AcceptEncoding))
                {
                    // Accept-Encoding is only advertised here. Responses compressed as a result
                    // are decoded by hand in GetResponseResult, not by HttpWebRequest.
                    request.Headers.Add(HttpRequestHeader.AcceptEncoding, endpoint.BasicHttpBinding.Headers.AcceptEncoding);
                }
            }

            foreach (string item in endpoint.BasicHttpBinding.CustomHeaders)
            {
                // Each entry must be a complete "Name: value" line, because
                // WebHeaderCollection.Add(string) parses the name from the colon and throws
                // ArgumentException otherwise. Restricted headers such as Content-Length also
                // throw, and a null CustomHeaders collection throws before any entry is added.
                request.Headers.Add(item);
            }

           
            return true;
        }

        internal static bool ValidateEndpoint(Endpoint endpoint)
        {
            // Only the presence of the endpoint, its address, its binding and the binding's method
            // is checked. The timeout and the headers are not checked, and the address is not
            // parsed here.
            if (endpoint == null)
            {
                return false;
            }
            if (String.IsNullOrEmpty(endpoint.Address))
            {
                return false;
            }
            if (endpoint.BasicHttpBinding == null)
            {
                return false;
            }
            if (String.IsNullOrEmpty(endpoint.BasicHttpBinding.Method))
            {
                return false;
            }
            return true;
        }        
        #endregion
    }
}
