using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UseCases.Tests
{
    /// <summary>
    /// Stands in for the servers the jobs call (file download, bill-pay service, log upload):
    /// listens on 127.0.0.1 only, keeps every request it gets and answers each with what the
    /// test's Answer gives (200 and no body unless the test says otherwise). Serves until disposed.
    /// </summary>
    internal sealed class HttpStandIn : IDisposable
    {
        internal sealed class Request
        {
            public string Method;
            public string PathAndQuery;
            public WebHeaderCollection Headers;
            public byte[] Body;
        }

        internal sealed class Reply
        {
            public int Status = 200;
            public byte[] Body = new byte[0];
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly List<Request> requests = new List<Request>();

        public HttpStandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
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
                    Headers = new WebHeaderCollection { context.Request.Headers },
                    Body = body.ToArray()
                };
                lock (requests)
                {
                    requests.Add(request);
                }
                Reply reply = Answer(request);
                context.Response.StatusCode = reply.Status;
                foreach (var header in reply.Headers)
                {
                    context.Response.Headers[header.Key] = header.Value;
                }
                context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
