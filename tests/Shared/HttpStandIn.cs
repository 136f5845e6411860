using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests.Shared
{
    /// <summary>
    /// A local server the tests start in place of the servers the code calls: listens on a free
    /// port of 127.0.0.1 only, keeps every request it gets and answers each with what Answer gives
    /// (200 and no body unless the test says otherwise; 500 when Answer throws). Serves until disposed.
    /// </summary>
    internal sealed class HttpStandIn : IDisposable
    {
        internal sealed class Request
        {
            public string Method;
            public string PathAndQuery;
            public string Path;
            public WebHeaderCollection Headers;
            public byte[] Body;

            public string Text
            {
                get { return new StreamReader(new MemoryStream(Body), Encoding.UTF8).ReadToEnd(); }
            }
        }

        internal sealed class Reply
        {
            public int Status = 200;
            public byte[] Body = new byte[0];
            public string ContentType;
            public Dictionary<string, string> Headers = new Dictionary<string, string>();

            public static Reply Text(int status, string body, string contentType = "application/json")
            {
                return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(body ?? string.Empty), ContentType = contentType };
            }
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly List<Request> requests = new List<Request>();
        private readonly Thread serverThread;

        public HttpStandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            serverThread = new Thread(Serve) { IsBackground = true };
            serverThread.Start();
        }

        public string BaseUrl { get; private set; }

        public Func<Request, Reply> Answer { get; set; } = request => new Reply();

        public List<Request> Requests
        {
            get { lock (requests) { return new List<Request>(requests); } }
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                var request = new Request
                {
                    Method = context.Request.HttpMethod,
                    PathAndQuery = context.Request.Url.PathAndQuery,
                    Path = context.Request.Url.AbsolutePath,
                    Headers = new WebHeaderCollection { context.Request.Headers },
                    Body = body.ToArray()
                };
                lock (requests)
                {
                    requests.Add(request);
                }
                Reply reply;
                try
                {
                    reply = Answer(request);
                }
                catch (Exception)
                {
                    reply = new Reply { Status = 500 };
                }
                context.Response.StatusCode = reply.Status;
                if (reply.ContentType != null)
                {
                    context.Response.ContentType = reply.ContentType;
                }
                foreach (var header in reply.Headers)
                {
                    context.Response.Headers[header.Key] = header.Value;
                }
                context.Response.ContentLength64 = reply.Body.Length;
                context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
            listener.Close();
            serverThread.Join(5000);
        }
    }
}
